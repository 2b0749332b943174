using Profiler.Select;

namespace Profiler.Actions
{
    public partial class ActionSelect
    {
        /// <summary>
        /// Selects the stations of a selection built from conditions (Data holds it). Not recorded.
        /// </summary>
        private void conditions()
        {
            Selection.SetStationsRange(((OtherActionData<SingleSelection>)Data).value);
        }

        /// <summary>
        /// Selects the stations of a selection built from intersection points (Data holds it). Not
        /// recorded.
        /// </summary>
        private void intersectionPointselection()
        {
            Selection.SetStationsRange(((OtherActionData<SingleSelection>)Data).value);
        }
    }
}
