/*
 * Builds slope outlines on one or both sides of an open polyline over a triangulated terrain
 * (DtmObject) and draws them as polylines in two layers. CreateSlope reads its settings from
 * SlopeDialog and runs CreateSlopeFromParam once per requested side. That method projects every
 * polyline segment to the terrain twice, upward for cut and downward for fill, using either one
 * fixed angle or an angle interpolated along the length. It then merges each segment's points into
 * an ordered chain and joins neighbouring chains, trimming them at their crossing or bridging them
 * with an arc. Finally it cuts the outline wherever the polyline itself crosses the terrain and
 * draws the pieces, alternating between the two layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Utility;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace DTM
{
    /// <summary>
    /// Each side is built independently from the polyline, and all angles and steps are read from
    /// SlopeDialog at call time.
    /// </summary>
    public class OpenLineSlope : SlopeBase
    {
        /// <summary>
        /// Creates slope.
        /// </summary>
        /// <param name="dtmObject">Dtm object.</param>
        public override void CreateSlope(DtmObject dtmObject)
        {
            // Left and right are two separate passes. When both flags are set, two complete sets
            // of polylines are drawn: the left one with angle sign +1 and the right one with -1.
            if (SlopeDialog.IsLeft)
            {
                CreateSlopeFromParam(dtmObject, SlopeDialog.CutStartAngle, SlopeDialog.CutEndAngle, SlopeDialog.FillStartAngle, SlopeDialog.FillEndAngle, SlopeDialog.InterpolationStep, SlopeDialog.RadiusStep, false, SlopeDialog.PolylineId);
            }
            if (SlopeDialog.IsRight)
            {
                CreateSlopeFromParam(dtmObject, SlopeDialog.CutStartAngle, SlopeDialog.CutEndAngle, SlopeDialog.FillStartAngle, SlopeDialog.FillEndAngle, SlopeDialog.InterpolationStep, SlopeDialog.RadiusStep, true, SlopeDialog.PolylineId);
            }
        }

        /// <summary>
        /// Create one slope.
        /// </summary>
        /// <param name="dtmObject">Dtm object.</param>
        /// <param name="startAngleCut">Start angle cut.</param>
        /// <param name="endAngleCut">End angle cut.</param>
        /// <param name="startAngleFill">Start angle fill.</param>
        /// <param name="endAngleFill">End angle fill.</param>
        /// <param name="angleInterpolation">Angle interpolation.</param>
        /// <param name="radiusStep">Radius step.</param>
        /// <param name="isRight">Is right.</param>
        /// <param name="polylineId">Polyline id.</param>
        private void CreateSlopeFromParam(DtmObject dtmObject, double startAngleCut, double endAngleCut, double startAngleFill, double endAngleFill, double angleInterpolation, double radiusStep, bool isRight, ObjectId polylineId)
        {
            // Read the polyline
            List<Point3d> polylinePoints = PolylineReader.ReadAnyPolyline(polylineId);
            // Collects the points where the polyline's own segments cross the mesh. It is filled
            // from parallel iterations under a lock, and later it is used to split the joined
            // outline into alternating cut and fill pieces.
            List<Point3d> chaningPoints = new List<Point3d>();
            // Prepare angle sign
            double angleSign = 1;
            // Flipping the sign mirrors every rotation about a segment axis, so the same angles
            // put the slope on the opposite side of the polyline.
            if (isRight)
            {
                angleSign = -1;
            }
            //
            List<List<Point3d>> cutPointsList = new List<List<Point3d>>();
            //
            List<List<Point3d>> fillPointsList = new List<List<Point3d>>();
            //
            List<List<Point3d>> arcPointsList = new List<List<Point3d>>();

            // Cut
            if (startAngleCut == endAngleCut)
            {
                // Equal start and end angles use one rotation per segment. Cut passes projectUp
                // true, so it searches upward; fill searches downward.
                cutPointsList = ProjectMultislopeSameAngle(dtmObject, polylinePoints, startAngleCut, angleSign, true);
            }
            else
            {
                // Otherwise the angle is spread over the polyline's length and sampled per
                // segment, and angleInterpolation sets how many samples are taken.
                cutPointsList = ProjectMultislopeChangingAngle(dtmObject, polylinePoints, startAngleCut, endAngleCut, angleInterpolation, angleSign, true);
            }
            // Fill
            if (startAngleFill == endAngleFill)
            {
                fillPointsList = ProjectMultislopeSameAngle(dtmObject, polylinePoints, startAngleFill, angleSign, false);
            }
            else
            {
                fillPointsList = ProjectMultislopeChangingAngle(dtmObject, polylinePoints, startAngleFill, endAngleFill, angleInterpolation, angleSign, false);
            }

            // One slot per segment, written by index from the parallel loop, so the result order
            // matches segment order whatever the thread scheduling. Both projection methods return
            // one list per segment, so the cut and fill lists have the same count.
            List<Point3d>[] listOfProjectedPointsArray = new List<Point3d>[cutPointsList.Count];

            Parallel.For(0, cutPointsList.Count, i =>
            {
                List<Point3d> tempAllPoints = Enumerable.Concat(cutPointsList[i], fillPointsList[i]).ToList();

                // The segment's own crossings with the mesh belong to its chain and also mark
                // where cut turns into fill. List is not thread-safe, which is why the shared list
                // is locked.
                List<Point3d> tempListOfIntersePoints = LineSegmentAndMeshIntersections(dtmObject, new LineInfo3D(polylinePoints[(i + 1) % polylinePoints.Count], polylinePoints[i]));

                if (tempListOfIntersePoints.Count > 0)
                {
                    tempAllPoints.AddRange(tempListOfIntersePoints);

                    lock (chaningPoints)
                    {
                        chaningPoints.AddRange(tempListOfIntersePoints);
                    }
                }

                // Throwing here aborts the whole call, so a right side that follows a failed left
                // side is not built either.
                if (tempAllPoints.Count < 2)
                {
                    throw new Exception("Cant create slope!");
                }

                // The reference point lies 10000 units from vertex i on the segment's line. For
                // points within a slope's width of the segment, distance to such a far point grows
                // almost linearly with position along it, so the sort orders the chain along the
                // segment. Distinct then drops exact repeats.
                Point2d refPoint = polylinePoints[i].ToPoint2d_Em();
                Vector2d refVector = new LineInfo3D(polylinePoints[(i + 1) % polylinePoints.Count], polylinePoints[i]).GetVector2d();
                refVector = refVector.Negate();
                refPoint += refVector.GetNormal() * 10000;

                tempAllPoints = tempAllPoints.OrderBy(o => o.ToPoint2d_Em().GetDistanceTo(refPoint)).Distinct().ToList();

                listOfProjectedPointsArray[i] = tempAllPoints;
            });

            arcPointsList = listOfProjectedPointsArray.ToList();

            List<Point3d> allJoinedPoints = new List<Point3d>();

            // Each chain is joined to the next one. The last chain has no successor and is
            // appended unchanged.
            for (int i = 0; i < arcPointsList.Count; i++)
            {
                if (i == arcPointsList.Count - 1)
                {
                    allJoinedPoints.AddRange(arcPointsList[i]);
                    continue;
                }

                List<Point3d> firstPolyline = arcPointsList[i];
                List<Point3d> secondPolyline = arcPointsList[(i + 1) % arcPointsList.Count];

                bool doesIntersect = false;
                Point3d foundIntersection = new Point3d();
                // Compares every segment pair of the two chains in plan. The break only leaves the
                // inner loop, so the crossing that is kept comes from the latest segment of the
                // first chain that crosses anything.
                for (int a = 0; a < firstPolyline.Count - 1; a++)
                {
                    for (int b = 0; b < secondPolyline.Count - 1; b++)
                    {
                        if (Helper.DoLineSegmentsIntersect(firstPolyline[a].X, firstPolyline[a].Y, firstPolyline[a + 1].X, firstPolyline[a + 1].Y, secondPolyline[b].X, secondPolyline[b].Y, secondPolyline[b + 1].X, secondPolyline[b + 1].Y))
                        {
                            doesIntersect = true;
                            // GetClosestPointTo between the two unbounded 3D lines yields the
                            // point on the first chain's line nearest to the second chain's line.
                            // That point is used as the shared corner.
                            foundIntersection = new Line3d(firstPolyline[a], firstPolyline[a + 1]).GetClosestPointTo(new Line3d(secondPolyline[b], secondPolyline[b + 1]))[0].Point;
                            break;
                        }
                    }
                }

                // Arc interpolation - start from the end of the polyline
                if (!doesIntersect)
                {
                    // When the chains do not cross, the gap between them is bridged by an arc
                    // built from the last edge of the first chain and the first edge of the
                    // second; radiusStep is passed through.
                    List<Point3d> arcInterPolatedPoints = CreateAndInterpolateArcNew(
                            new LineInfo3D(firstPolyline[firstPolyline.Count - 1], firstPolyline[firstPolyline.Count - 2]),
                            new LineInfo3D(secondPolyline[0], secondPolyline[1]),
                            dtmObject, radiusStep);

                    allJoinedPoints.AddRange(firstPolyline);

                    // An arc with more than two points is walked segment by segment. Each arc
                    // point is followed by the mesh-edge crossings of its segment to the next
                    // point, so the outline picks up the terrain's breaks.
                    if (arcInterPolatedPoints.Count > 2)
                    {
                        for (int index = 0; index < arcInterPolatedPoints.Count - 1; index++)
                        {
                            allJoinedPoints.Add(arcInterPolatedPoints[index]);
                            List<Point3d> tempArcIntersections = LineSegmentAndMeshIntersectionPoints(dtmObject, new LineInfo3D(arcInterPolatedPoints[index], arcInterPolatedPoints[index + 1]));
                            // Only sorted when more than one crossing is found; the points are
                            // ordered starting from the current arc point.
                            if (tempArcIntersections.Count > 1)
                            {
                                // The reference point lies 10000 units behind the current arc
                                // point, on the side away from the next one. Crossings therefore
                                // come out in the order they are met when walking from the current
                                // point toward the next.
                                Point2d refPoint = arcInterPolatedPoints[index].ToPoint2d_Em() + (arcInterPolatedPoints[index].ToPoint2d_Em() - arcInterPolatedPoints[index + 1].ToPoint2d_Em()).GetNormal() * 10000;
                                tempArcIntersections = tempArcIntersections.OrderBy(o => o.ToPoint2d_Em().GetDistanceTo(refPoint)).ToList();
                            }

                            allJoinedPoints.AddRange(tempArcIntersections);
                        }

                        // The loop stops one point short, so the final arc point is added here.
                        allJoinedPoints.Add(arcInterPolatedPoints.Last());
                    }
                    else
                    {
                        // With two or fewer arc points, the chains are joined by a straight
                        // segment from the first chain's end to the second chain's start. Its mesh
                        // crossings are ordered starting from the first chain's end.
                        List<Point3d> tempArcIntersections = LineSegmentAndMeshIntersectionPoints(dtmObject, new LineInfo3D(firstPolyline.Last(), secondPolyline.First()));
                        if (tempArcIntersections.Count > 1)
                        {
                            Point2d refPoint = firstPolyline.Last().ToPoint2d_Em() + (firstPolyline.Last().ToPoint2d_Em() - secondPolyline.First().ToPoint2d_Em()).GetNormal() * 10000;
                            tempArcIntersections = tempArcIntersections.OrderBy(o => o.ToPoint2d_Em().GetDistanceTo(refPoint)).ToList();
                        }
                        allJoinedPoints.AddRange(tempArcIntersections);
                    }
                }
                // Points are on same line
                else
                {
                    Point2d refPoint = foundIntersection.ToPoint2d_Em();
                    Vector2d refVector = (firstPolyline.First().ToPoint2d_Em() - firstPolyline.Last().ToPoint2d_Em()).GetNormal();

                    // A point at plan distance d from the crossing is kept when shifting the
                    // crossing by d/2 toward the first chain's start brings it closer. Example:
                    // with the crossing at (0,0) and that direction (1,0), the point (3,0) is 1.5
                    // from (1.5,0), less than 3, so it is kept. The point (-3,0) is 4.5 away, so
                    // it is dropped. Only the part before the crossing survives, and the crossing
                    // becomes its end.
                    firstPolyline = firstPolyline.Where(el => el.ToPoint2d_Em().GetDistanceTo(refPoint) > el.ToPoint2d_Em().GetDistanceTo(refPoint + (refVector * (el.ToPoint2d_Em().GetDistanceTo(refPoint) / 2)))).ToList();
                    firstPolyline.Add(foundIntersection);

                    refVector = (secondPolyline.Last().ToPoint2d_Em() - secondPolyline.First().ToPoint2d_Em()).GetNormal();
                    // The next chain is trimmed the same way, keeping the part toward its own end,
                    // and is written back into arcPointsList. The following pass therefore works
                    // on the trimmed chain, which starts at the crossing.
                    arcPointsList[(i + 1) % arcPointsList.Count] = secondPolyline.Where(el => el.ToPoint2d_Em().GetDistanceTo(refPoint) > el.ToPoint2d_Em().GetDistanceTo(refPoint + (refVector * (el.ToPoint2d_Em().GetDistanceTo(refPoint) / 2)))).ToList();
                    arcPointsList[(i + 1) % arcPointsList.Count].Insert(0, foundIntersection);

                    allJoinedPoints.AddRange(firstPolyline);
                }
            }

            // Removes repeats, such as a crossing supplied by both a chain and the joining step.
            // Distinct keeps first occurrences, so the order of the points is preserved.
            allJoinedPoints = allJoinedPoints.Distinct().ToList();

            List<List<Point3d>> polyLinesOfJoinedPoints = new List<List<Point3d>>();
            int polyLineJoinedPointsIndex = 0;
            polyLinesOfJoinedPoints.Add(new List<Point3d>());
            // A polyline-mesh crossing closes the current piece and also opens the next, so
            // adjacent pieces share that point. Example: if the third of five points is a
            // crossing, the pieces are points 1–3 and 3–5.
            foreach (Point3d point in allJoinedPoints)
            {
                polyLinesOfJoinedPoints[polyLineJoinedPointsIndex].Add(point);

                if (chaningPoints.Contains(point))
                {
                    polyLineJoinedPointsIndex++;
                    polyLinesOfJoinedPoints.Add(new List<Point3d>());
                    polyLinesOfJoinedPoints[polyLineJoinedPointsIndex].Add(point);
                }
            }

            // Pieces alternate between the two layers, so the first piece decides the rest. If the
            // first vertex lies above the terrain, the first piece goes to 123_DGM_Damm in green.
            // Otherwise, including when the vertex is outside every triangle, it goes to
            // 123_DGM_Einschnitt in red.
            bool wasLastPointUp = true;

            if (IsPointUp(dtmObject, polylinePoints[0]))
            {
                wasLastPointUp = false;
            }

            foreach (var polyline in polyLinesOfJoinedPoints)
            {
                if (wasLastPointUp)
                {
                    Helper.DrawPolyline(polyline, "123_DGM_Einschnitt", Color.FromRgb(255, 000, 000));
                }
                else
                {
                    Helper.DrawPolyline(polyline, "123_DGM_Damm", Color.FromRgb(000, 255, 0000));
                }

                // The flip assumes each split point is a place where the polyline passes through
                // the terrain.
                wasLastPointUp = !wasLastPointUp;
            }
        }

        /// <summary>
        /// Projects multislope with same angle.
        /// </summary>
        /// <returns>The multislope same angle.</returns>
        /// <param name="dtmObject">Dtm object.</param>
        /// <param name="polylinePoints">Polyline points.</param>
        /// <param name="startAngle">Start angle.</param>
        /// <param name="angleSign">Angle sign.</param>
        /// <param name="projectUp">If set to <c>true</c> project up.</param>
        private List<List<Point3d>> ProjectMultislopeSameAngle(DtmObject dtmObject, List<Point3d> polylinePoints, double startAngle, double angleSign, bool projectUp)
        {
            // The slope angle is turned into its complement in radians. For example, a start angle
            // of 30 gives a rotation of 60 degrees (π/3).
            double angle = Helper.DegreeToRad(90 - startAngle);

            // A polyline of n points yields n-1 lists; a single point yields none, and the loop
            // then does nothing.
            List<Point3d>[] listOfProjectedPointsArray = new List<Point3d>[polylinePoints.Count - 1];

            double projectionSign = 1;
            if (!projectUp)
            {
                projectionSign = -1;
            }

            // Segments do not depend on each other, so they run in parallel and each iteration
            // writes only its own slot.
            Parallel.For(0, polylinePoints.Count - 1, i =>
            {
                List<Point3d> listOfProjectedPoints = new List<Point3d>();

                Vector3d vector = polylinePoints[(i + 1) % polylinePoints.Count] - polylinePoints[i];
                // The rotation axis is the segment itself, through its first vertex. The product
                // of the two signs selects both the side and whether the search goes up or down.
                Matrix3d rotationMatrix = Matrix3d.Rotation(angle * angleSign * projectionSign, vector, polylinePoints[i]);

                List<Point3d> tempProjectedPoints = ProjectLineToMesh(dtmObject, rotationMatrix, new LineInfo3D(polylinePoints[(i + 1) % polylinePoints.Count], polylinePoints[i]), projectUp);
                // A segment that projects nothing still gets an empty list, which keeps indexes
                // aligned with the other per-segment lists in the caller.
                if (tempProjectedPoints.Count > 0)
                {
                    listOfProjectedPoints.AddRange(tempProjectedPoints);
                }

                listOfProjectedPointsArray[i] = listOfProjectedPoints;
            });

            List<List<Point3d>> listOfProjectedPoints1 = listOfProjectedPointsArray.ToList();
            if (listOfProjectedPoints1.Any(x => x == null))
                throw new Exception("This shouldn't happen.");

            return listOfProjectedPoints1;
        }

        /// <summary>
        /// Project multislope while changing angle slopes between.
        /// </summary>
        /// <param name="dtmObject">Dtm object.</param>
        /// <param name="polylinePoints">Polyline points.</param>
        /// <param name="startAngle">Start angle.</param>
        /// <param name="endAngle">End angle.</param>
        /// <param name="angleInterpolation">Angle interpolation.</param>
        /// <param name="angleSign">Angle sign.</param>
        /// <param name="projectUp">If set to <c>true</c> project up.</param>
        private List<List<Point3d>> ProjectMultislopeChangingAngle(DtmObject dtmObject, List<Point3d> polylinePoints, double startAngle, double endAngle, double angleInterpolation, double angleSign, bool projectUp)
        {
            // Calculate complete length
            double completeLength = 0;
            // Lengths are measured in 3D, so a steep segment counts for more than its plan length.
            for (int i = 0; i < polylinePoints.Count - 1; i++)
            {
                completeLength += Helper.DistanceBetween3dPoints(polylinePoints[i], polylinePoints[i + 1]);
            }

            // Prepare angle intepolation for every segment
            double currentLength = 0;

            // The list is left empty by Clear; one entry per segment is added below.
            List<SlopeSegmentAngles<double,double,int>> lineSegmentAngleAndSplitCount = new List<SlopeSegmentAngles<double, double, int>> { new SlopeSegmentAngles<double, double, int>(1, 1, 1) }.ToList();
            lineSegmentAngleAndSplitCount.Clear();

            // totalAngle is always non-negative; decreaseAngle decides whether fractions of it are
            // added or subtracted.
            bool decreaseAngle = startAngle > endAngle;
            double totalAngle = Math.Abs(startAngle - endAngle);

            // This is the number of angle steps over the whole polyline; it is shared out among
            // the segments by their length.
            double lineSegmentSplitCountStep = totalAngle / angleInterpolation;
            for (int i = 0; i < polylinePoints.Count - 1; i++)
            {
                double currentStartAngle = 0.0;
                double currentEndAngle = 0.0;

                if (!decreaseAngle)
                {
                    // Angles grow linearly with cumulative length. Example: start 30, end 60, step
                    // 5, and segments 30 and 70 long give a total of 100 and six steps. Segment
                    // one runs from 30 to 39 with round(1.8)=2 splits, and segment two runs from
                    // 39 to 60 with round(4.2)=4 splits.
                    currentStartAngle = startAngle + (totalAngle * (currentLength / completeLength));
                    currentEndAngle = startAngle + (totalAngle * ((currentLength + Helper.DistanceBetween3dPoints(polylinePoints[i], polylinePoints[i + 1])) / completeLength));
                }
                else
                {
                    currentStartAngle = startAngle - (totalAngle * (currentLength / completeLength));
                    currentEndAngle = startAngle - (totalAngle * ((currentLength + Helper.DistanceBetween3dPoints(polylinePoints[i], polylinePoints[i + 1])) / completeLength));
                }

                double tempLength = Helper.DistanceBetween3dPoints(polylinePoints[i], polylinePoints[i + 1]) / completeLength;
                // Math.Round uses banker's rounding by default, so a share of exactly 2.5 becomes
                // 2. A short segment can get a split count of 0.
                lineSegmentAngleAndSplitCount.Add(new SlopeSegmentAngles<double, double, int>(currentStartAngle, currentEndAngle, (int)Math.Round(lineSegmentSplitCountStep * tempLength)));

                currentLength += Helper.DistanceBetween3dPoints(polylinePoints[i], polylinePoints[i + 1]);
            }

            // Prepare points for every segment
            List<List<Point3d>> tempProjectedPoints = new List<List<Point3d>>();
            // Unlike the fixed-angle path, this runs sequentially, one call per segment with that
            // segment's own angles and split count.
            for (int i = 0; i < polylinePoints.Count - 1; i++)
            {
                List<Point3d> tPoints = new List<Point3d>();

                tPoints = ProjectPolylineChangingAngle(dtmObject, new LineInfo3D(polylinePoints[(i + 1) % polylinePoints.Count], polylinePoints[i]), lineSegmentAngleAndSplitCount[i].StartAngle, lineSegmentAngleAndSplitCount[i].EndAngle, lineSegmentAngleAndSplitCount[i].SplitCount, angleSign, projectUp);

                tempProjectedPoints.Add(tPoints);
            }

            return tempProjectedPoints;
        }

        /// <summary>
        /// Projects the polyline while changing angle.
        /// </summary>
        /// <returns>The polyline changing angle.</returns>
        /// <param name="dtmObject">Dtm object.</param>
        /// <param name="lineSegment">Polyline points.</param>
        /// <param name="startAngleDegree">Start angle degree.</param>
        /// <param name="endAngleDegree">End angle degree.</param>
        /// <param name="splitCount">Split count.</param>
        /// <param name="angleSign">Angle sign.</param>
        /// <param name="projectUp">If set to <c>true</c> project up.</param>
        private List<Point3d> ProjectPolylineChangingAngle(DtmObject dtmObject, LineInfo3D lineSegment, double startAngleDegree, double endAngleDegree, int splitCount, double angleSign, bool projectUp)
        {
            // The complement reverses the order: a slope angle that rises in degrees falls as a
            // rotation. So decrease is true when the slope angle grows along the segment.
            double startAngle = Helper.DegreeToRad(90 - startAngleDegree);
            double endAngle = Helper.DegreeToRad(90 - endAngleDegree);

            // Projected points
            List<Point3d> projectedPoints = new List<Point3d>();

            double projectionSign = 1;
            if (!projectUp)
            {
                projectionSign = -1;
            }

            // Vector and start angle
            Vector3d lineSegmentVector = lineSegment.GetVector3d();
            double currentAngle = startAngle;

            // Prepare split delta
            bool decrease = startAngle > endAngle;
            // On a decreasing rotation, zero splits becomes one, so the step spans the whole
            // range. On an increasing one, zero is left as it is: the step becomes infinite and
            // the loop below runs exactly once.
            if (decrease && splitCount == 0)
            {
                splitCount = 1;
            }
            double deltaDecrease = Math.Abs(startAngle - endAngle) / splitCount;
            if (decrease)
            {
                deltaDecrease *= -1;
            }

            // Proceed the projection
            double posD = 0;
            // posD advances by length/splitCount per sample, so splitCount+1 samples cover the
            // segment from end to end.
            double xDiff = Helper.DistanceBetween3dPoints(lineSegment.StartPoint, lineSegment.EndPoint) / splitCount;

            Vector3d planeNormal = lineSegment.GetVector3d().GetNormal();

            // A half-step tolerance keeps the end angle despite rounding. Example: start 1.0, end
            // 0.4, three splits give a step of -0.2 and samples at 1.0, 0.8, 0.6 and 0.4. The next
            // value, 0.2, fails because 0.2+0.1 < 0.4.
            while (!(decrease && (currentAngle - (deltaDecrease / 2)) < endAngle) && (decrease || (currentAngle - (deltaDecrease / 2)) <= endAngle))
            {
                // The sample point moves from EndPoint along the segment's unit direction. Since
                // it stays on the rotation axis, the rotation changes only the projection
                // direction, not the point.
                Point3d currentPoint = lineSegment.EndPoint + (posD * planeNormal);

                Matrix3d rotationMatrix = Matrix3d.Rotation(currentAngle * angleSign * projectionSign, lineSegmentVector, lineSegment.EndPoint);

                // Samples that hit no triangle are skipped, so the list can be shorter than the
                // number of samples.
                Point3d? projectedPoint = ProjectPointToMeshWithTransformation(dtmObject, rotationMatrix, currentPoint, projectUp);
                if (projectedPoint != null)
                {
                    projectedPoints.Add(projectedPoint.Value);
                }

                currentAngle += deltaDecrease;
                posD += xDiff;
            }

            List<Point3d> tempIntersections = LineSegmentAndMeshIntersections(dtmObject, lineSegment);
            if (tempIntersections.Count > 0)
            {
                projectedPoints.AddRange(tempIntersections);
            }

            // With fewer than two points the list is returned unsorted; the caller merges and
            // sorts it anyway.
            if (projectedPoints.Count < 2)
            {
                return projectedPoints;
            }

            Point2d refPoint = lineSegment.EndPoint2D;
            Vector2d refVector = lineSegment.GetVector2d();
            refVector = refVector.Negate();
            refPoint += refVector.GetNormal() * 10000;

            // Distance to a point 10000 units off the segment's EndPoint, on its line, orders the
            // points along the segment.
            projectedPoints = projectedPoints.OrderBy(o => o.ToPoint2d_Em().GetDistanceTo(refPoint)).ToList();

            List<Point3d> additionalPoints = new List<Point3d>();
            for (int i = 0; i < projectedPoints.Count - 1; i++)
            {
                List<Point3d> tempArcIntersections = LineSegmentAndMeshIntersectionPoints(dtmObject, new LineInfo3D(projectedPoints[i], projectedPoints[i + 1]));
                // Only more than two crossings are sorted here, so exactly two keep their
                // EdgesArray order. All crossings are appended after every projected point, not
                // between them, so the returned list is not ordered along the slope;
                // CreateSlopeFromParam sorts again after merging.
                if (tempArcIntersections.Count > 2)
                {
                    refPoint = projectedPoints[i].ToPoint2d_Em();
                    refVector = projectedPoints[i].ToPoint2d_Em() - projectedPoints[i + 1].ToPoint2d_Em();
                    refPoint += refVector.GetNormal() * 10000;
                    tempArcIntersections = tempArcIntersections.OrderBy(o => o.ToPoint2d_Em().GetDistanceTo(refPoint)).ToList();
                }

                additionalPoints.AddRange(tempArcIntersections);
            }

            projectedPoints.AddRange(additionalPoints);

            return projectedPoints;
        }

        /// <summary>
        /// Finds where a segment, seen in plan, crosses mesh edges and returns each crossing at the
        /// edge's height. Results follow EdgesArray order, not order along the segment, so callers
        /// sort them.
        /// </summary>
        private List<Point3d> LineSegmentAndMeshIntersectionPoints(DtmObject dtmObject, LineInfo3D lineInfo)
        {
            LineSegment2d lineSegment = new LineSegment2d(lineInfo.StartPoint2D, lineInfo.EndPoint2D);
            List<Point3d> intersectionPoints = new List<Point3d>();
            var edges = dtmObject.EdgesArray;

            Point3d?[] tempPoints = new Point3d?[edges.Length];
            Parallel.For(0, edges.Length, i =>
            {
                var edge = edges[i];

                // A cheap plan test rejects most edges before any geometry objects are built.
                if (!Helper.DoLineSegmentsIntersect(lineInfo.StartPoint.X, lineInfo.StartPoint.Y, lineInfo.EndPoint.X, lineInfo.EndPoint.Y, edge.Point1.X, edge.Point1.Y, edge.Point2.X, edge.Point2.Y))
                {
                    return;
                }

                Point2d[] tempIntersectionPoint = lineSegment.IntersectWith(new LineSegment2d(edge.Point1.ToPoint2d_Em(), edge.Point2.ToPoint2d_Em()));
                if (tempIntersectionPoint == null || tempIntersectionPoint.Length == 0)
                {
                    return;
                }

                // A vertical line through the plan crossing meets the edge's 3D line, so the
                // closest point on the edge line is the edge point at that plan position, carrying
                // the edge's interpolated height.
                Line3d additionalLine = new Line3d(Helper.ToPoint3d_Em(tempIntersectionPoint[0]), Vector3d.ZAxis);
                Line3d edgeLine3d = new Line3d(edge.Point1, edge.Point2);
                PointOnCurve3d[] points1 = edgeLine3d.GetClosestPointTo(additionalLine);
                if (points1 == null || points1.Length == 0)
                {
                    throw new Exception("Ne intersection, but it should be!");
                }

                // Each iteration writes only its own slot. Edges without a crossing leave null,
                // which is filtered out below.
                tempPoints[i] = points1[0].Point;
            });

            intersectionPoints = tempPoints.Where(x => x != null).Select(x => x.Value).ToList();

            return intersectionPoints;
        }

        /// <summary>
        /// Projects the point to mesh with transformation.
        /// </summary>
        /// <returns>The point to mesh with transformation.</returns>
        /// <param name="rotationMatrix">Rotation matrix.</param>
        /// <param name="point">Point.</param>
        private Point3d? ProjectPointToMeshWithTransformation(DtmObject dtmObject, Matrix3d rotationMatrix, Point3d point, bool projectUp)
        {
            // Works in the rotated frame: the point and every triangle are rotated, a vertical
            // line is cast there, and the hit is rotated back. This amounts to casting a ray along
            // the rotated Z axis.
            Point3d transformedPoint = point.TransformBy(rotationMatrix);
            // The first triangle in enumeration order that contains the point in plan and lies on
            // the requested side wins. A null result means no triangle qualified.
            var values = dtmObject.Triangles.ToArray();
            foreach (var keyValue in values)
            {

                Point3d firstPointT = keyValue.Value.Point0.TransformBy(rotationMatrix);
                Point3d secondPointT = keyValue.Value.Point1.TransformBy(rotationMatrix);
                Point3d thirdPointT = keyValue.Value.Point2.TransformBy(rotationMatrix);

                if (Helper.PointInTriangle(transformedPoint.ToPoint2d_Em(), firstPointT.ToPoint2d_Em(), secondPointT.ToPoint2d_Em(), thirdPointT.ToPoint2d_Em()))
                {
                    Line3d line = new Line3d(transformedPoint, Vector3d.ZAxis);
                    Plane plane = new Plane(firstPointT, secondPointT, thirdPointT);
                    Point3d[] points = line.IntersectWith(plane);
                    if (points == null || points.Length == 0)
                    {
                        throw new Exception("Line to triangle - No intersection, but it should be!");
                    }

                    // A hit on the wrong side does not end the search; other triangles that
                    // overlap in the rotated plan view are still tried.
                    if (projectUp && points[0].Z < transformedPoint.Z)
                        continue;

                    if (!projectUp && points[0].Z > transformedPoint.Z)
                        continue;

                    return points[0].TransformBy(rotationMatrix.Inverse());
                }
            }

            // No value...
            return null;
        }

        /// <summary>
        /// Tests in plan against the untransformed triangles. It returns true when the surface
        /// under the point is lower than the point, and false when it is higher, level, or when no
        /// triangle contains the point; only the first containing triangle decides.
        /// </summary>
        private bool IsPointUp(DtmObject dtmObject, Point3d point)
        {
            var values = dtmObject.Triangles.ToArray();
            foreach (var keyValue in values)
            {
                Point3d firstPointT = keyValue.Value.Point0;
                Point3d secondPointT = keyValue.Value.Point1;
                Point3d thirdPointT = keyValue.Value.Point2;

                if (Helper.PointInTriangle(point.ToPoint2d_Em(), firstPointT.ToPoint2d_Em(), secondPointT.ToPoint2d_Em(), thirdPointT.ToPoint2d_Em()))
                {
                    Line3d line = new Line3d(point, Vector3d.ZAxis);
                    Plane plane = new Plane(firstPointT, secondPointT, thirdPointT);
                    Point3d[] points = line.IntersectWith(plane);
                    if (points == null || points.Length == 0)
                    {
                        throw new Exception("Line to triangle - No intersection, but it should be!");
                    }

                    if (points[0].Z < point.Z)
                        return true;

                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Holds no state of its own; all inputs come from SlopeDialog and from the DtmObject
        /// passed to CreateSlope.
        /// </summary>
        public OpenLineSlope() : base()
        { }
    }
}
