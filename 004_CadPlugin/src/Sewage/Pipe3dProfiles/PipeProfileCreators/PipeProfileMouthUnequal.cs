/*
 * Uses the same MouthProfile calls as the mouth creator, so for an equal diameter both give the
 * same width and geometry. CreateEntityBase adds one manager and reports whether a profile came
 * back.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators
{
  using PipeProfileBases;
  using CadPlugin.Common;

  internal class PipeProfileMouthUnequal : IPipeProfileCreator
  {
    #region Singleton
    private static PipeProfileMouthUnequal _Instance;
    /// <summary>
    /// Created lazily on first access; every later read returns that same object.
    /// </summary>
    public static PipeProfileMouthUnequal Instance
    {
      get
      {
        if (_Instance == null)
          _Instance = new PipeProfileMouthUnequal();
        return _Instance;
      }
    }
    #endregion

    public double GetBaseTotalWidth(PipeParameters pipeParameters)
    {
      return MouthProfile.GetOuterDiameter(pipeParameters.Diameter);
    }

    public bool CreateEntityBase(PipeParameters pipeParameters, ComplexSolidEntitiesCollection entities)
    {
      var cpp = MouthProfile.CreateProfile(pipeParameters.Diameter);
      entities.Add(new ComplexSolidProfileManager(cpp));
      return cpp != null;
    }

    public double CenterOffset(PipeParameters parameters)
    {
      throw new NotImplementedException();
    }
  }
}
