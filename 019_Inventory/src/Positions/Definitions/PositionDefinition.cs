/*
 * Describes how hierarchical position ids are laid out, with one SegmentDefinition per level that
 * supplies the start value and next value for that level. A definition is either built with fixed
 * widths by SetNumberOfSegments or inferred by CreateFrom from the first branch of the segment
 * tree held by a PositionsManager. SegmentNode.CreateNewChild indexes Segments by level to
 * generate ids for new children, and GetIdWithStartValuesFromSegment joins the start values of the
 * remaining levels into a dotted id.
 */
using System;
using System.Linq;

namespace Inventory.Positions.Definitions
{
    public class PositionDefinition
    {
        public int NumberOfSegments { get; private set; }
        public bool UseLastCharSegment { get; private set; }
        public SegmentDefinition[] Segments { get; private set; }

        /// <summary>
        /// Every level gets a two-digit number segment except the last numeric one, which is four
        /// digits wide; with useLastChar the final level is a single character instead. Example:
        /// count 3 with useLastChar gives widths 2, 4 and a char segment; without it, 2, 2 and 4.
        /// Replaces any previous Segments array.
        /// </summary>
        public void SetNumberOfSegments(int count, bool useLastChar)
        {
            NumberOfSegments = count;
            UseLastCharSegment = useLastChar;
            Segments = new SegmentDefinition[NumberOfSegments];

            for (int i = 0; i < NumberOfSegments; i++)
            {
                var numberOfCharsPerSegment = 2;
                if ((useLastChar && (i + 2) == NumberOfSegments) || (!useLastChar && (i + 1) == NumberOfSegments))
                {
                    numberOfCharsPerSegment = 4;
                }
                if (useLastChar && (i + 1) == NumberOfSegments)
                {
                    Segments[i] = new SegmentDefinitionChar();
                }
                else
                {
                    Segments[i] = new SegmentDefinitionNumber(numberOfCharsPerSegment);
                }
            }
        }
        /// <summary>
        /// Joins the start values from currentSegment to the last level with the divider; with the
        /// defaults of SetNumberOfSegments(3, true) this returns 01.0001.a. Returns null when
        /// currentSegment is at or past NumberOfSegments.
        /// </summary>
        public string GetIdWithStartValuesFromSegment(int currentSegment = 0)
        {
            string resultId = null;
            for (int idx = currentSegment; idx < NumberOfSegments; idx++)
            {
                if (idx > currentSegment)
                {
                    resultId += SegmentDefinition.SegmentDivider;
                }
                resultId += Segments[idx].StartValue;
            }
            return resultId;
        }

        /// <summary>
        /// Infers a definition by walking the first child at each level, starting from the first
        /// top-level segment. Each width comes from that segment's id length and each increment
        /// from the difference between the first two siblings, e.g. top-level ids 01 and 03 give an
        /// increment of 2; a level with only one child keeps the default of 1. Returns null when
        /// there are no top-level segments.
        /// </summary>
        public static PositionDefinition CreateFrom(PositionsManager mgr)
        {
            if (!mgr.FirstSegmentsCollection.Any())
                return null;
            // GetDepth also follows first children only, so the depth comes from the same branch
            // the loop walks.
            var depth = mgr.FirstSegmentsCollection.First().GetDepth();
            var def = new PositionDefinition();
            def.Segments = new SegmentDefinition[depth];
            def.NumberOfSegments = depth;
            Segment segment = mgr.FirstSegmentsCollection.First();
            int firstIncrement = 1;
            if (mgr.FirstSegmentsCollection.Count() > 1)
            {
                // Top-level ids must parse as integers here, or int.Parse throws a
                // FormatException.
                int begin = int.Parse(mgr.FirstSegmentsCollection.First().Id);
                int second = int.Parse(mgr.FirstSegmentsCollection.ElementAt(1).Id);
                firstIncrement = second - begin;
            }
            for (int i = 0; i < depth; i++)
            {
                var segId = segment.Id;
                bool lastSegmentIsChar = false;
                // Only the deepest level may become a char segment, and only when its id is not an
                // integer.
                if (i + 1 == depth)
                {
                    int dummy;
                    if (!int.TryParse(segId, out dummy))
                        lastSegmentIsChar = true;
                }
                if (lastSegmentIsChar)
                {
                    var charSegment = new SegmentDefinitionChar();
                    def.Segments[i] = charSegment;
                    charSegment.StartValue = segId;
                    var nextSister = segment.Parent.Children.ElementAtOrDefault(1);
                    // The char level counts up only if a second sibling exists with a different
                    // id; otherwise GetNextValue keeps returning the same character.
                    charSegment.Incremented = nextSister != null && nextSister.Id != segId;
                }
                else
                {
                    var numSegment = new SegmentDefinitionNumber(segId.Length);
                    def.Segments[i] = numSegment;
                    numSegment.StartValue = segId;
                    if (i == 0)
                        numSegment.Increment = firstIncrement;
                    else
                    {
                        var nextSister = segment.Parent.Children.ElementAtOrDefault(1);
                        if (nextSister != null)
                        {
                            int start = Int32.Parse(segment.Id);
                            int next = Int32.Parse(nextSister.Id);
                            numSegment.Increment = (next - start);
                        }
                    }
                }
                // Descends to the first child for the next level; reaching a data segment before
                // the last level throws.
                if (segment is SegmentNode segmentNode)
                    segment = segmentNode.Children.First();
                else if (i + 1 != depth)
                {
                    throw new InvalidOperationException("Last segment is SegmentData");
                }
            }
            return def;
        }
    }
}
