/*
 * Pairs the object ids of two polylines that a displayed group keeps together.
 */
using Autodesk.AutoCAD.DatabaseServices;
namespace SlopeMarker.Models
{
    internal class PolylinePair
    {
        public ObjectId Id1 { get; }
        public ObjectId Id2 { get; }

        public PolylinePair(ObjectId id1, ObjectId id2)
        {
            Id1 = id1;
            Id2 = id2;
        }
    }
}
