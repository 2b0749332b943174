/*
 * Builds an open channel profile as one closed polyline tracing a U shape, so the
 * ComplexSolidProfile gets no inner entity. The wall is 20% of half the diameter on the sides and
 * bottom, and the channel's top is left open. For diameter 2 the wall is 0.2: the outer edge spans
 * x from -1.2 to 1.2 with its bottom at y = -0.2. The channel spans x from -1 to 1 between y = 0
 * and y = 1, and GetOuterDiameter returns 2.4.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using System.Collections.Generic;

namespace CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.PipeProfileDrawers
{
    class RectangleProfileOpen
    {
        private static double WallThicknessPercent = 0.2;

        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            var outerProfile = CreateBaseOuter(diameter);

            return new ComplexSolidProfile(outerProfile);
        }

        public static double GetOuterDiameter(double diameter)
        {
            return diameter * (1 + WallThicknessPercent);
        }

        public static Entity CreateBaseOuter(double diameter)
        {
            double halfDiameter = diameter / 2;
            var outerPly = new Polyline();
            outerPly.Closed = true;

            double wallThickness = halfDiameter * WallThicknessPercent;

            double height = halfDiameter;

            List<Point2d> points = new List<Point2d>();
            Point2d pos = new Point2d(-halfDiameter - wallThickness, 0);
            Point2d currPos = pos;
            points.Add(pos);
            currPos = currPos.Add(new Vector2d(0, -height - wallThickness));
            points.Add(currPos);
            currPos = currPos.Add(new Vector2d(wallThickness + 2 * halfDiameter + wallThickness, 0));
            points.Add(currPos);
            currPos = currPos.Add(new Vector2d(0, wallThickness + height));
            points.Add(currPos);
            // From the outer top-right corner the path steps inward by one wall and traces the
            // channel back to the left; the closing edge crosses the left wall's top.
            currPos = currPos.Add(new Vector2d(-wallThickness, 0));
            points.Add(currPos);
            currPos = currPos.Add(new Vector2d(0, -height));
            points.Add(currPos);
            currPos = currPos.Add(new Vector2d(-2 * halfDiameter, 0));
            points.Add(currPos);
            currPos = currPos.Add(new Vector2d(0, height));
            points.Add(currPos);

            var p3 = new Point2d(0, height);
            var displ = p3.GetAsVector();
            for (int i = 0; i < points.Count; i++)
            {
                Point2d curr = points[i];
                curr = curr.Add(displ);
                outerPly.AddVertexAt(i, curr, 0, 0, 0);
            }

            return outerPly;
        }
    }
}
