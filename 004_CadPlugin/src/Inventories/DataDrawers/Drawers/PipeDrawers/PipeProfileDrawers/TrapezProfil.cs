/*
 * Builds a trapezoid channel outline for a given diameter: a base row of four points and an offset
 * row 20% of the radius away, joined into one closed polyline and moved up by the radius.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using System.Collections.Generic;
using System.Windows;

namespace CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.PipeProfileDrawers
{
    class TrapezProfil
    { 

        static double WallThicknessPercent = 0.2;
        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            Entity outerProfile = CreateBaseOuter(diameter);
            return new ComplexSolidProfile(outerProfile);
        }

        public static double GetOuterDiameter(double diameter)
        {
            // Computed from the wall share rather than measured, e.g. diameter 2 gives 2.4.
            return diameter * (1 + WallThicknessPercent);
        }

        /// <summary>
        /// For diameter 2 the base row is (-1,0), (-0.5,-1), (0.5,-1), (1,0), and the offset
        /// distance is 0.2.
        /// </summary>
        public static Entity CreateBaseOuter(double diameter)
        {
            double radius = diameter / 2;
            Polyline pl = new Polyline();
            pl.Closed = true;
            double topWidth = radius;
            double sidewallScaling = radius * WallThicknessPercent;
            var lowerPoints = new List<Point2d>();
            Point2d p = new Point2d(-radius - sidewallScaling, 0);
            Point2d insertPoint = p;
            lowerPoints.Add(p);
            lowerPoints.Clear();
            p = new Point2d(-radius, 0);
            lowerPoints.Add(p);
            p = new Point2d(-radius / 2, -radius);
            lowerPoints.Add(p);
            p = new Point2d(radius / 2, -radius);
            lowerPoints.Add(p);
            p = new Point2d(radius, 0);
            lowerPoints.Add(p);
            var upperPoints = CADCommonHelper.CreateOffsetPoints(lowerPoints, sidewallScaling);
            insertPoint = new Point2d(0, topWidth);
            // Runs along the offset row, then back along the base row in reverse, so the closed
            // outline encloses the strip between the two rows.
            pl.AddPoints(new Point2d[] {
                upperPoints[0],
                upperPoints[1],
                upperPoints[2],
                upperPoints[3],
                lowerPoints[3],
                lowerPoints[2],
                lowerPoints[1],
                lowerPoints[0]});
            // Shifting by (0, radius) puts the base row's bottom edge on y = 0 and its open ends
            // at y = radius, e.g. 0 and 1 for diameter 2.
            Matrix3d trans = Matrix3d.Displacement(insertPoint.GetAs3d().GetAsVector());
            pl.TransformBy(trans);
            return pl;
        }
    }
}
