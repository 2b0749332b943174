/*
 * Builds a trapezoid-shaped channel as a single band. The inner line runs from the top corners
 * down to a floor half as wide, and CADCommonHelper.CreateOffsetPoints supplies a copy offset by
 * the wall thickness. GetBottom returns the upward shift applied to the shape, half the diameter,
 * which brings the inner floor to height zero.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using CadPlugin.Common;
using CadPlugin.Sewage.Pipe3dProfiles;

using System.Collections.Generic;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators.PipeProfileBases
{
    class TrapezProfil
    {

        private static readonly double WallThicknessPercent = 0.2;


        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            var outer = CreateBaseOuter(diameter);
            return new ComplexSolidProfile(outer);
        }
        /// <summary>
        /// Gets the bottom.
        /// </summary>
        public static double GetBottom(double diameter)
        {
            return diameter / 2;
        }
        public static double GetOuterDiameter(double diameter)
        {
            return diameter * (1 + WallThicknessPercent);
        }

        public static Entity CreateBaseOuter(double diameter)
        {
            var innerRadius = diameter / 2;
            var wallThickness = innerRadius * WallThicknessPercent;

            var polyline = new Polyline();
            polyline.Closed = true;
            
            var height = innerRadius;

            var pts = new List<Point2d>();

            var pt1 = new Point2d(-innerRadius, 0);
            pts.Add(pt1);

            var pt2 = new Point2d(-innerRadius / 2, -innerRadius);
            pts.Add(pt2);

            var pt3 = new Point2d(innerRadius / 2, -innerRadius);
            pts.Add(pt3);

            var pt4 = new Point2d(innerRadius, 0);
            pts.Add(pt4);

            var points = CADCommonHelper.CreateOffsetPoints(pts, wallThickness);
            // For a diameter of 2, the inner corners start at (-1, 0) and (1, 0) and the floor
            // runs from -0.5 to 0.5 at -1. After the shift these sit at heights 1 and 0.
            var bottom = new Point2d(0, height);

            // Vertices follow the four offset points and then the original points in reverse
            // order. The closed polyline therefore runs out along the offset line and back along
            // the original one.
            polyline.AddPoints(
            points[0],
             points[1],
             points[2],
             points[3],
             pts[3],
          pts[2],
          pts[1],
          pts[0]);

            // put our base in the right position
            var matrix = Matrix3d.Displacement(bottom.GetAs3d().GetAsVector());
            polyline.TransformBy(matrix);

            return polyline;
        }
    }
}
