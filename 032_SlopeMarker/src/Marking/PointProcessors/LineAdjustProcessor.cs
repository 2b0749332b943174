/*
 * Repairs a sequence of point results whose connecting lines would cross each other or that found
 * no intersection point. Each found result becomes a line from its source point to its
 * intersection point, which is tested in plan against the last accepted line. Crossing and
 * not-found results are queued in intersectingGroup. When the next non-crossing line arrives, the
 * queued results get points spread along the other section between the last accepted line's end
 * and the new one's end. Results must therefore arrive in order along the source section. Dispose
 * erases both helper lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SlopeMarker.Marking.Models.PlSections.Core;
using SlopeMarker.Marking.Models;
using SlopeMarker.Marking.Services;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SharedUtilities;

namespace SlopeMarker.Marking.PointProcessors
{
    internal class LineAdjustProcessor : ILineAdjustProcessor, IDisposable
    {
        protected readonly TransactionWrapper tw;

        private Line lastLine;
        private Line currentLine;
        private IPlSection sourceSection;
        private IPlSection otherSection;
        private SectionEntities sectionEntities;

        /// <summary>
        /// This holds the latest accepted result. It stays null until the first found, non-crossing
        /// result, and results queued before that are ignored.
        /// </summary>
        private Result? lastValid = null;
        private List<Result> intersectingGroup = new List<Result>();

        /// <summary>
        /// This buffer is reused and is cleared before every crossing test.
        /// </summary>
        Point3dCollection tempPoints = new Point3dCollection();
        Plane intersectionPlane = new Plane(Point3d.Origin, Vector3d.ZAxis);

        public LineAdjustProcessor(TransactionWrapper tw, IPlSection source, IPlSection other, SectionEntities sectionEntities)
        {
            this.tw = tw;
            this.lastLine = tw.CreateEntity<Line>();
            this.currentLine = tw.CreateEntity<Line>();
            this.sourceSection = source;
            this.otherSection = other;
            this.sectionEntities = sectionEntities;
        }

        public void AddPoint(Result result)
        {
            if (result.IsPointFound)
            {
                currentLine.StartPoint = result.SourcePoint.Point;
                currentLine.EndPoint = result.IntersectionPoint!.Point;
                tempPoints.Clear();
                // The test runs in the XY plane, so lines that cross in plan count as crossing
                // even when they are at different heights.
                lastLine.IntersectWith(currentLine, Intersect.OnBothOperands, intersectionPlane, tempPoints, IntPtr.Zero, IntPtr.Zero);
                if (tempPoints.Count > 0)
                {
                    AddIntersectionLine(result);
                }
                else
                {
                    AddValidLine(result);
                }
            }
            else
            {
                AddNoEndPoint(result);
            }
        }

        protected virtual void AddValidLine(Result result)
        {
            if (intersectingGroup.Any())
            {
                // The queue must be resolved before lastLine and lastValid move on, because
                // AdjustLines spreads points from the old accepted line up to this new one.
                AdjustLines(result);
            }

            lastLine.StartPoint = result.SourcePoint.Point;
            lastLine.EndPoint = result.IntersectionPoint!.Point;
            lastValid = result;
        }

        protected virtual void AddIntersectionLine(Result result)
        {
            if (lastValid == null)
                return; //Cant interesect without valid

            intersectingGroup.Add(result);
        }

        protected virtual void AddNoEndPoint(Result result)
        {
            if (lastValid == null)
                return; //Cant interesect without valid

            // This message is added only when the result is actually queued, that is, once a valid
            // line exists.
            result.SourcePoint.Messages.Add("No IP found!");

            intersectingGroup.Add(result);
        }

        private void AdjustLines(Result result)
        {
            if (lastValid == null)
                return; //Cant interesect without valid

            if (!intersectingGroup.Any())
                return;

            var sourceZero = this.sourceSection.GetSlopeDistanceAtPoint(lastValid.SourcePoint.Point);
            var sourceActual = this.sourceSection.GetSlopeDistanceAtPoint(result.SourcePoint.Point);

            var otherZero = this.otherSection.GetSlopeDistanceAtPoint(lastValid.IntersectionPoint!.Point);
            var otherActual = this.otherSection.GetSlopeDistanceAtPoint(result.IntersectionPoint!.Point);

            var otherDistance = otherActual - otherZero;
            // The span is divided by the queue size plus two. For example, otherZero 10,
            // otherActual 20 and three queued results give a step of 2, so the points land at 12,
            // 14 and 16.
            var step = otherDistance / (intersectingGroup.Count + 2);
            var startDistance = otherZero + step;

            for (int i = 0; i < intersectingGroup.Count; i++)
            {
                var res = intersectingGroup[i];
                var newPointLocation = this.otherSection.GetSlopePointAtDistance(startDistance);
                var newPoint = new CalculationPoint(newPointLocation, startDistance);
                // IsPointFound is read here before it is set to true below, so "(new)" marks
                // results that had no intersection point of their own.
                newPoint.Messages.Add("Adjusted point " + (res.IsPointFound ? "" : " (new)"));
                res.OverrideIntersectionPoint(newPoint);
                res.IsPointFound = true; //Found by adjusting.
                startDistance += step;
            }
            // The queue is emptied so that the next crossing group starts from the new accepted
            // line.
            intersectingGroup.Clear();
        }

        public void Dispose()
        {
            this.lastLine.Erase();
            this.currentLine.Erase();
            this.lastLine = null!;
            this.currentLine = null!;
        }
    }
}
