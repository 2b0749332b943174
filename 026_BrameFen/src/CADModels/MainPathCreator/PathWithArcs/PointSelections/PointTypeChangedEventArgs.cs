/*
 * Carries one vertex index with its point type before and after a change; a null NewValue means
 * the type was cleared, and the selection classes then remove that index's marker.
 */
namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections
{
    public struct PointTypeChangedEventArgs
    {
        public int Index { get; set; }
        public SupportedPoint? OldValue { get; set; }
        public SupportedPoint? NewValue { get; set; }

        public PointTypeChangedEventArgs(int index, SupportedPoint? oldType = null, SupportedPoint? newType = null)
        {
            Index = index;
            NewValue = newType;
            OldValue = oldType;
        }
    }
}
