/*
 * Uses the same EggProfile calls as the egg creator, so for a given diameter both creators yield
 * identical width, offset and geometry. Here the profile manager is added only when EggProfile
 * returns a profile.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators
{
  using PipeProfileBases;
  using CadPlugin.Common;

  internal class PipeProfileEggUnequal : IPipeProfileCreator
  {
    #region Singleton
    private static PipeProfileEggUnequal _Instance;
    public static PipeProfileEggUnequal Instance
    {
      get
      {
        if (_Instance == null)
          _Instance = new PipeProfileEggUnequal();
        return _Instance;
      }
    }
    #endregion

    public double GetBaseTotalWidth(PipeParameters pipeParameters)
    {
      return EggProfile.GetOuterDiameter(pipeParameters.Diameter);
    }

    public double CenterOffset(PipeParameters parameters)
    {
      return EggProfile.GetBottom(parameters.Diameter);
    }

    public bool CreateEntityBase(PipeParameters pipeParameters, ComplexSolidEntitiesCollection entities)
    {
      var cpp = EggProfile.CreateProfile(pipeParameters.Diameter);
      // A null profile leaves the collection untouched, and the method then returns false.
      if (cpp != null)
        entities.Add(new ComplexSolidProfileManager(cpp));
      return cpp != null;
    }
  }
}
