/*
 * Defines a wrapper that pairs a Line with its source point index, plus two services that
 * redistribute lines around problem spots. LineAdjust works on Result objects. It draws on two
 * scratch Line entities and rewrites the intersection points of grouped results. LineAdjustService
 * works on real line entities and hands settled lines to a LineManager. It can also thin out a
 * group when its ends would be packed closer than StepLimit. Both follow the same pattern. A valid
 * line is kept as the lower bound. Problem lines are collected until the next valid line. Then
 * their ends are spaced evenly between the two valid lines along the second curve.
 */
using CadPlugin.Common;
using Newtonsoft.Json.Linq;
using SlopeMarker.Marking.Models;
using SlopeMarker.Marking.Models.PlSections.Core;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Services
{
    /// <summary>
    /// Carries a drawn Line with the index of the point it starts from. It also holds the messages
    /// attached to each end.
    /// </summary>
    public class LineWrapper
    {
        public int StartPointIndex { get; }
        public List<string> StartMessages { get; } = new List<string>();
        public List<string> EndMessages { get; } = new List<string>();
        public Line Line { get; set; }

        public LineWrapper(Line line, int startPointIndex)
        {
            Line = line;
            StartPointIndex = startPointIndex;
        }


        /// <summary>
        /// This lets a wrapper be passed wherever a Line is expected. Converting a null wrapper
        /// throws, because it reads l.Line.
        /// </summary>
        public static implicit operator Line(LineWrapper l) => l.Line;
    }

    /// <summary>
    /// Holds lastLine, the source-to-intersection segment of the last valid result, and uses
    /// currentLine as a scratch copy of the result being tested. Results whose segment crosses
    /// lastLine, or that found no intersection, are grouped. When the next valid result arrives,
    /// the group's intersection points are replaced by evenly spaced points on the other section.
    /// </summary>
    internal class LineAdjust : System.IDisposable
    {
        protected readonly TransactionWrapper tw;

        private Line lastLine;
        private Line currentLine;
        private IPlSection sourceSection;
        private IPlSection otherSection;
        private bool isLastValid = false;
        private List<Result> intersectingGroup = new List<Result>();
        private Point3dCollection tempPoints = new Point3dCollection();
        /// <summary>
        /// XY plane through the origin, passed to IntersectWith as the plane the two segments are
        /// tested against.
        /// </summary>
        private Plane intersectionPlane = new Plane(Point3d.Origin, Vector3d.ZAxis);


        public LineAdjust(TransactionWrapper tw, IPlSection source, IPlSection other)
        {
            this.tw = tw;
            lastLine = tw.CreateEntity<Line>();
            currentLine = tw.CreateEntity<Line>();
            sourceSection = source;
            otherSection = other;
        }

        public void AddPoint(Result result)
        {
            // Results without an intersection leave currentLine untouched and go straight to the
            // group path.
            if (!result.IsPointFound)
            {
                AddNoEndPoint(result);
                return;
            }

            currentLine.StartPoint = result.SourcePoint.Point;
            currentLine.EndPoint = result.IntersectionPoint.Point;

            tempPoints.Clear();
            lastLine.IntersectWith(currentLine, Intersect.OnBothOperands, intersectionPlane, tempPoints, System.IntPtr.Zero, System.IntPtr.Zero);

            // Any crossing with the last valid segment marks this result as one to adjust rather
            // than a new anchor.
            if (tempPoints.Count > 0)
            {
                AddIntersectionLine(result);
            }
            else
            {
                AddValidLine(result);
            }
        }

        protected virtual void AddValidLine(Result result)
        {
            if (intersectingGroup.Any())
            {
                // At this point currentLine already holds the new valid segment, and lastLine
                // still holds the previous one. AdjustLines needs both, so lastLine may only be
                // overwritten after the adjustment.
                AdjustLines(result);
            }

            lastLine.StartPoint = result.SourcePoint.Point;
            lastLine.EndPoint = result.IntersectionPoint.Point;
            isLastValid = true;
        }

        protected virtual void AddIntersectionLine(Result result)
        {
            // Crossing results seen before the first valid result are not grouped and keep their
            // own intersection points.
            if (!isLastValid)
            {
                return;
            }

            intersectingGroup.Add(result);
        }

        /// <summary>
        /// Like AddIntersectionLine, but it also tags the source point, because the result has no
        /// intersection to fall back on.
        /// </summary>
        protected virtual void AddNoEndPoint(Result result)
        {
            if (!isLastValid)
            {
                return;
            }

            result.SourcePoint.Messages.Add("No IP found!");
            intersectingGroup.Add(result);
        }

        /// <summary>
        /// Spaces the group's new points along the other section. It starts one step after the
        /// previous valid end, with step = (end1 - end) / (count + 2). For example, slope distances
        /// 0 and 12 with three grouped results give step 2.4. The points then fall at 2.4, 4.8 and
        /// 7.2.
        /// </summary>
        private void AdjustLines(Result result)
        {
            if (!isLastValid)
            {
                return;
            }

            if (!intersectingGroup.Any())
            {
                return;
            }

            var start = sourceSection.GetSlopeDistanceAtPoint(lastLine.StartPoint);
            var start1 = sourceSection.GetSlopeDistanceAtPoint(currentLine.StartPoint);

            var end = otherSection.GetSlopeDistanceAtPoint(lastLine.EndPoint);
            var end1 = otherSection.GetSlopeDistanceAtPoint(currentLine.EndPoint);
            var length = end1 - end;
            var step = length / (intersectingGroup.Count + 2);

            var current = end + step;
            for (int i = 0; i < intersectingGroup.Count; i++)
            {
                var groupResult = intersectingGroup[i];
                var point = otherSection.GetSlopePointAtDistance(current);
                var calculationPoint = new CalculationPoint(point, current);
                // The " (new)" suffix marks results that had no intersection and are only now
                // given one.
                calculationPoint.Messages.Add("Adjusted point " + (groupResult.IsPointFound ? "" : " (new)"));
                // The replaced point is kept in OriginalIntersectionPoint. The result is then
                // marked found, so later drawing treats it like any other.
                groupResult.OverrideIntersectionPoint(calculationPoint);
                groupResult.IsPointFound = true;
                current += step;
            }
        }

        public void Dispose()
        {
            // Erases the two scratch lines created in the constructor. The instance cannot be used
            // after this.
            lastLine.Erase();
            currentLine.Erase();
            lastLine = null;
            currentLine = null;
        }
    }

    /// <summary>
    /// Works on actual line entities. Each valid line passed to SetValidLine closes the current
    /// group: the group's ends are respread, the group is handed to the LineManager, and the new
    /// valid line becomes the next lower bound. If the group is so dense that the spacing would
    /// fall below StepLimit, some lines are first erased and the survivors' start points are
    /// respread.
    /// </summary>
    internal class LineAdjustService : System.IDisposable
    {
        /// <summary>
        /// Layers for existing lines queued for adjustment and for lines created for points without
        /// an intersection. Both are created in the constructor if they are missing.
        /// </summary>
        public static string LayerAdjusted = "123_Lines_adjusted";
        public static string LayerCreatedAdjusted = "123_Lines_adjusted_created";

        private LineWrapper _validLine;
        private LineManager _lineManager;


        public List<LineWrapper> CurrentGroup { get; } = new List<LineWrapper>();
        /// <summary>
        /// The smallest acceptable spacing of group ends along the second curve before AdjustLines
        /// tries to thin the group.
        /// </summary>
        public double StepLimit { get; set; }
        private Curve _pl1 { get; }
        private Curve _pl2 { get; }
        private TransactionWrapper _tw { get; }


        public LineAdjustService(LineManager lineManager, TransactionWrapper tw, Curve pl1, Curve pl2)
        {
            _pl1 = pl1;
            _pl2 = pl2;
            _tw = tw;
            _lineManager = lineManager;

            tw.Db.AddLayerIfDoesntExist(LayerAdjusted);
            tw.Db.AddLayerIfDoesntExist(LayerCreatedAdjusted);
        }

        public void SetValidLine(LineWrapper l)
        {
            // The group is adjusted against the old valid line before the new one replaces it.
            // Clearing CurrentGroup afterwards loses nothing, because AdjustLines has already
            // passed those lines to the LineManager.
            AdjustLines(l);
            _validLine = l;
            _lineManager.Add(l);
            CurrentGroup.Clear();
        }

        public void AddLineForAdjusting(LineWrapper l)
        {
            // Before the first valid line, lines are neither moved to LayerAdjusted nor tracked.
            if (_validLine == null)
            {
                return;
            }

            l.Line.Layer = LayerAdjusted;
            CurrentGroup.Add(l);
        }

        public void AddNoEndPoint(Point3d p, int pointIndex)
        {
            if (_validLine == null)
            {
                return;
            }

            // The new line gets only a start point here; its end point is set when the group is
            // adjusted.
            var newLine = _tw.CreateEntity<Line>(LayerCreatedAdjusted);
            newLine.StartPoint = p;

            var wrapper = new LineWrapper(newLine, pointIndex);
            wrapper.StartMessages.Add("No IP found");

            CurrentGroup.Add(wrapper);
        }

        private void AdjustLines(LineWrapper newValidLine)
        {
            if (_validLine == null)
            {
                return;
            }

            if (!CurrentGroup.Any())
            {
                return;
            }

            // The start distances along the first curve are used only if the group has to be
            // reduced.
            var start = _pl1.GetDistAtPoint(_validLine.Line.StartPoint);
            var start1 = _pl1.GetDistAtPoint(newValidLine.Line.StartPoint);

            var end = _pl2.GetDistAtPoint(_validLine.Line.EndPoint);
            var end1 = _pl2.GetDistAtPoint(newValidLine.Line.EndPoint);
            var length = end1 - end;
            // For example, with end 0, end1 20 and three lines, step is 4. The ends land at 4, 8
            // and 12 along the second curve.
            var step = length / (CurrentGroup.Count + 2);

            if (step < StepLimit)
            {
                ReduceLines(start, start1, end, end1, step);
                // Recomputed because ReduceLines may have removed lines from CurrentGroup.
                step = length / (CurrentGroup.Count + 2);
            }

            var current = end + step;
            for (int i = 0; i < CurrentGroup.Count; i++)
            {
                var line = CurrentGroup[i];
                line.Line.EndPoint = _pl2.GetPointAtDist(current);
                current += step;
            }

            _lineManager.Add(CurrentGroup.ToArray());
        }

        /// <summary>
        /// Called with the two start distances on the first curve followed by the two end distances
        /// on the second. Groups of fewer than six lines are left alone. The kept count is
        /// floor(length2 / StepLimit) - 2, but never less than half the group, rounded down. For
        /// example, 10 lines, length2 30 and StepLimit 5 give 6 - 2 = 4, which is raised to 5. The
        /// first five lines keep going, and the last five are erased.
        /// </summary>
        private void ReduceLines(double startDistance1, double endDistance1, double startDistance2, double endDistance2, double step)
        {
            if (step > StepLimit)
            {
                return;
            }

            if (CurrentGroup.Count < 6)
            {
                return;
            }

            var length1 = endDistance1 - startDistance1;
            var length2 = endDistance2 - startDistance2;
            var minimumCount = System.Math.Floor(CurrentGroup.Count * 0.5);
            var newCount = (int)System.Math.Floor(length2 / StepLimit) - 2;
            if (newCount < minimumCount)
            {
                newCount = (int)minimumCount;
            }

            // Only the survivors' start points are respread along the first curve, using count + 2
            // divisions like the ends. Their end points are set afterwards by AdjustLines.
            var newStep = length1 / (newCount + 2);
            var current = startDistance1;
            for (int i = 0; i < newCount; i++)
            {
                current += newStep;
                CurrentGroup[i].Line.StartPoint = _pl1.GetPointAtDist(current);
            }

            while (newCount < CurrentGroup.Count)
            {
                // Removing at the same index each time takes lines from the end of the list until
                // exactly newCount remain. Each one is erased before it is dropped.
                CurrentGroup[newCount].Line.Erase();
                CurrentGroup.RemoveAt(newCount);
            }
        }

        public void Dispose()
        {
            // Erases only lines still waiting in a group, those that no later valid line settled.
            // Lines already handed to the LineManager are not touched.
            foreach (var line in CurrentGroup)
            {
                line.Line.Erase();
            }
        }
    }
}
