/*
 * Abstract base for slope builders: each subclass implements CreateSlope, and the protected
 * helpers here do the geometry against a DtmObject's triangle mesh. Segment-to-mesh intersection
 * tests every triangle in parallel with a ray test. ProjectLineToMesh walks the mesh edges in a
 * rotated frame and adds the draped line ends. The arc helpers fit a circle tangent to two lines
 * and step points along it in degree increments. Each arc point is then draped through DrapePoint,
 * which uses the triangle grid and ProjectPointToTriangle's plane equation.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Utility;

namespace DTM
{
    public abstract class SlopeBase
    {
        #region Public Methods

        /// <summary>
        /// Each subclass builds its slope from the given DtmObject, using the helpers below.
        /// </summary>
        public abstract void CreateSlope(DtmObject dtmObject);

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Each worker writes into the concurrent dictionary without a lock, and the dictionary
        /// keeps at most one point per triangle key. The result follows dictionary order, not order
        /// along the line. A hit on a shared edge or vertex can appear once for each triangle that
        /// touches it.
        /// </summary>
        protected List<Point3d> LineSegmentAndMeshIntersections(DtmObject dtmObject, LineInfo3D lineInfo)
        {
            Dictionary<int, TriangleDtm> triangles = dtmObject.Triangles;
            ConcurrentDictionary<int, Point3d> points = new ConcurrentDictionary<int, Point3d>();

            System.Threading.Tasks.Parallel.ForEach(dtmObject.Triangles, triangle =>
            {
                Point3d intersectionPoint;
                if (LineSegmentAndTriangleIntersection(triangle.Value, lineInfo, out intersectionPoint))
                {
                    points[triangle.Key] = intersectionPoint;
                }
            });

            List<Point3d> intersectionPoints = points.Select(x => x.Value).ToList();

            return intersectionPoints;
        }

        protected bool LineSegmentAndTriangleIntersection(TriangleDtm triangle, LineInfo3D lineSegment, out Point3d intersectionPoint)
        {
            // The ray starts at EndPoint and follows the normalized GetVector3d direction; a hit
            // counts only if it lies within one segment length of that origin. For example, with
            // segment length 10, a hit at distance 12 returns false with the default point.
            Vector3d rayDirection = lineSegment.GetVector3d().GetNormal();
            Point3d rayOrigin = lineSegment.EndPoint;
            double? length;
            Helper.RayIntersectsTriangle(rayDirection, rayOrigin, triangle.Point0, triangle.Point1, triangle.Point2, out length);
            double rayLenght;
            Point3d intersection;
            if (length == null)
            {
                intersectionPoint = new Point3d();
                return false;
            }
            else
            {
                rayLenght = (double)length;
                if (rayLenght > Helper.DistanceBetween3dPoints(lineSegment.StartPoint, lineSegment.EndPoint))
                {
                    intersectionPoint = new Point3d();
                    return false;
                }
                intersection = rayOrigin + (rayDirection * rayLenght);
                intersectionPoint = intersection;
            }
            return true;
        }

        /// <summary>
        /// Works in the frame given by rotationMatrix, where X and Y form the plan view. Each edge
        /// whose plan crosses the line's plan contributes the edge height at the crossing, and each
        /// line end can add its draped point. projectUp keeps mesh points at or above the line, and
        /// false keeps those at or below. Results are sorted by plan distance from the end point,
        /// so they run from end to start, then mapped back with the inverse matrix.
        /// </summary>
        protected List<Point3d> ProjectLineToMesh(DtmObject dtmObject, Matrix3d rotationMatrix, LineInfo3D lineInfo, bool projectUp)
        {
            List<Point3d> points = new List<Point3d>();

            EdgeDtm[] edgesArray = dtmObject.EdgesArray;

            Point3d lineStartPointRotated = lineInfo.StartPoint.TransformBy(rotationMatrix);
            Point3d lineEndPointRotated = lineInfo.EndPoint.TransformBy(rotationMatrix);
            LineSegment2d line = new LineSegment2d(lineStartPointRotated.ToPoint2d_Em(), lineEndPointRotated.ToPoint2d_Em());
            foreach (var edge in edgesArray)
            {
                Point3d segmentStartPoint = edge.Point1.TransformBy(rotationMatrix);
                Point3d segmentEndPoint = edge.Point2.TransformBy(rotationMatrix);
                // The cheap segment test runs first, so IntersectWith is built only for edges that
                // cross.
                if (!Helper.DoLineSegmentsIntersect(lineStartPointRotated.X, lineStartPointRotated.Y, lineEndPointRotated.X, lineEndPointRotated.Y, segmentStartPoint.X, segmentStartPoint.Y, segmentEndPoint.X, segmentEndPoint.Y))
                {
                    continue;
                }
                Point2d[] intersections = line.IntersectWith(new LineSegment2d(segmentStartPoint.ToPoint2d_Em(), segmentEndPoint.ToPoint2d_Em()));
                if (intersections != null && intersections.Length > 0)
                {
                    // A vertical line through the plan crossing picks out both heights: its
                    // closest point on the edge gives the mesh height, and its closest point on
                    // the input line gives the line height.
                    Line3d l1 = new Line3d(intersections[0].ToPoint3d_Em(), Vector3d.ZAxis);
                    Line3d l2 = new Line3d(segmentStartPoint, segmentEndPoint);
                    var result21 = l2.GetClosestPointTo(l1);
                    Line3d l3 = new Line3d(lineStartPointRotated, lineEndPointRotated);
                    var result31 = l3.GetClosestPointTo(l1);

                    if (result21 == null || result21.Length == 0)
                    {
                        throw new Exception("Ne intersection, but it should be!");
                    }

                    // Equal heights are kept in both modes.
                    if (projectUp && result21[0].Point.Z < result31[0].Point.Z)
                    {
                        continue;
                    }
                    else if (!projectUp && result21[0].Point.Z > result31[0].Point.Z)
                    {
                        continue;
                    }
                    else
                    {
                        points.Add(result21[0].Point);
                    }
                }
            }

            var triangles = dtmObject.Triangles.ToArray();
            foreach (var item in triangles)
            {
                var pt0 = item.Value.Point0.TransformBy(rotationMatrix);
                var pt1 = item.Value.Point1.TransformBy(rotationMatrix);
                var pt2 = item.Value.Point2.TransformBy(rotationMatrix);
                if (Helper.PointInTriangle(lineStartPointRotated.ToPoint2d_Em(), pt0.ToPoint2d_Em(), pt1.ToPoint2d_Em(), pt2.ToPoint2d_Em()))
                {
                    Line3d testLine = new Line3d(lineStartPointRotated, Vector3d.ZAxis);
                    Autodesk.AutoCAD.Geometry.Plane testPlane = new Autodesk.AutoCAD.Geometry.Plane(pt0, pt1, pt2);
                    Point3d[] intersections = testLine.IntersectWith(testPlane);

                    if (intersections == null || intersections.Length == 0)
                    {
                        throw new Exception("Line to triangle - No intersection, but it should be!");
                    }

                    // A triangle rejected by the height test does not end the search; break stops
                    // at the first accepted triangle whose plan contains the start point.
                    if (projectUp && intersections[0].Z < lineStartPointRotated.Z)
                    {
                        continue;
                    }
                    else if (!projectUp && intersections[0].Z > lineStartPointRotated.Z)
                    {
                        continue;
                    }
                    else
                    {
                        points.Add(intersections[0]);
                        break;
                    }
                }
            }

            // The same search runs for the end point, so each end adds at most one point, or none
            // if no containing triangle passes.
            foreach (var item in triangles)
            {
                var pt0 = item.Value.Point0.TransformBy(rotationMatrix);
                var pt1 = item.Value.Point1.TransformBy(rotationMatrix);
                var pt2 = item.Value.Point2.TransformBy(rotationMatrix);
                if (Helper.PointInTriangle(lineEndPointRotated.ToPoint2d_Em(), pt0.ToPoint2d_Em(), pt1.ToPoint2d_Em(), pt2.ToPoint2d_Em()))
                {
                    Line3d testLine = new Line3d(lineEndPointRotated, Vector3d.ZAxis);
                    Autodesk.AutoCAD.Geometry.Plane testPlane = new Autodesk.AutoCAD.Geometry.Plane(pt0, pt1, pt2);
                    Point3d[] intersections = testLine.IntersectWith(testPlane);

                    if (intersections == null || intersections.Length == 0)
                    {
                        throw new Exception("Line to triangle - No intersection, but it should be!");
                    }

                    if (projectUp && intersections[0].Z < lineEndPointRotated.Z)
                    {
                        continue;
                    }
                    else if (!projectUp && intersections[0].Z > lineEndPointRotated.Z)
                    {
                        continue;
                    }
                    else
                    {
                        points.Add(intersections[0]);
                        break;
                    }
                }
            }

            // Distances are measured in the rotated plan, consistent with the rotated end point.
            points = points.OrderBy(o => o.ToPoint2d_Em().GetDistanceTo(lineEndPointRotated.ToPoint2d_Em())).ToList();

            var returnPoints = new List<Point3d>();
            foreach (var point in points)
            {
                returnPoints.Add(point.TransformBy(rotationMatrix.Inverse()));
            }
            return returnPoints;
        }

        /// <summary>
        /// Turns mainVec by the angle gap in the positive sense and keeps that result if its angle
        /// to refVec now matches secondAngle within 1e-6. Otherwise it returns the negative turn
        /// without checking it. For example, angles 0.5 and 0.8 give a 0.3 rad turn.
        /// </summary>
        private Vector2d RotateVectorToMatchAngle(Vector2d mainVec, Vector2d refVec, double mainAngle, double secondAngle)
        {
            var angleDiff = Math.Abs(mainAngle - secondAngle);
            var vPlus = mainVec.RotateBy(angleDiff);
            var vMinus = mainVec.RotateBy(-angleDiff);
            if (Math.Abs(vPlus.GetAngleTo(refVec) - secondAngle) < 0.000001)
            {
                return vPlus;
            }
            else
                return vMinus;
        }

        protected List<Point3d> CreateAndInterpolateArcNew(LineInfo3D lineInfo1, LineInfo3D lineInfo2, DtmObject dtmObject, double radiusStep)
        {
            // a1 and a2 are the angles each line's direction makes with the chord from the other
            // start point to its own.
            var a1 = lineInfo1.GetVector2d().GetAngleTo(lineInfo1.StartPoint2D - lineInfo2.StartPoint2D);
            var a2 = lineInfo2.GetVector2d().GetAngleTo(lineInfo2.StartPoint2D - lineInfo1.StartPoint2D);
            Vector2d v1, v2, v;
            // The line with the smaller angle is turned to match the other, so both tangents meet
            // the chord at equal angles. The perpendiculars at the two start points then meet at a
            // point equally far from both, which becomes the centre. The turned vectors only
            // locate the centre; InterpolateArc still receives the original lines.
            if (a1 == a2)
            {
                v1 = lineInfo1.GetVector2d();
                v2 = lineInfo2.GetVector2d();
            }
            else if (a1 > a2)
            {
                v1 = lineInfo1.GetVector2d();
                v2 = RotateVectorToMatchAngle(lineInfo2.GetVector2d(), (lineInfo2.StartPoint2D - lineInfo1.StartPoint2D), a2, a1);
            }
            else
            {
                v1 = RotateVectorToMatchAngle(lineInfo1.GetVector2d(), (lineInfo1.StartPoint2D - lineInfo2.StartPoint2D), a1, a2);
                v2 = lineInfo2.GetVector2d();
            }

            Point2d startPoint1 = lineInfo1.StartPoint2D;
            Point2d startPoint2 = lineInfo2.StartPoint2D;

            Line2d l1 = new Line2d(startPoint1, v1.GetPerpendicularVector());
            Line2d l2 = new Line2d(startPoint2, v2.GetPerpendicularVector());
            var innIntPoints = l1.IntersectWith(l2);
            // Parallel perpendiculars give no centre, so an empty list is returned instead of
            // throwing.
            if (innIntPoints == null || innIntPoints.Length == 0)
            {
                return new List<Point3d>();
            }
            var radius = lineInfo1.StartPoint2D.GetDistanceTo(innIntPoints[0]);
            var centerPoint = innIntPoints[0];
            // radiusStep is the angular step in degrees; startPoint2 is appended so the arc ends
            // exactly on it.
            var arcPoints = InterpolateArc(lineInfo1, lineInfo2, radius, centerPoint, radiusStep);
            arcPoints.Add(startPoint2);

            var p3d = new List<Point3d>();
            foreach (var point in arcPoints)
            {
                p3d.Add(DrapePoint(point, dtmObject));
            }
            return p3d;
        }

        protected List<Point3d> CreateAndInterpolateArc(LineInfo3D lineInfo1, LineInfo3D lineInfo2, DtmObject dtmObject)
        {
            // Keeps the line directions and moves one start point instead. Both lines are extended
            // to their crossing, and the start point nearer to it is slid along its own line so
            // both tangent points lie equally far from the crossing.
            Line2d l1 = new Line2d(lineInfo1.StartPoint2D, lineInfo1.GetVector2d());
            Line2d l2 = new Line2d(lineInfo2.StartPoint2D, lineInfo2.GetVector2d());
            var innIntPoints = l1.IntersectWith(l2);
            if (innIntPoints == null || innIntPoints.Length == 0)
            {
                throw new Exception("Line to line - No intersection, but it should be!");
            }

            var a1 = lineInfo1.StartPoint2D.GetDistanceTo(innIntPoints[0]);
            var a2 = lineInfo2.StartPoint2D.GetDistanceTo(innIntPoints[0]);
            Point2d startPoint1, startPoint2;
            if (a1 == a2)
            {
                startPoint1 = lineInfo1.StartPoint2D;
                startPoint2 = lineInfo2.StartPoint2D;
            }
            else if (a1 > a2)
            {
                startPoint1 = lineInfo1.StartPoint2D;
                // For example, a1 = 5 and a2 = 3 put startPoint2 5 units from the crossing, on the
                // side opposite lineInfo2's direction.
                startPoint2 = innIntPoints[0] + ((-lineInfo2.GetVector2d()).GetNormal() * a1);
            }
            else
            {
                startPoint1 = innIntPoints[0] + ((-lineInfo1.GetVector2d()).GetNormal() * a2);
                startPoint2 = lineInfo2.StartPoint2D;
            }
            // With equal tangent lengths, the perpendiculars at the tangent points meet at the
            // centre of a circle touching both lines; parallel lines throw.
            Line2d l3 = new Line2d(startPoint1, lineInfo1.GetVector2d().GetPerpendicularVector());
            Line2d l4 = new Line2d(startPoint2, lineInfo2.GetVector2d().GetPerpendicularVector());
            innIntPoints = l3.IntersectWith(l4);
            if (innIntPoints == null || innIntPoints.Length == 0)
            {
                throw new Exception("Line to line - No intersection, but it should be!");
            }
            var radius = startPoint1.GetDistanceTo(innIntPoints[0]);
            var centerPoint = innIntPoints[0];
            var arcPoints = InterpolateArc(lineInfo1, lineInfo2, startPoint1, startPoint2, radius, centerPoint, 1d);
            arcPoints.Add(startPoint2);
            var p3d = new List<Point3d>();
            foreach (var point in arcPoints)
            {
                p3d.Add(DrapePoint(point, dtmObject));
            }

            return p3d;
        }

        protected List<Point2d> InterpolateArc(LineInfo3D lineInfo1, LineInfo3D lineInfo2, double radius, Point2d centerPoint, double radiusStep)
        {
            return InterpolateArc(lineInfo1, lineInfo2, lineInfo1.StartPoint2D, lineInfo2.StartPoint2D, radius, centerPoint, radiusStep);
        }

        /// <summary>
        /// Steps a unit radius vector from startPoint1 around centerPoint by radiusStep degrees.
        /// totalAng is the counter-clockwise sweep to startPoint2, wrapped into [0, 2π). When
        /// isAngleOnTop is true, the clockwise complement is used and the rotation turns negative.
        /// For example, a 90 degree sweep at 1 degree yields about 91 points.
        /// </summary>
        private List<Point2d> InterpolateArc(LineInfo3D lineInfo1, LineInfo3D lineInfo2, Point2d startPoint1, Point2d startPoint2, double radius, Point2d centerPoint, double radiusStep)
        {
            List<Point2d> points = new List<Point2d>();
            double step = 0.8;
            double radiusOffset = radius;
            //input is in degrees
            var currentAngleStepRad = Helper.DegreeToRad(radiusStep);
            Vector2d normalV1 = startPoint1 - centerPoint;
            normalV1 = normalV1.GetNormal();

            var angle11 = normalV1.Angle;
            var angle2 = (startPoint2 - centerPoint).Angle;
            var totalAng = angle2 - angle11;
            if (totalAng < 0)
            {
                totalAng = totalAng + Helper.DegreeToRad(360);
            }

            bool onTop = this.isAngleOnTop(lineInfo1, lineInfo2);
            if (onTop)
            {
                totalAng = Helper.DegreeToRad(360) - totalAng;
            }
            // The loop ends only once i times the step exceeds totalAng, so the step must be
            // positive.
            for (int i = 0; ; i++)
            {
                if (totalAng < (i * currentAngleStepRad))
                {
                    break;
                }

                var p = centerPoint + (normalV1 * radiusOffset);
                points.Add(new Point2d(p.X, p.Y));
                if (onTop)
                {
                    normalV1 = normalV1.RotateBy(-1 * currentAngleStepRad);
                }
                else
                {
                    normalV1 = normalV1.RotateBy(currentAngleStepRad);
                }
            }

            return points;
        }

        protected Point3d DrapePoint(Point2d point, DtmObject dtmObject)
        {
            // Dividing the offset from xMin and yMin by GridCellSize and truncating gives the
            // cell; for example, xMin 100, cell size 10 and x 125 give column 2. Only that cell's
            // triangles are tested, and the first whose plan contains the point supplies the
            // height; no match throws.
            var myTriangles = dtmObject.TriangleGrid[(int)((point.X - dtmObject.xMin) / dtmObject.GridCellSize), (int)((point.Y - dtmObject.yMin) / dtmObject.GridCellSize)];
            foreach (var item in myTriangles)
            {
                var myTriangle = dtmObject.Triangles[item];
                if (Helper.PointInTriangle(point, myTriangle.Point0.ToPoint2d_Em(), myTriangle.Point1.ToPoint2d_Em(), myTriangle.Point2.ToPoint2d_Em()))
                {
                    return ProjectPointToTriangle(myTriangle, point.ToPoint3d_Em());
                }
            }
            throw new Exception("Cant drape point!");
        }

        /// <summary>
        /// Solves the plane equation A(x - x1) + B(y - y1) + C(z - z1) = 0 for z, where (A, B, C)
        /// is the cross product of two edge vectors through Point0; X and Y pass through unchanged.
        /// For example, triangle (0,0,0), (1,0,1), (0,1,0) lies in the plane z = x, so point (0.4,
        /// 0.2) gets Z 0.4.
        /// </summary>
        protected Point3d ProjectPointToTriangle(TriangleDtm triangle, Point3d point)
        {
            var v1 = new LineInfo3D(triangle.Point1, triangle.Point0).GetVector3d();
            var v2 = new LineInfo3D(triangle.Point2, triangle.Point0).GetVector3d();
            var normal = v1.CrossProduct(v2);
            var A = normal.X;
            var B = normal.Y;
            var C = normal.Z;

            var x_1 = triangle.Point0.X;
            var y_1 = triangle.Point0.Y;
            var z_1 = triangle.Point0.Z;

            var X = point.X;
            var Y = point.Y;
            var Z = z_1 - (((A * (X - x_1)) + (B * (Y - y_1))) / C);

            return new Point3d(point.X, point.Y, Z);
        }

        protected bool isAngleOnTop(LineInfo3D l1, LineInfo3D l2)
        {
            double angleCrs1, angleCrs2, difference;
            var vCrs1 = l1.GetVector2d();
            angleCrs1 = vCrs1.Angle;
            var vCrs2 = l2.GetVector2d();
            vCrs2 = vCrs2.Negate();
            angleCrs2 = vCrs2.Angle;
            difference = angleCrs2 - angleCrs1;
            if (difference < 0)
            {
                difference = difference + Helper.DegreeToRad(360);
            }
            if (difference > Helper.DegreeToRad(180))
            {
                return true;
            }
            else
                return false;
        }

        #endregion Protected Methods
    }
}
