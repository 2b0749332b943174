/*
 * Builds a single closed outline with no inner entity: a rectangle as wide as the diameter and
 * half as tall, with an arc for a bottom edge. For diameter 2 the vertices are (-1, 1), (-1, 0),
 * (1, 0) and (1, 1). The bottom edge bulges down by 0.5, and the whole shape is then raised by
 * 0.5, so the arc's lowest point is at y = 0 and the top at 1.5. GetOuterDiameter returns the
 * diameter, which is the shape's width.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using System.Collections.Generic;

namespace CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.PipeProfileDrawers
{
    class RectangleProfilArc
    {
        private static double WallThicknessPercent = 0.2;

        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            var outerProfile = CreateBaseOuter(diameter);

            return new ComplexSolidProfile(outerProfile);
        }

        public static double GetOuterDiameter(double diameter)
        {
            return diameter ;
        }

        public static Entity CreateBaseOuter(double diameter)
        {
            double halfDiameter = diameter / 2;
            var outerPly = new Polyline();
            outerPly.Closed = true;

            double midHeight = halfDiameter;
            double height = halfDiameter;

            List<Point2d> points = new List<Point2d>();
            Point2d pos = new Point2d(-halfDiameter, 0);
            Vector2d dir = new Point2d(0, 0).GetVectorTo(pos);
            Point2d currPos = pos;
            points.Add(pos);
            currPos = currPos.Add(new Vector2d(0, -midHeight));
            points.Add(currPos);
            currPos = currPos.Add(new Vector2d(2 * halfDiameter, 0));
            points.Add(currPos);
            currPos = currPos.Add(new Vector2d(0, midHeight));
            points.Add(currPos);

            var p3 = new Point2d(0, midHeight);
            var displ = p3.GetAsVector();
            double bulge = 0;
            for (int i = 0; i < points.Count; i++)
            {
                Point2d curr = points[i];
                curr = curr.Add(displ);
                double curvature = 0;
                // Only vertex 1 gets a bulge, which arcs the bottom edge; bulge then holds the
                // arc's depth, 0.5 times half the edge length, used to lift the shape.
                if(i == 1)
                {
                    curvature = 0.5;
                    double dist = points[i].GetVectorTo(points[i + 1]).Length;
                    bulge = curvature * (dist / 2);
                }
                outerPly.AddVertexAt(i, curr, curvature, 0, 0);
            }
            var toLow = Matrix3d.Displacement(new Vector3d(0, bulge, 0));
            outerPly.TransformBy(toLow);

            return outerPly;
        }
    }
}
