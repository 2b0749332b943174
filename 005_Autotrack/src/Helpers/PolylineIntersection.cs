using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Internal;

namespace Autotrack.Helpers
{
    public static class PolylineIntersection
    {
        /// <summary>
        /// Static, so one lock object is shared by every caller in the process.
        /// </summary>
        private static object sharedLock = new object();
    }
}
