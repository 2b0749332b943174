/*
 * Two small data holders for point selection: RuleCheckItem pairs a vertex index with a message,
 * as listed by the pick loops when CheckCurrentState reports problems, and DefaultPoint pairs a
 * vertex index with a point type.
 */
namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections
{
    public class RuleCheckItem
    {
        public int Index { get; set; }
        public string Message { get; set; }

        public RuleCheckItem()
        {
        }

        public RuleCheckItem(int index, string message = "")
        {
            Index = index;
            Message = message;
        }

        public override string ToString() => $"{Index} - {Message}";
    }

    public struct DefaultPoint
    {
        public int Index { get; set; }
        public SupportedPoint Point { get; set; }

        public DefaultPoint(int index, SupportedPoint pt)
        {
            Index = index;
            Point = pt;
        }
    }
}
