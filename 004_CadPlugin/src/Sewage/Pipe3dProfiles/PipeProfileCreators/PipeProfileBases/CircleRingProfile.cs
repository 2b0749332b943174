/*
 * Builds a double-walled circular cross-section: an outer circle 1.2 times the given diameter as
 * the solid, with an inner circle of the given diameter added as a hole. Both circles share one
 * centre.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators.PipeProfileBases
{
  using CadPlugin.Common;

  class CircleRingProfile
  {
    public static ComplexSolidProfile CreateProfile(double diameter)
    {
      Entity outer = CreateBaseOuter(diameter);
      Entity inner = CreateBaseInner(diameter);
      ComplexSolidProfile result = new ComplexSolidProfile(outer);
      result.InnerEntities.Add(inner);
      return result;
    }

    /// <summary>
    /// The outer diameter is diameter times (1 + this value), so diameter 1 gives 1.2 and a wall of
    /// 0.1 on each side.
    /// </summary>
    static double WallThicknessPercent = 0.2;

    public static double GetOuterDiameter(double diameter)
    {
      return diameter * (1 + WallThicknessPercent);
    }

    public static Entity CreateBaseInner(double diameter)
    {
      var circle = new Circle();
      if (diameter < 0.001)
        diameter = 0.01;
      circle.Diameter = diameter;
      circle.Center = circle.Center.Add(new Vector3d(0, diameter / 2, 0));
      return circle;
    }

    public static Entity CreateBaseOuter(double diameter)
    {
      var circle = new Circle();
      if (diameter < 0.001)
        diameter = 0.01;
      circle.Diameter = diameter * (1 + WallThicknessPercent);
      // The shift uses the clamped inner radius, so the outer circle shares the inner circle's
      // centre and reaches 0.1 × diameter below y=0.
      circle.Center = circle.Center.Add(new Vector3d(0, diameter / 2, 0));
      return circle;
    }
  }
}
