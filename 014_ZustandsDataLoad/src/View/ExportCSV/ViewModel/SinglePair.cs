/*
 * Holds one optional pipe and one optional shaft shown together.
 */
namespace ZustandsDataLoad.View.ExportCSV.ViewModel
{
    internal class SinglePair
    {
        public SingleSewageObject? Pipe { get; set; } = null;
        public SingleSewageObject? Shaft { get; set; } = null;
    }
}
