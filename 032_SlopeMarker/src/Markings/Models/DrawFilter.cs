/*
 * Keeps a per-section list of point indexes that the drawing and post-processing code consult. An
 * empty dictionary means no filter, so every section and point is drawn. Any entry switches to
 * drawing only the listed sections and points. FilterPoints returns the same instance so calls can
 * be chained.
 */
using System.Collections.Generic;
using System.Linq;

namespace SlopeMarker.Markings.Models
{
    class DrawFilter
    {
        readonly Dictionary<int, List<int>> filterSections = new Dictionary<int, List<int>>();

        public DrawFilter()
        {
            DrawEverything();
        }

        /// <summary>
        /// Do not draw anything if all drawing is filtered.
        /// </summary>
        public DrawFilter FilterPoints(int sectionIndex, params int[] pointIndexes)
        {
            if (!filterSections.ContainsKey(sectionIndex))
                filterSections[sectionIndex] = new List<int>();

            // Indexes are appended without checking for duplicates, so repeated calls only grow
            // the list.
            filterSections[sectionIndex].AddRange(pointIndexes);

            return this;
        }

        public bool IsSectionDrawn(int sectionIndex)
        {
            if (!IsFilterActive())
            {
                return true;
            }

            if (filterSections.ContainsKey(sectionIndex))
            {
                // A section registered with no point indexes turns the filter on but answers false
                // here because its list is empty; e.g. FilterPoints(2) alone makes every section,
                // including 2, undrawn.
                return filterSections[sectionIndex].Any();
            }

            return false;
        }

        public bool IsPointDrawn(int sectionIndex, int pointIndex)
        {
            if (!IsFilterActive())
            {
                return true;
            }

            if (filterSections.ContainsKey(sectionIndex))
            {
                return filterSections[sectionIndex].Contains(pointIndex);
            }

            return false;
        }

        public bool IsFilterActive() => filterSections.Any();

        public void DrawEverything()
        {
            filterSections.Clear();
        }
    }
}
