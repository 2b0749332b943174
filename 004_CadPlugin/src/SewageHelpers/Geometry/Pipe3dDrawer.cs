using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using MyUtilities.Helpers;
using System;
using CadPlugin;

namespace CadPlugin.SewageHelpers.Geometry
{
    /// <summary>
    /// Represents public drawing methods for complex pipes.
    /// </summary>
    class Pipe3dDrawer
    {
        /// <summary>
        /// Decides whether the bend at parameter 1 of a three-vertex polyline needs a helix joint.
        /// p1z, p2z and p3z are the heights of the start, joint and end vertices.
        /// </summary>
        static Boolean IsJointNeeded(Polyline pl, double p1z, double p2z, double p3z)
        {
            // Samples just before, at and just after the joint vertex. The two short chords give
            // the local directions on each side, including along an arc.
            var p1 = pl.GetPointAtParameter(.99);
            var p2 = pl.GetPointAtParameter(1);
            var p3 = pl.GetPointAtParameter(1.01);

            var start = p1.GetVectorTo(p2);
            var end = p2.GetVectorTo(p3);
            var startToVec = CADGraphicsConverter.FromCADVector(start);
            var endVec = CADGraphicsConverter.FromCADVector(end);

            // A turn of more than 2 degrees in plan always needs a joint, whatever the heights.
            var angle = startToVec.GetAngleDegXY(endVec);

            // If angle is huge a joint is needed
            if (2 < Math.Abs(angle))
                return true;

            // If both segments are extremely small there's no need to add helix
            if (start.Length < 0.000001 || end.Length < 0.000001)
            {
                // Zero-length chords on both sides mean no direction at all, so no joint. If only
                // one side is degenerate, a joint is kept.
                if (start.Length < 0.000001 && end.Length < 0.000001)
                    return false;

                return true;
            }

            // Rebuilds both chords with interpolated heights so that a change in grade alone can
            // also trigger a joint.
            var line1H = PipeHelper.InterpolateHeight(p1z, p2z, start.Length, 0.99 * start.Length);
            var line2H = PipeHelper.InterpolateHeight(p2z, p3z, end.Length, 0.1 * end.Length);

            var startVec = start.GetWithZ(line1H);
            var endVec2 = end.GetWithZ(line2H);

            // joinPoint continues the first chord straight on for the combined length, and
            // joinPoint2 follows the real bend. A gap over 0.05 between them means the grade
            // change is big enough to need a joint.
            var joinPoint = Autodesk.AutoCAD.Geometry.Point3d.Origin.Add(startVec.GetNormal().MultiplyBy(startVec.Length + endVec2.Length));
            var joinPoint2 = Autodesk.AutoCAD.Geometry.Point3d.Origin.Add(startVec).Add(endVec2);

            if (joinPoint.GetVectorTo(joinPoint2).Length > 0.05)
                return true;

            return false;
        }

        /// <summary>
        /// Convenience overload for callers that do not need the distances the helix cuts off each
        /// segment.
        /// </summary>
        public static Helix DrawSegmentsJointWithHelix(TransactionWrapper tw, Point3d jointPosition, Vector3d startSegment,
            double startBulge, Vector3d endSegment, double endbulge, double pipeDiameter)
        {
            double reducedStart = 0, reducedEnd = 0;
            return DrawSegmentsJointWithHelix(tw, jointPosition, startSegment, startBulge, endSegment, endbulge, pipeDiameter, ref reducedStart, ref reducedEnd);
        }

