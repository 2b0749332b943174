/*
 * Implements IPipeProfileCreator for double-walled circular pipes by handing the diameter to
 * CircleRingProfile. The outer circle, with the inner circle as its hole, forms one profile that
 * is added when created.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators
{
  using PipeProfileBases;
  using CadPlugin.Common;

  internal class PipeProfileRing : IPipeProfileCreator
  {
    #region Singleton
    private static PipeProfileRing _Instance;
    /// <summary>
    /// Created on first read of Instance and reused on later reads.
    /// </summary>
    public static PipeProfileRing Instance
    {
      get
      {
        if (_Instance == null)
          _Instance = new PipeProfileRing();
        return _Instance;
      }
    }
    #endregion

    public double GetBaseTotalWidth(PipeParameters pipeParameters)
    {
      // The outer diameter is 1.2 × diameter, e.g. diameter 0.3 gives a total width of 0.36.
      return CircleRingProfile.GetOuterDiameter(pipeParameters.Diameter);
    }

    public bool CreateEntityBase(PipeParameters pipeParameters, ComplexSolidEntitiesCollection entities)
    {
      var cpp = CircleRingProfile.CreateProfile(pipeParameters.Diameter);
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
