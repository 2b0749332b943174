/*
 * Builds an open, U-shaped rectangular channel as one closed polyline whose outline already
 * contains the channel, so CreateProfile adds no inner entity. The wall is WallThicknessPercent of
 * the radius, which is 10% of the diameter. That makes the outer width 1.2 times the diameter, the
 * value GetOuterDiameter returns.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using CadPlugin.Common;
using CadPlugin.Sewage.Pipe3dProfiles;

using System.Collections.Generic;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators.PipeProfileBases
{
    class RectangleProfileOpen
    {

        private static readonly double WallThicknessPercent = 0.2;
    
        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            var outer = CreateBaseOuter(diameter);
            return new ComplexSolidProfile(outer);
        }

        public static double GetOuterDiameter(double diameter)
        {
            return diameter * (1+ WallThicknessPercent);
        }

        public static Entity CreateBaseOuter(double diameter)
        {
            var innerRadius = diameter / 2;
            var wallThickness = innerRadius * WallThicknessPercent;

            var polyline = new Polyline();
            polyline.Closed = true;
            
            var height = innerRadius;
            // The eight points trace the outer left wall, the base and the right wall. They then
            // step inward by one wall thickness and trace the channel back to its left rim. The
            // closing edge caps the top of the left wall.
            var pt = new Point2d(-innerRadius - wallThickness, 0);
            var curr = pt;

            var pts = new List<Point2d>();
            pts.Add(pt);
            
            curr = curr.Add(new Vector2d(0, -height - wallThickness));
            pts.Add(curr);
            
            curr = curr.Add(new Vector2d(wallThickness + innerRadius * 2 + wallThickness, 0));
            pts.Add(curr);

            curr = curr.Add(new Vector2d(0, wallThickness + height));
            pts.Add(curr);

            curr = curr.Add(new Vector2d(-wallThickness, 0));
            pts.Add(curr);

            curr = curr.Add(new Vector2d(0, -height));
            pts.Add(curr);

            curr = curr.Add(new Vector2d(-innerRadius * 2, 0));
            pts.Add(curr);

            curr = curr.Add(new Vector2d(0, height));
            pts.Add(curr);

            // For a diameter of 2 (wall 0.2), the shift puts the channel floor at 0, the outer
            // base at -0.2 and both rims at 1.
            var reset = new Point2d(0, height);
            var resetVector = reset.GetAsVector();

            for (int i = 0; i < pts.Count; i++)
            {
                var point = pts[i];
                point = point.Add(resetVector);
                polyline.AddVertexAt(i, point, 0, 0, 0);
            }
            
            return polyline;
        }
    }
}
