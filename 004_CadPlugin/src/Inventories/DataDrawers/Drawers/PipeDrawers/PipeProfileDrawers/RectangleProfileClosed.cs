/*
 * Builds a closed rectangular profile: an outer rectangle wraps an inner one, which is added to
 * the ComplexSolidProfile as an inner entity. The inner rectangle is as wide as the diameter and
 * half as tall, with its bottom at y = 0. The outer one adds a wall of 5% of the diameter on every
 * side. For diameter 2 the inner spans x from -1 to 1 and y from 0 to 1, and the outer spans x
 * from -1.1 to 1.1 and y from -0.1 to 1.1.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using System.Collections.Generic;

namespace CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.PipeProfileDrawers
{
    class RectangleProfileClosed
    {
        private static double WallThicknessPercent = 0.2;

        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            var outerProfile = CreateBaseOuter(diameter);
            var innerProfile = CreateBaseInner(diameter);

            ComplexSolidProfile csp = new ComplexSolidProfile(outerProfile);
            csp.InnerEntities.Add(innerProfile);
            return csp;
        }

        public static double GetOuterDiameter(double diameter)
        {
            // The outer rectangle drawn is 10% wider (5% wall each side).
            return diameter + 2 * (diameter * 0.05);
        }

        public static Entity CreateBaseOuter(double diameter)
        {
            double wallThickness = diameter * 0.05;

            double halfDiameter = diameter / 2;
            var outerPly = new Polyline();
            outerPly.Closed = true;

            double height = halfDiameter;

            List<Point2d> points = new List<Point2d>();
            // Starts one wall above and beside the inner rectangle's top-left corner, then walks
            // down, right and up; the closing edge forms the top.
            Point2d pos = new Point2d(-halfDiameter - wallThickness, wallThickness);
            Vector2d dir = new Point2d(0, 0).GetVectorTo(pos);
            Point2d currPos = pos;
            points.Add(pos);
            currPos = currPos.Add(new Vector2d(0, -height - 2 * wallThickness));
            points.Add(currPos);
            currPos = currPos.Add(new Vector2d(2 * halfDiameter + 2*wallThickness, 0));
            points.Add(currPos);
            currPos = currPos.Add(new Vector2d(0, height + 2*wallThickness));
            points.Add(currPos);

            // Both rectangles are raised by the same half diameter, so the wall stays even around
            // the inner shape.
            var p3 = new Point2d(0, height);
            var displ = p3.GetAsVector();
            for (int i = 0;i < points.Count;i++)
            {
                Point2d curr = points[i];
                curr = curr.Add(displ);
                outerPly.AddVertexAt(i, curr, 0, 0, 0);
            }

            return outerPly;
        }

        public static Entity CreateBaseInner(double diameter)
        {
            double halfDiameter = diameter / 2;
            var innerPly = new Polyline();
            innerPly.Closed = true;

            double wallThickness = halfDiameter * WallThicknessPercent;

            double height = halfDiameter;

            List<Point2d> points = new List<Point2d>();
            // The inner rectangle is walked in the same order from (-h, 0), so after the shift its
            // bottom edge lies on y = 0.
            Point2d pos = new Point2d(-halfDiameter, 0);
            Vector2d dir = new Point2d(0, 0).GetVectorTo(pos);
            Point2d currPos = pos;
            points.Add(pos);
            currPos = currPos.Add(new Vector2d(0, -height));
            points.Add(currPos);
            currPos = currPos.Add(new Vector2d(2* halfDiameter, 0));
            points.Add(currPos);
            currPos = currPos.Add(new Vector2d(0, height));
            points.Add(currPos);

            var p3 = new Point2d(0, height);
            var displ = p3.GetAsVector();
            for (int i = 0; i < points.Count; i++)
            {
                Point2d curr = points[i];
                curr = curr.Add(displ);
                innerPly.AddVertexAt(i, curr, 0, 0, 0);
            }

            return innerPly;
        }
    }
}
