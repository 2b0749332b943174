/*
 * Builds a hollow rectangular cross-section from two axis-aligned rectangles with straight edges.
 * The inner opening is as wide as the diameter and half as tall, with its floor at the origin. The
 * outer rectangle surrounds it with a wall of 5% of the diameter on every side. CreateProfile uses
 * the outer rectangle as the solid and adds the inner one to InnerEntities.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using CadPlugin.Common;
using CadPlugin.Sewage.Pipe3dProfiles;

using System.Collections.Generic;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators.PipeProfileBases
{
    class RectangleProfileClosed
    {

        private static readonly double WallThicknessPercent = 0.2;
    
        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            var outer = CreateBaseOuter(diameter);
            var inner = CreateBaseInner(diameter);
            var result = new ComplexSolidProfile(outer);
            result.InnerEntities.Add(inner);

            return result;
        }

        public static double GetOuterDiameter(double diameter)
        {
            // CreateBaseOuter adds 5% of the diameter per side, giving 10% in total.
            return diameter * (1 + 2 * 0.05);
        }

        public static Entity CreateBaseOuter(double diameter)
        {
            var wallThickness = diameter * 0.05;
            var innerRadius = diameter / 2;

            var polyline = new Polyline();
            polyline.Closed = true;
            
            var height = innerRadius;

            var pts = new List<Point2d>();
            // The outline starts at the upper-left outer corner, one wall thickness above the
            // inner top. It walks down, right and up around the inner rectangle, and the closing
            // edge supplies the top.
            var pt = new Point2d(-innerRadius - wallThickness, wallThickness);
            var curr = pt;

            pts.Add(pt);

            curr = curr.Add(new Vector2d(0, -height - wallThickness * 2));
            pts.Add(curr);

            curr = curr.Add(new Vector2d(innerRadius * 2 + wallThickness * 2, 0));
            pts.Add(curr);

            curr = curr.Add(new Vector2d(0, height + wallThickness * 2));
            pts.Add(curr);

            // CreateBaseInner uses the same upward shift of half the diameter, which keeps the
            // wall even. For a diameter of 2 the inner rectangle spans x -1 to 1 and y 0 to 1; the
            // outer spans x -1.1 to 1.1 and y -0.1 to 1.1.
            var bottom = new Point2d(0, height);

            var reset = bottom.GetAsVector();

            for (int i = 0; i < pts.Count; i++)
            {
                var point = pts[i];
                point = point.Add(reset);
                polyline.AddVertexAt(i, point, 0, 0, 0);
            }
            
            return polyline;
        }

        public static Entity CreateBaseInner(double diameter)
        {
            var innerRadius = diameter / 2;

            var polyline = new Polyline();
            polyline.Closed = true;
            
            var height = innerRadius;

            var pts = new List<Point2d>();
            var pt = new Point2d(-innerRadius, 0);
            var curr = pt;

            pts.Add(pt);

            curr = curr.Add(new Vector2d(0, -height));
            pts.Add(curr);

            curr = curr.Add(new Vector2d(innerRadius * 2, 0));
            pts.Add(curr);

            curr = curr.Add(new Vector2d(0, height));
            pts.Add(curr);

            var bottom = new Point2d(0, height);
            
            var reset = bottom.GetAsVector();

            for (int i = 0; i < pts.Count; i++)
            {
                var point = pts[i];
                point = point.Add(reset);
                polyline.AddVertexAt(i, point, 0, 0, 0);
            }
            

            return polyline;
        }
    }
}
