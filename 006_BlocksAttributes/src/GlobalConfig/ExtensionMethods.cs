using System;
using Autodesk.AutoCAD.Geometry;

namespace GlobalConfig
{
    /// <summary>
    /// Small helpers the label code takes from GlobalConfig (C123LeaderLine). They live with their
    /// only caller, since they take host types and 024's GlobalConfig assembly does not reference
    /// the host.
    /// </summary>
    public static class ExtensionMethods
    {
        public static void Exchange(ref Point2d a, ref Point2d b)
        {
            Point2d t = a;
            a = b;
            b = t;
        }

        public static double DegToRad(this double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
