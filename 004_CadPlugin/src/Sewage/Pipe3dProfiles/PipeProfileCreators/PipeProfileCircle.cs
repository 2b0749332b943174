/*
 * Implements IPipeProfileCreator for circular pipes by passing the diameter to CircleProfile. The
 * total width equals the diameter, the centre offset is the radius, and CreateEntityBase adds one
 * profile manager to the collection. Instance is created on first read and reused afterwards.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators
{
  using PipeProfileBases;
  using CadPlugin.Common;

  internal class PipeProfileCircle : IPipeProfileCreator
  {
    #region Singleton
    private static PipeProfileCircle _Instance;
    public static PipeProfileCircle Instance
    {
      get
      {
        if (_Instance == null)
          _Instance = new PipeProfileCircle();
        return _Instance;
      }
    }
    #endregion

    public double GetBaseTotalWidth(PipeParameters pipeParameters)
    {
      // No wall thickness is added here, unlike the ring creator, which scales its width by 1.2.
      return pipeParameters.Diameter;
    }

    public bool CreateEntityBase(PipeParameters pipeParameters, ComplexSolidEntitiesCollection entities)
    {
      var cpp = CircleProfile.CreateProfile(pipeParameters.Diameter);
      entities.Add(new ComplexSolidProfileManager(cpp));
      return cpp != null;
    }

    public double CenterOffset(PipeParameters parameters)
    {
      return CircleProfile.GetBottom(parameters.Diameter);
    }
  }
}
