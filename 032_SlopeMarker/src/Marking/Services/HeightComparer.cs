/*
 * Decides whether a curve counts as the higher one. The base compares the two points' Z values,
 * and a tie counts as higher. The 2d variant ignores both points.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Services
{
    internal class HeightComparer
    {
        public virtual bool IsHigher(Curve c1, Point3d p1, Point3d p2) => p1.Z >= p2.Z;
    }

    internal class HeightComparer2d : HeightComparer
    {
        private Curve Higher { get; }


        public HeightComparer2d(Curve higher)
        {
            Higher = higher;
        }


        /// <summary>
        /// True only when the given curve is the same instance that was passed to the constructor.
        /// </summary>
        public override bool IsHigher(Curve c1, Point3d p1, Point3d p2) => Higher == c1;
    }
}
