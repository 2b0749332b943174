/*
 * Adds one error text, for an empty selection, to ErrorMessagesBase.
 */
using System.Windows.Forms;
using System.Resources;

namespace Profiler.Language
{
    public class SelectionErrorMessages : ErrorMessagesBase
    {
        public virtual string SelectionEmpty { get; set; }
    }
}
