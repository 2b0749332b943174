/*
 * Adds two polyline error texts, for no objects and for only one object, to ErrorMessagesBase.
 */
using System.Windows.Forms;
using System.Resources;

namespace Profiler.Language
{
    public class PolylineErrorMessages : ErrorMessagesBase
    {

        public virtual string NoObjects { get; set; }
        public virtual string OnlyOneObject { get; set; }

    }
}
