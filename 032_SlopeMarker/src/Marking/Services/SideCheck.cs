/*
 * Tells whether a vector lies on the same side of polyline1's direction as a reference vector,
 * judged in plan view. It compares the signs of the Z components of the two flattened cross
 * products.
 */
using CadPlugin.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Services
{
    internal class SideCheck
    {
        private readonly Vector3d relativeZAxis;

        public SideCheck(Vector3d polyline1Direction, Vector3d polyline1to2ReferencePoint)
            => relativeZAxis = polyline1Direction.GetWithZ(0).CrossProduct(polyline1to2ReferencePoint.GetWithZ(0));

        public bool IsOnValidSide(Vector3d polyline1Direction, Vector3d testVector)
        {
            var z2 = polyline1Direction.GetWithZ(0).CrossProduct(testVector.GetWithZ(0));

            // A zero Z on either product always gives false. For example, with direction (1,0) and
            // reference (0,1), the Z is 1. A test vector of (2,-1) then gives -1, which is
            // rejected.
            if ((relativeZAxis.Z > 0 && z2.Z > 0) || (relativeZAxis.Z < 0 && z2.Z < 0))
            {
                return true;
            }

            return false;
        }
    }
}
