/*
 * Implements IPipeProfileCreator for U-shaped pipes by handing the diameter to RectangleProfilArc
 * for width and geometry. The profile is wrapped and added only when one is returned, and the
 * boolean result reports that.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators
{
  using PipeProfileBases;
  using CadPlugin.Common;

  internal class PipeProfileRectangleArc : IPipeProfileCreator
  {
    #region Singleton
    private static PipeProfileRectangleArc _Instance;
    /// <summary>
    /// Created on first read of Instance and reused on every read after that.
    /// </summary>
    public static PipeProfileRectangleArc Instance
    {
      get
      {
        if (_Instance == null)
          _Instance = new PipeProfileRectangleArc();
        return _Instance;
      }
    }
    #endregion

    public double GetBaseTotalWidth(PipeParameters pipeParameters)
    {
      // The total width is RectangleProfilArc's outer diameter for this nominal diameter.
      return RectangleProfilArc.GetOuterDiameter(pipeParameters.Diameter);
    }

    public bool CreateEntityBase(PipeParameters pipeParameters, ComplexSolidEntitiesCollection entities)
    {
      var cpp = RectangleProfilArc.CreateProfile(pipeParameters.Diameter);
      if (cpp != null)
        entities.Add(new ComplexSolidProfileManager(cpp));
      return cpp != null;
    }

    public double CenterOffset(PipeParameters parameters)
    {
      throw new NotImplementedException();
    }
  }
}
