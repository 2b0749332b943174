/*
 * Implements IPipeProfileCreator for egg-shaped pipes by forwarding the diameter to EggProfile.
 * EggProfile supplies the width, the centre offset, and the single profile that is wrapped and
 * added to the collection. Instance is created lazily on first access and reused on later reads.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators
{
  using PipeProfileBases;
  using CadPlugin.Common;

  internal class PipeProfileEgg : IPipeProfileCreator
  {
    #region Singleton
    private static PipeProfileEgg _Instance;
    public static PipeProfileEgg Instance
    {
      get
      {
        if (_Instance == null)
          _Instance = new PipeProfileEgg();
        return _Instance;
      }
    }
    #endregion

    public double GetBaseTotalWidth(PipeParameters pipeParameters)
    {
      // The width is EggProfile's outer diameter, not the raw nominal diameter.
      return EggProfile.GetOuterDiameter(pipeParameters.Diameter);
    }

    public bool CreateEntityBase(PipeParameters pipeParameters, ComplexSolidEntitiesCollection entities)
    {
      var cpp = EggProfile.CreateProfile(pipeParameters.Diameter);
      ComplexSolidProfileManager cpm = new ComplexSolidProfileManager(cpp);
      entities.Add(cpm);
      return cpp != null;
    }

    public double CenterOffset(PipeParameters parameters)
    {
      return EggProfile.GetBottom(parameters.Diameter);
    }
  }
}
