/*
 * Carries the chosen object group into a selection request and the selected count and sum back
 * out.
 */
namespace CadPlugin.PositionMaker.Models.CadInterface
{
    class SelectObjectsEventArgs
    {
        public CadObjectGroup Group { get; }
        public double TotalSum { get; set; }
        public int TotalObjectsSelected { get; set; }

        public SelectObjectsEventArgs(CadObjectGroup g)
        {
            Group = g;
        }
    }
}