        /// <summary>
        /// Builds a helix centred on jointPosition that smooths the turn between the incoming and
        /// outgoing segment. Returns null when IsJointNeeded says no joint is required. Otherwise
        /// reducedStart and reducedEnd receive how far each adjoining segment must be shortened.
        /// </summary>
        public static Helix DrawSegmentsJointWithHelix(TransactionWrapper tw, Point3d jointPosition, Vector3d startSegment, double startBulge, Vector3d endSegment, double bulge, double pipeDiameter, ref double reducedStart, ref double reducedEnd)
        {
            // Helix generated will mold pipe connection making it smooth
            var r = pipeDiameter * 1.4; // R should always be bigger than pipe - ensure that at least 5% bigger then pipe
            // Length of segment sampled on each side of the joint to get the tangent direction
            // there.
            var helixOffset = 0.1; // Do not change it - rest of the algorithm depends on this - make sure important points are on right positions

            // Create sample polyline to calculate additional data
            using (var pl = new Polyline())
            {
                // Start point
                var startPoint = jointPosition.Add(startSegment.Negate());
                // End point
                var endPoint = jointPosition.Add(endSegment);
                // A temporary 2D polyline start, joint, end. Its first two bulges give arc-aware
                // lengths and tangents.
                pl.AddPoints(new PolylineVertex<Point2d>(startPoint.To2d(), startBulge),
                             new PolylineVertex<Point2d>(jointPosition.To2d(), bulge),
                             new PolylineVertex<Point2d>(endPoint.To2d(), 0));

                if (!IsJointNeeded(pl, startPoint.Z, jointPosition.Z, endPoint.Z))
                    return null;

                // Check if helix will fit into points provided
                var line1Length = pl.GetDistanceAtParameter(1);
                // On a first segment shorter than the offset, the sample shrinks to half its
                // length. Example: length 0.08 gives 0.04, which stays within the segment.
                if (helixOffset >= line1Length)
                    helixOffset = line1Length * 0.5;
                // Get section around joint
                var offsetStart = helixOffset;
                // Zero end offset makes the second sample the joint itself, so the tangent is
                // taken where the first segment arrives.
                var offsetEnd = 0.0;

                // Start curve check
                if (line1Length < 0.0001)
                {
                    // Segment is too small for helix - connection will be poor
                    startSegment = new Vector3d(0, 0, startSegment.GetNormal().Z);
                }
                else
                {

                    // The tangent is measured on the last helixOffset of segment one, from the
                    // interpolated height up to the joint height.
                    var firstPoint = pl.GetPointAtDist(line1Length - offsetStart);
                    var secondPoint = pl.GetPointAtDist(line1Length - offsetEnd);
                    double tempHeight;

                    if (line1Length < 0.000001)
                        tempHeight = startPoint.Z;
                    else
                        tempHeight = PipeHelper.InterpolateHeight(
                            startPoint.Z,
                            jointPosition.Z,
                            line1Length,
                            line1Length - offsetStart);

                    firstPoint = firstPoint.GetWithHeight(tempHeight);

                    if (line1Length < 0.000001)
                        tempHeight = jointPosition.Z;
                    else tempHeight = PipeHelper.InterpolateHeight(
                        startPoint.Z,
                        jointPosition.Z,
                        line1Length,
                        line1Length - offsetEnd);

                    secondPoint = secondPoint.GetWithHeight((jointPosition.Z));

                    startSegment = firstPoint.GetVectorTo(secondPoint).GetNormal();
                }

                // Get length of second line
                var line2Length = pl.GetDistanceAtParameter(2) - line1Length;

                // Change offset distances if needed - ensure that helix will fit
                if (2 * helixOffset >= line2Length)
                    helixOffset = line2Length * 0.5;

                // End curve check
                if (line2Length < 0.0001)
                {
                    // Segment is too small for helix - connection will be poor
                    endSegment = new Vector3d(0, 0, endSegment.GetNormal().Z);
                }
                else
                {
                    // On segment two the direction runs from the joint to helixOffset further
                    // along.
                    offsetStart = 0;
                    offsetEnd = helixOffset;

                    var firstPoint = pl.GetPointAtDist(line1Length + offsetStart);
                    double tempHeight;

                    if (line2Length < 0.00001)
                        tempHeight = jointPosition.Z;
                    else
                        tempHeight = PipeHelper.InterpolateHeight(
                            jointPosition.Z,
                            endPoint.Z,
                            line2Length,
                            offsetStart);

                    firstPoint = firstPoint.GetWithHeight(tempHeight);
                    var secondPoint = pl.GetPointAtDist(line1Length + offsetEnd);

                    if (line2Length < 0.00001)
                    {
                        var et = jointPosition.Add(endSegment);
                        tempHeight = et.Z;
                    } else
                        tempHeight = PipeHelper.InterpolateHeight(
                            jointPosition.Z,
                            endPoint.Z,
                            line2Length,
                            offsetEnd);

                    secondPoint = secondPoint.GetWithHeight(tempHeight);

                    endSegment = firstPoint.GetVectorTo(secondPoint).GetNormal();
                }

                // Negated so both vectors point away from the joint. Their cross product then
                // gives the bend plane normal.
                endSegment = endSegment.Negate();


                var cutPlane = endSegment.CrossProduct(startSegment);
                // Maps world coordinates into the bend plane, so the angle between the segments
                // can be worked out in 2D.
                var t = Matrix3d.WorldToPlane(new Plane(Point3d.Origin, cutPlane));

                // Matrix to transform start/end segment vectors onto XY plane
                var projection1 = startSegment.TransformBy(t);
                var projection2 = endSegment.TransformBy(t);


                var start = projection1.GetNormal();
                var end = projection2.GetNormal();

                Helix helix = null;
                var helixRadius = r / 2.0;

                // Calculate normal of projected start and end vectors
                // Calculate angle between plane and vectors

                var variationAngle = (CADGraphicsConverter.FromCADVector(projection2).GetAngleDegXY(CADGraphicsConverter.FromCADVector(projection1))) / 2.0;
                // For a half-angle v, alpha is the interior angle 180 - 2|v|, and beta rotates
                // projection1 onto the bisector. Example: v = 30 gives alpha 120 and beta 150.
                var alpha = 180 - Math.Abs(2 * variationAngle);
                var beta = alpha + Math.Abs(variationAngle);

                if (variationAngle < 0)
                    beta = -beta;

                var midpoint = projection1.GetWithZ(0).RotateBy(Calculations.DegreesToRadians(beta), Vector3d.ZAxis);

                // angle is the complement of the half-angle. It gives the distance h from the
                // joint to the helix midpoint.
                var angle = 90 - Math.Abs(variationAngle);
                var angleRad = Calculations.DegreesToRadians(angle);
                var h = helixRadius / Math.Cos(angleRad);

                // Distance point to be cut from cylinder
                var h2 = h * Math.Cos(angleRad);



                var helixSegment1 = Point3d.Origin.TransformBy(t);
                var helixSegment2 = Point3d.Origin.TransformBy(t);

                // dist is how far along each segment the helix starts and ends. It is also
                // returned as the cut length for both neighbours.
                var dist = Math.Sqrt(h * h - h2 * h2);

                var helixStart = helixSegment1.Add(start.MultiplyBy(-dist));
                var helixEnd = helixSegment2.Add(end.MultiplyBy(dist));

                // Calculate height at Y = 0 (middle of helix)
                var helixMid = 2 * angleRad / Math.PI / 2.0;

                var helixEndH = h2;
                var helixMid2 = Point3d.Origin.TransformBy(t);
                var helixMidPoint = helixMid2.Add(midpoint.GetNormal().MultiplyBy(h));

                // The sign of the turn picks the helix winding so the curve bends the same way as
                // the pipe.
                var dir = variationAngle < 0 ? HelixDirection.Counterclockwise : HelixDirection.Clockwise;

                helix = CADHelixHelper.DrawHelixInTurns(tw, helixStart, helixEnd, helixMidPoint, helixMid, helixEndH, dir);
                reducedStart = dist;
                reducedEnd = dist;

                // Maps the helix from the bend plane back to world space at the joint, then scales
                // it by 1.2 about the joint.
                var mt = Matrix3d.Displacement(jointPosition.GetAsVector());
                var mtf = Matrix3d.PlaneToWorld(cutPlane).PreMultiplyBy(mt);
                helix.TransformBy(mtf);

                helix.TransformBy(Matrix3d.Scaling(1.2, jointPosition));

                return helix;
            }
        }
    }
}
