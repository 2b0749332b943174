/*
 * One changed property of an element: old and new value, and an error flag with message.
 */
namespace CadPlugin.RenlaTro.Calculations
{
    public class ReportItem
    {
        public object NewValue { get; set; }
        public object OldValue { get; set; }
        public string PropertyName { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsError { get; set; }
    }
}
