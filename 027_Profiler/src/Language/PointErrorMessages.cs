/*
 * Adds three point error texts, all set per instance, on top of ErrorMessagesBase.
 */
using System.Windows.Forms;
using System.Resources;

namespace Profiler.Language
{
    public class PointErrorMessages : ErrorMessagesBase
    {

        public virtual string LenghtValue { get; set; }

        public virtual string SlopeSamePoints { get; set; }
        public virtual string LenghtAndDeltaLessThanZero { get; set; }

    }
}
