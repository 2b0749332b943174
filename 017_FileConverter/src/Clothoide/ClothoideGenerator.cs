/*
 * Builds a LandXMLSectionSpiral for a clothoid between two lengths along it. CreateBasic works in
 * the clothoid's own frame, origin at the L=0 point and X along the tangent there: it gets radii
 * and tangent angles at both lengths, points from Stage3_Calculation, and the PI as the crossing
 * of the two tangent lines. Create orders the lengths, mirrors the basic spiral into the requested
 * quadrant, swaps its ends back if the lengths were swapped, and finally places start and end
 * points and directions in world coordinates with axisX as the local X axis and start as the
 * origin.
 */
using FileConverter.Axis.Models; using FileConverter.Models.LandXML.Calculations;
using System; using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices; using Autodesk.AutoCAD.Geometry;
namespace FileConverter.Clothoide
{
    /// <summary>
    /// All LandXMLSectionSpiral objects returned by this class have StationStart=0 and StationEnd=length
    /// This class only generates base module spiral. Use Q1 modeling to create spirals on other place - all other clothoides derivate from this class
    /// </summary>
    class ClothoideGenerator
    {
        /// <summary>
        /// axisX should be a unit vector; it becomes the local X axis and, rotated 90°
        /// counterclockwise, the local Y axis.
        /// </summary>
        public static LandXMLSectionSpiral Create(Point3d start, Vector2d axisX, double A, double startL, double endL, Quadrant quadrant = Quadrant.Q1)
        {
            // Only a positive startL greater than endL counts as decreasing; then the lengths are
            // swapped so CreateBasic gets them increasing.
            bool invert = startL > 0 && startL > endL;
            if (invert)
            {
                double temp = startL;
                startL = endL;
                endL = temp;
            }
            LandXMLSectionSpiral clothoide = CreateBasic(A, startL, endL);
            bool mirrorY = false;
            bool mirrorX = false;
            switch (quadrant)
            {
                case Quadrant.Q1: break;
                case Quadrant.Q2: { mirrorX = true; break; }
                case Quadrant.Q3: { mirrorX = true; mirrorY = true; break; }
                case Quadrant.Q4: { mirrorY = true; break; }
                default: break;
            }
            // Net effect of the call: Q2 negates X coordinates, Q4 negates Y, Q3 both, and Q1
            // neither.
            Mirror(clothoide, mirrorY, mirrorX);
            // Restores the requested travel direction after the lengths were swapped, so the
            // section runs from the larger length back to the smaller.
            if (invert)
            {
                Invert(clothoide);
            }
            MyUtilities.Geometry.ModelSpace3d modelToWorld = new MyUtilities.Geometry.ModelSpace3d(
                axisX.To3d().FromCADVector(), axisX.RotateBy(Math.PI * 0.5).To3d().FromCADVector(),
                Vector3d.ZAxis.FromCADVector(), start.FromCADPoint());
            clothoide.StartPoint = modelToWorld.ModelToWorld(clothoide.StartPoint.FromCADPoint()).ToCADPoint();
            clothoide.EndPoint = modelToWorld.ModelToWorld(clothoide.EndPoint.FromCADPoint()).ToCADPoint();
            clothoide.StartDirection = modelToWorld.ModelToWorld(clothoide.StartDirection.FromCADVector()).ToCADVector();
            clothoide.EndDirection = modelToWorld.ModelToWorld(clothoide.EndDirection.FromCADVector()).ToCADVector();
            return clothoide;
        }
        /// <summary>
        /// The X factor comes from the mirrorY argument and the Y factor from mirrorX; points and
        /// directions are scaled alike, so tangents stay tangent.
        /// </summary>
        private static void Mirror(LandXMLSectionSpiral section, bool mirrorX, bool mirrorY)
        {
            double x = mirrorY ? -1 : 1, y = mirrorX ? -1 : 1;
            Point3d pt = section.StartPoint;
            section.StartPoint = new Point3d(x * pt.X, y * pt.Y, pt.Z);
            pt = section.EndPoint;
            section.EndPoint = new Point3d(x * pt.X, y * pt.Y, pt.Z);
            Vector3d dir = section.StartDirection;
            section.StartDirection = new Vector3d(x * dir.X, y * dir.Y, dir.Z);
            dir = section.EndDirection;
            section.EndDirection = new Vector3d(x * dir.X, y * dir.Y, dir.Z);
        }
        /// <summary>
        /// Swaps the ends and negates both directions, so the tangents still point along the new
        /// direction of travel.
        /// </summary>
        private static void Invert(LandXMLSection section)
        {
            var temp = section.StartPoint;
            section.StartPoint = section.EndPoint;
            section.EndPoint = temp;
            var tempD = section.StartDirection;
            section.StartDirection = section.EndDirection;
            section.EndDirection = tempD;
            section.StartDirection = section.StartDirection.Negate();
            section.EndDirection = section.EndDirection.Negate();
        }
        /// <summary>
        /// Works only for increasing lengths; the result lies in the clothoid frame with the L=0
        /// point at the origin.
        /// </summary>
        public static LandXMLSectionSpiral CreateBasic(double A, double startL, double endL)
        {
            // A decreasing pair throws here, which is why Create swaps lengths first.
            if (startL > 0.0001 && startL > endL)
            {
                throw new NotImplementedException("Reverse Euler spiral is not yet implemented");
            }
            // GetR returns 0 for a length below 0.0001, so the straight end of the spiral gets
            // radius 0.
            double startR = ClothoideHelper.GetR(A: A, L: startL);
            double endR = ClothoideHelper.GetR(A: A, L: endL);
            // Radius 0 yields angle 0. Example: A=100, endL=100 gives R=100 and theta =
            // 10000/(2·10000) = 0.5 rad.
            double startTheta = ClothoideHelper.GetTheta(A: A, R: startR);
            double endTheta = ClothoideHelper.GetTheta(A: A, R: endR);
            // The angle the tangent turns between the two ends of the section.
            double circularArcTheta = endTheta - startTheta;
            var startDir = Vector2d.XAxis;
            var endDir = Vector2d.XAxis;
            startDir = startDir.RotateBy(startTheta);
            endDir = endDir.RotateBy(endTheta);
            ClothoideParameters parameters = new ClothoideParameters()
            {
                A = A,
                L = endL - startL,
                Theta = circularArcTheta,
            };
            // With startL near 0 the start stays at the clothoid origin (0,0).
            Point2d start = default;
            if (startL > 0.0001)
            {
                start = Stage3_Calculation.GetPointInClothoideSpace(A, startL);
            }
            Point2d end = Stage3_Calculation.GetPointInClothoideSpace(A, endL);
            // Each line runs from an end point along its tangent; the lines are only used for the
            // intersection and are disposed afterwards.
            using (var cadLine1 = new Line(start.To3d(), start.Add(startDir).To3d()))
            using (var cadLine2 = new Line(end.To3d(), end.Add(endDir).To3d()))
            {
                var points = new Point3dCollection();
                // ExtendBoth intersects the infinite lines, so the PI may lie beyond both drawn
                // segments.
                cadLine1.IntersectWith(cadLine2, Intersect.ExtendBoth, points, IntPtr.Zero, IntPtr.Zero);
                // Parallel tangents, such as two ends with the same angle, give no single crossing
                // and throw.
                if (points.Count != 1)
                {
                    throw new NotSupportedException("Lines do not have intersection!");
                }
                LandXMLSectionSpiral result = new LandXMLSectionSpiral
                {
                    StartDirection = startDir.To3d(),
                    EndDirection = endDir.To3d(),
                    StartPoint = start.To3d(),
                    EndPoint = end.To3d(),
                    Length = parameters.L,
                    PI = points[0],
                    ClothoideParameters = parameters,
                    StationStart = 0,
                    StationEnd = parameters.L,
                };
                // The flag is true exactly when GetR returned 0 for a near-zero length.
                result.ClothoideParameters.SetStartRadius(startR, startR < 0.0001);
                result.ClothoideParameters.SetEndRadius(endR, endR < 0.0001);
                return result;
            }
        }

    }
}
