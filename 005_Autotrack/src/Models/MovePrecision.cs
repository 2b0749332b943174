/*
 * Names four precision levels, ordered from very high down to low.
 */
using System.Windows.Media.Media3D;

namespace Autotrack.Models
{
    public enum MovePrecision
    {
        VeryHighPrecision,
        HighPrecision,
        StandardPrecision,
        LowPrecision
    }
}
