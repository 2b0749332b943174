/*
 * Assigns the higher side to each section by alternating around one fixed polyline id. Every
 * section must have that id on its left or right polyline, or NotSupportedException is thrown.
 * Even positions get the side holding the id and odd positions get the opposite side.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Markings.Models.Core
{
    class HeightManager2dAlternating : IHeightSectionManager
    {
        private ObjectId higher;

        public HeightManager2dAlternating(ObjectId higher)
        {
            this.higher = higher;
        }

        public void SetHigherSection(List<PathSectionWrapper> sections)
        {
            var sides = new[] { PathSectionSide.Left, PathSectionSide.Right };
            for (int i = 0; i < sections.Count; i++)
            {
                var section = sections[i];
                if (section.Section.Left.SourceId != this.higher && section.Section.Right.SourceId != this.higher)
                {
                    throw new System.NotSupportedException("Section contains polyline 2d which is not designated as higher.");
                }

                // Left wins if both sides carry the id.
                int startIndexSide =
                    section.Section.Left.SourceId == this.higher ? 0 : 1;

                int modifiedIndexSide = startIndexSide;
                // For example, with the id on the Right: index 0 gets Right and index 1 gets (1 +
                // 1) % 2 = 0, which is Left.
                if (i % 2 == 1)
                {
                    modifiedIndexSide = (modifiedIndexSide + 1) % 2;
                }

                section.HigherPolyline = sides[modifiedIndexSide];
            }
        }
    }
}
