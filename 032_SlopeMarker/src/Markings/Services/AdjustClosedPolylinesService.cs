/*
 * Prepares a pair of boundary curves by working on clones rather than on the source curves. When
 * either curve is closed, its clone is split near a chosen point and rejoined so that its start
 * point moves. The directions of the two clones are then compared, and one clone may be reversed.
 * Adjust runs Clone, Break and AdjustDirection2 in that order, marks each clone's start with a
 * point entity, appends the clones to model space and returns their ids.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Services
{
    /// <summary>
    /// If two lines are closed and share a starting point, we have a problem.
    /// It affects the cutlines and the labels as the starting point can be anywhere.
    /// 
    /// This Service clones them are calculates a new startPoint.
    /// Ideally the startPoint should be the left-most point but due to multi-loops this will be complicated
    /// </summary>
    class AdjustClosedPolylinesService
    {
        /// <summary>
        /// Returns the ids of the appended clones. The curves behind leftId and rightId only supply
        /// geometry and their Closed flags, and the code here does not change them.
        /// </summary>
        public static (ObjectId Left, ObjectId Right) Adjust(Autodesk.AutoCAD.ApplicationServices.Document doc, ObjectId leftId, ObjectId rightId)
        {
            using var tw = doc.StartTransaction(true);
            var left = tw.GetObjectWrite<Curve>(leftId);
            var right = tw.GetObjectWrite<Curve>(rightId);

            // Every later step edits only these clones.
            var (l, r) = Clone(left, right);

            (l, r) = Break(l, r);

            // The source curves' Closed flags are passed because they decide which clone gets
            // reversed.
            var was = AdjustDirection2(l, r, left.Closed, right.Closed);
            if (was)
            {
                doc.Editor.WriteMessage("Inverted\n");
            }

            // These point entities sit on each clone's final start point. They are placed after
            // any reversal, so they show the start that is kept.
            var ld = tw.CreateEntity<DBPoint>();
            ld.Position = l.StartPoint;
            var rd = tw.CreateEntity<DBPoint>();
            rd.Position = r.StartPoint;

            // The clones are appended only after splitting and reversal, so model space receives
            // the finished curves.
            tw.AppendNewToModelSpace(l);
            tw.AppendNewToModelSpace(r);

            return (l.Id, r.Id);
        }

        private static (Curve left, Curve right) Clone(Curve sourceLeft, Curve sourceRight)
        {
            var left = (Curve)sourceLeft.Clone();
            var right = (Curve)sourceRight.Clone();

            return (left, right);
        }

        private static bool NeedAdjustment(Curve left, Curve right)
        {
            if (left.Closed || right.Closed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps a split point at least 0.01 from both ends, measured along the curve. On a curve
        /// of length 10, a point at distance 0.005 moves to 0.01, one at 9.995 moves to 9.99, and
        /// one at 4 is returned unchanged.
        /// </summary>
        private static Point3d AdjustSplitPoint(Curve c, Point3d source)
        {
            var start = c.GetDistAtPoint(source);

            if (start < 0.01)
                return c.GetPointAtDist(0.01);

            // The total length is taken as the distance at EndParam.
            var totalLength = c.GetDistanceAtParameter(c.EndParam);
            if ((totalLength - 0.01) < start)
                return c.GetPointAtDist(totalLength - 0.01);

            return source;
        }

        private static (Curve, Curve) Break(Curve leftSource, Curve rightSource)
        {
            var left = leftSource;
            var right = rightSource;

            Point3d? leftP = null, rightP = null;

            // When both curves are closed, the left split sits 0.01 along the left curve. The
            // right split is the nearest point on the right curve, so the two new starts face each
            // other.
            if (leftSource.Closed && rightSource.Closed)
            {
                leftP = left.GetPointAtDist(0.01);
                rightP = rightSource.GetClosestPointTo(leftP.Value, false);
            }
            else
            {
                // When only one curve is closed, only that curve is split, at its point nearest
                // the open curve's start. When neither is closed, both points stay null and
                // nothing is split.
                if (leftSource.Closed)
                {
                    leftP = leftSource.GetClosestPointTo(rightSource.StartPoint, false);
                }
                else if (rightSource.Closed)
                {
                    rightP = rightSource.GetClosestPointTo(leftSource.StartPoint, false);
                }
            }
            


            if (leftP != null)
            {
                var left_p = AdjustSplitPoint(left, leftP.Value);

                // Exactly two pieces are accepted; any other count throws.
                var leftPolys = leftSource.GetSplitCurves(new Point3dCollection(new[] { left_p })).Cast<Curve>().ToList();

                if (leftPolys.Count != 2)
                {
                    throw new InvalidOperationException(
                        $"Left CurveSplit returned {leftPolys.Count} curves, for point {leftP.Value}");
                }

                // The first piece absorbs the remaining piece through JoinEntities, so a single
                // curve replaces left.
                left = leftPolys.First();
                var l = left;
                l.JoinEntities(leftPolys.Skip(1).ToArray());
            }

            if (rightP != null)
            {
                // The right side follows the same clamp, split, two-piece check and join as the
                // left.
                var right_p = AdjustSplitPoint(right, rightP.Value);
                var rightPolys = rightSource.GetSplitCurves(new Point3dCollection(new[] { right_p })).Cast<Curve>().ToList();

                if (rightPolys.Count != 2)
                {
                    throw new InvalidOperationException(
                        $"Right CurveSplit returned {rightPolys.Count} curves, for point {rightP.Value}");
                }
                right = rightPolys.First();
                var r = right;
                r.JoinEntities(rightPolys.Skip(1).ToArray());
            }

            return (left, right);
        }
        
        //Deprecated
        private static bool AdjustDirection(Curve left, Curve right, bool leftClosed, bool rightClosed)
        {
            var s1 = left.StartPoint.To2d().GetVectorTo(left.GetPointAtDist(0.01).To2d());
            var s2 = right.StartPoint.To2d().GetVectorTo(right.GetPointAtDist(0.01).To2d());

            var ang = s1.GetAngleTo(s2);
            if (Math.Abs(ang) > Math.PI)
            {
                //invert the way right side line is drawn
                if (rightClosed)
                {
                    right.ReverseCurve();
                }
                else
                {
                    left.ReverseCurve();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Move along LEFT line. If the RIGHT line point hops on the line equal or backwards then we need to reverse RIGHT line
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="leftClosed"></param>
        /// <param name="rightClosed"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        private static bool AdjustDirection2(Curve left, Curve right, bool leftClosed, bool rightClosed)
        {
            // The samples are spaced by parameter, not by length.
            var total = left.EndParam - left.StartParam;

            if (total < 0)
            {
                throw new NotSupportedException("Param must decrease");
            }

            // Samples left at its start and at 1%, 10%, 20% and 25% of its parameter range. For
            // example, a range of 0 to 4 gives parameters 0, 0.04, 0.4, 0.8 and 1.
            var checkPoints = new[]
            {
                //head on right
                left.StartPoint,
                left.GetPointAtParameter(left.StartParam+total/100),
                left.GetPointAtParameter(left.StartParam+total/10),
                left.GetPointAtParameter(left.StartParam+total/5),
                left.GetPointAtParameter(left.StartParam+total/4),
            };

            var result = false;
            var lastP = 0.0;
            for (int i = 0; i < checkPoints.Length; i++)
            {
                var pt = checkPoints[i];

                // The first sample is paired with the right curve's own start point instead of its
                // nearest point.
                var onRight = i == 0
                                ? right.StartPoint
                                : right.GetClosestPointTo(pt, false);

                var p = right.GetParameterAtPoint(onRight);


                if (i == 0) //the first changes are insignificant 
                {
                    lastP = p;
                    continue;
                }

                // A parameter change under 1e-05 counts as no movement and leaves lastP unchanged.
                if (Math.Abs(lastP - p) < 1e-05)
                {
                    continue;
                }
                // A falling parameter on right, for example 2.0 followed by 1.95, means right runs
                // against left, so checking stops.
                if (p < lastP)
                {
                    result = true;
                    break; //stop processsing
                }

                lastP = p;
            }

            if (result)
            {
                // A closed curve is reversed, with right tried first; if neither curve is closed,
                // right is reversed.
                if (rightClosed)
                {
                    right.ReverseCurve();
                }
                else if (leftClosed)
                {
                    left.ReverseCurve();
                }
                else
                {
                    right.ReverseCurve();
                }
            }

            return result;
        }
    }
}
