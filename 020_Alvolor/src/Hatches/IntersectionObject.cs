using Autodesk.AutoCAD.Geometry;

namespace Alvolor.Hatches
{
    /// <summary>
    /// One crossing of a sweep line with a boundary piece: the point and the piece it lies on.
    /// The point is a field, so the strip calculation can move it by ref.
    /// </summary>
    public class IntersectionObject
    {
        public Point2d intersectionPoint;
        public readonly WraperEntity intersectionEntity;

        public IntersectionObject(Point2d point, WraperEntity entity)
        {
            intersectionPoint = point;
            intersectionEntity = entity;
        }

        /// <summary>
        /// A new object with the same point and piece; moving its point leaves this one as it is.
        /// </summary>
        public IntersectionObject Copy()
        {
            return new IntersectionObject(intersectionPoint, intersectionEntity);
        }
    }
}
