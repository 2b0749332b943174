/*
 * Builds a double-trapezoid cross-section as two separate TrapezProfil profiles side by side. The
 * first is moved left and a newly created second one is moved right, each by 0.55 of the measured
 * trapezoid width. The width and centre offset come from a single trapezoid.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators
{
  using PipeProfileBases;
  using CadPlugin.Common;

  internal class PipeProfileTrapezDouble : IPipeProfileCreator
  {
    #region Singleton
    private static PipeProfileTrapezDouble _Instance;
    public static PipeProfileTrapezDouble Instance
    {
      get
      {
        if (_Instance == null)
          _Instance = new PipeProfileTrapezDouble();
        return _Instance;
      }
    }
    #endregion

    public double GetBaseTotalWidth(PipeParameters pipeParameters)
    {
      var result = TrapezProfil.GetOuterDiameter(pipeParameters.Diameter);
      // Two trapezoid widths plus 20% of one: an outer diameter of 1.0 gives 1.0 + 1.0 + 0.2 =
      // 2.2.
      result = result + result + result * 0.1 * 2;
      return result;
    }

    public double CenterOffset(PipeParameters parameters)
    {
      return TrapezProfil.GetBottom(parameters.Diameter);
    }

    public bool CreateEntityBase(PipeParameters pipeParameters, ComplexSolidEntitiesCollection entities)
    {
      bool ok = true;
      ComplexSolidProfile cpp = TrapezProfil.CreateProfile(pipeParameters.Diameter);
      ok = cpp != null;
      if (!ok)
        return false;
      Extents3d cpExtents = cpp.BaseProfileEntity.GeometricExtents;
      // The width is measured from the entity's X extents, so it reflects the drawn shape.
      double width = cpExtents.MaxPoint.X - cpExtents.MinPoint.X;
      // Shifts of ±0.55 × width put the two centres 1.1 × width apart and leave a gap of 0.1 ×
      // width; for example, width 2 gives shifts of ±1.1.
      var vec = Matrix3d.Displacement(new Vector3d(-width / 2 * 1.1, 0, 0));
      cpp?.BaseProfileEntity.TransformBy(vec);
      if (ok)
      {
        entities.Add(new ComplexSolidProfileManager(cpp));
        // A second CreateProfile call supplies its own entity, because the first profile is
        // already held by the collection.
        cpp = TrapezProfil.CreateProfile(pipeParameters.Diameter);
        vec = Matrix3d.Displacement(new Vector3d(width / 2 * 1.1, 0, 0));
        cpp?.BaseProfileEntity.TransformBy(vec);
        if (cpp != null)
          entities.Add(new ComplexSolidProfileManager(cpp));
        ok = cpp != null;
      }

      return ok;
    }


  }
}
