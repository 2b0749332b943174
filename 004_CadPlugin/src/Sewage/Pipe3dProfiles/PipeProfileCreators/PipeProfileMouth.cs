/*
 * Implements IPipeProfileCreator for mouth-shaped pipes by passing the diameter to MouthProfile.
 * MouthProfile supplies the total width and the one profile that is wrapped in a
 * ComplexSolidProfileManager and added to the collection. The single Instance is built on first
 * read.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators
{
  using PipeProfileBases;
  using CadPlugin.Common;

  internal class PipeProfileMouth : IPipeProfileCreator
  {
    #region Singleton
    private static PipeProfileMouth _Instance;
    public static PipeProfileMouth Instance
    {
      get
      {
        if (_Instance == null)
          _Instance = new PipeProfileMouth();
        return _Instance;
      }
    }
    #endregion

    public double GetBaseTotalWidth(PipeParameters pipeParameters)
    {
      // The width is MouthProfile's outer diameter for the given nominal diameter.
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
      throw new NotImplementedException("Pipe Mouth profile center is not calculated yet.");
    }
  }
}
