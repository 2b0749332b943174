namespace _123ASCII
{
    /// <summary>How a row is cut into columns (step 1's "Trennzeichen").</summary>
    public enum ColumnDivider { BlankSpace, CustomFormat, CustomCharacter }

    /// <summary>
    /// One way of splitting the source file: the divider and its text (the column widths "digits and
    /// spaces" for CustomFormat, the character for CustomCharacter) and the comment characters,
    /// separated by spaces. An empty cell (between two dividers, or a blank fixed-width column) keeps its
    /// place, so the columns after it stay aligned, unless removeEmptyCells; blanks never give empty cells.
    /// </summary>
    public class PatternColumnFormat
    {
        public readonly ColumnDivider Divider;
        public readonly string DividerText;
        public readonly string Comment;
        public readonly bool RemoveEmptyCells;

        public PatternColumnFormat(ColumnDivider divider, string dividerText, string comment, bool removeEmptyCells)
        {
            Divider = divider;
            DividerText = dividerText;
            Comment = comment;
            RemoveEmptyCells = removeEmptyCells;
        }
    }

    /// <summary>What the points are drawn as.</summary>
    public enum MaskType { Points, Blocks }

    /// <summary>Blocks: one block for all points, or a group (layer, block) per value of a column.</summary>
    public enum BlockGoup { Block, Group }

    /// <summary>Which way a block on a connection line's point is turned along the line.</summary>
    public enum BlockDirection { Forward, Backward }

    /// <summary>The object connection lines are drawn as (the order of the dialog's list).</summary>
    public enum LineConnectionObject { LINE, POLYLINE_2D, POLYLINE_3D }
}
