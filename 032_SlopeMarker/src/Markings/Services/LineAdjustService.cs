using SlopeMarker.Markings.Extensions;
using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Models.Calculations;
using SlopeMarker.Markings.Models.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Services
{
    /// <summary>
    /// This Service resolves the problem with the adjacent points jumping sides.
    /// It works as follows:
    /// 1. it collects all points sequentially creating the connecting lines
    /// 2. each time a new line is provided it checks if it intersects with the current minus 1
    /// 3. if it is the case it means a jump has happened so we collect the following IPs until a new valid has been found
    /// 4. knowing the number of IPs in question and the new valid IP we redo the IP calculation equalizing the distance between IPs
    /// 
    /// </summary>
    class LineAdjustService
    {
        protected readonly TransactionWrapper tw;
        /// <summary>
        /// These are working lines created in the transaction only for intersection tests. Dispose
        /// erases them.
        /// </summary>
        Line? lastLine;
        Line? currentLine;
        readonly IPlSection sourceSection, otherSection;
        readonly SectionEntities sectionEntities;

        /// <summary>
        /// This is the last non-crossing result, and it anchors where redistribution starts.
        /// Results that come before any valid one are ignored.
        /// </summary>
        LinePointResult? lastValid = null;//this has to be recorded to calculate the adjust
        //This holds the values of each MO until a new valid is found (or never and the end of the cycle)
        List<LinePointResult> intersectingGroup = new List<LinePointResult>();
        Point3dCollection tempPoints = new Point3dCollection();//a temp variable to avoid re-creation
        Plane intersectionPlane = new Plane(Point3d.Origin, Vector3d.ZAxis);

        public LineAdjustService(TransactionWrapper tw, PathSection section, PathSectionSide fromSide,
            SectionEntities sectionEntities)
        {
            this.tw = tw;
            this.lastLine = tw.CreateEntity<Line>();
            this.currentLine = tw.CreateEntity<Line>();
            this.sectionEntities = sectionEntities;

            (sourceSection, otherSection) = section.GetPlSectionPair(fromSide);
            
        }

        public void ProcessPoints(IReadOnlyList<LinePointResult> results)
        {
            foreach (var item in results)
            {
                AddPoint(item);
            }
        }

        public void AddPoint(LinePointResult result)
        {
            // A new connector that crosses the previous valid connector means its intersection
            // point jumped sides, so the result is held until the next valid one arrives.
            if (result.IsPointFound)
            {
                currentLine.StartPoint = result.SourcePoint.Point;
                currentLine.EndPoint = result.IntersectionPoint.Point;
                
                //populates tempPoints
                tempPoints.Clear();
                // Intersection is tested in the XY plane, and only where the points lie on both
                // segments.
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

        protected virtual void AddValidLine(LinePointResult result)
        {
            // A valid line closes any pending group, and the group must be redistributed before
            // lastValid is replaced.
            if (intersectingGroup.Any())
                AdjustLines(result);

            lastLine.StartPoint = result.SourcePoint.Point;
            lastLine.EndPoint = result.IntersectionPoint.Point;
            lastValid = result;
        }

        protected virtual void AddIntersectionLine( LinePointResult result)
        {
            if (lastValid == null)
                return;
            intersectingGroup.Add(result);
        }

        /// <summary>
        /// Last Source won't change so we can put it in the group to reuse it
        /// </summary>
        /// <param name="result"></param>
        protected virtual void AddNoEndPoint( LinePointResult result)
        {
            if (lastValid == null)
                return;
            result.SourcePoint.Messages.Add("No IP found!");
            intersectingGroup.Add(result);

        }

        /// <summary>
        /// Resposible for recalculation and override of IP
        /// </summary>
        /// <param name="result"></param>
        private void AdjustLines(LinePointResult result)
        {
            if (lastValid == null)
                return;
            if (!intersectingGroup.Any())
                return;

            //1. Calculate the distances on both Source and Intersection IPs
            var sourceFrom = sourceSection.GetSlopeDistanceAtPoint(lastValid.SourcePoint.Point);
            var sourceTo = sourceSection.GetSlopeDistanceAtPoint(result.SourcePoint.Point);

            var ipFrom = otherSection.GetSlopeDistanceAtPoint(lastValid.IntersectionPoint.Point);
            var ipTo = otherSection.GetSlopeDistanceAtPoint(result.IntersectionPoint.Point);

            var ipTotalDistance = ipTo - ipFrom;

            // The range is divided by the group count plus 2, so the spacing is finer than an even
            // split and the last adjusted point stops short of ipTo. For example, with 3 pending
            // results over a distance of 10, the increment is 2 and the points fall at +2, +4 and
            // +6.
            var increment = ipTotalDistance / (intersectingGroup.Count + 2);

            var ipNext = ipFrom + increment;

            //2. iterate over the group equalizing the distanc between IPs
            for (int i = 0; i < intersectingGroup.Count; i++)
            {
                var prevResult = intersectingGroup[i];
                var point = otherSection.GetSlopePointAtDistance(ipNext);
                var newCalc = new CalculationPoint(point, ipNext);
                newCalc.Messages.Add("Adjusted point " + (prevResult.IsPointFound ? "" : " (new)"));
                // Results that had no intersection are also given one here and marked as found, so
                // they get drawn. A group still pending when input ends is never adjusted.
                prevResult.OverrideIntersectionPoint(newCalc);
                prevResult.IsPointFound = true;
                ipNext += increment;
            }

            intersectingGroup.Clear();
        }

        public void Dispose()
        {
            lastLine!.Erase();
            currentLine!.Erase();
            lastLine = null;
            currentLine = null;
        }
    }
}
