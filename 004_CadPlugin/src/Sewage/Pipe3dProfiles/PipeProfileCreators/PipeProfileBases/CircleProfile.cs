/*
 * Builds a circular cross-section whose lowest point sits on the origin, wraps it in a
 * ComplexSolidProfile, and reports how high the centre lies above that bottom.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators.PipeProfileBases
{
  using CadPlugin.Common;

  class CircleProfile
  {
    public static ComplexSolidProfile CreateProfile(double diameter)
    {
      Entity outer = CreateBase(diameter);
      return new ComplexSolidProfile(outer);
    }

    public static double GetBottom(double diameter)
    {
      return diameter / 2;
    }

    public static Entity CreateBase(double diameter)
    {
      var circle = new Circle();
      // Diameters under 0.001, including zero and negative values, are replaced by 0.01, so a
      // drawable circle is always produced.
      if (diameter < 0.001)
        diameter = 0.01;
      circle.Diameter = diameter;
      // A new Circle starts centred at the origin; lifting it by the radius puts its bottom at
      // y=0, e.g. diameter 0.5 gives centre (0, 0.25).
      circle.Center = circle.Center.Add(new Vector3d(0, diameter / 2, 0));
      return circle;
    }
  }
}
