/*
 * Marks as higher whichever polyline has the larger Z at the point halfway along its own length. A
 * tie goes to Left.
 */
using SlopeMarker.Markings.Extensions;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Markings.Models.Core
{
    class HeightManager3d : IHeightSectionManager
    {
        public void SetHigherSection(List<PathSectionWrapper> sections)
        {
            foreach (PathSectionWrapper item in sections)
            {
                var lMid = item.Section.Left.TotalDistance / 2;
                var rMid = item.Section.Right.TotalDistance / 2;

                var pLeft = item.Section.Left.GetSlopePointAtDistance(lMid);
                var pRight = item.Section.Right.GetSlopePointAtDistance(rMid);

                // For example, left midpoint Z 12.0 and right midpoint Z 11.5 give Left, and equal
                // Z also gives Left.
                if (pLeft.Z >= pRight.Z)
                {
                    item.HigherPolyline = PathSectionSide.Left;
                }
                else
                {
                    item.HigherPolyline = PathSectionSide.Right;
                }
            }
        }
    }
}
