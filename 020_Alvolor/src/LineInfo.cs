/*
 * Holds a segment's ends in 3D and 2D form, kept in step by the setters, and derives direction
 * vectors and parallel offset copies from them. Offsets are computed from the 2D ends, so their
 * results lie at Z = 0 whatever the original Z.
 */
using Autodesk.AutoCAD.Geometry;

namespace Alvolor
{
    [System.Serializable]
    public class LineInfo
    {
        private Autodesk.AutoCAD.Geometry.Point3d _startPoint;
        private Autodesk.AutoCAD.Geometry.Point3d _endPoint;
        private Autodesk.AutoCAD.Geometry.Point2d _startPoint2D;
        private Autodesk.AutoCAD.Geometry.Point2d _endPoint2D;
        public Autodesk.AutoCAD.Geometry.Point3d StartPoint { get => _startPoint; set { _startPoint = value; _startPoint2D = Helper.ToPoint2d_Em(value); } }
        public Autodesk.AutoCAD.Geometry.Point3d EndPoint { get => _endPoint; set { _endPoint = value; _endPoint2D = Helper.ToPoint2d_Em(value); } }
        public Autodesk.AutoCAD.Geometry.Point2d EndPoint2D { get => _endPoint2D; set { _endPoint2D = value; _endPoint = Helper.ToPoint3d_Em(value); } }
        public Autodesk.AutoCAD.Geometry.Point2d StartPoint2D { get => _startPoint2D; set { _startPoint2D = value; _startPoint = Helper.ToPoint3d_Em(value); } }

        /// <summary>
        /// Keeps the given Z values, whereas the 2D setters reset Z to zero.
        /// </summary>
        public LineInfo(Autodesk.AutoCAD.Geometry.Point3d sp, Autodesk.AutoCAD.Geometry.Point3d ep)
        {
            _startPoint = sp;
            _endPoint = ep;
            _startPoint2D = Helper.Point3d_To_2d(sp);
            _endPoint2D = Helper.Point3d_To_2d(ep);
        }

        /// <summary>
        /// Swaps the backing fields directly so both forms stay matched.
        /// </summary>
        public void SwapPoints()
        {
            var tempPoint = _startPoint;
            _startPoint = _endPoint;
            _endPoint = tempPoint;

            var tempPoint2D = _startPoint2D;
            _startPoint2D = _endPoint2D;
            _endPoint2D = tempPoint2D;
        }

        /// <summary>
        /// The vector runs from end to start: start (0,0), end (10,0) gives (−10,0); GetVector3d
        /// follows the same direction.
        /// </summary>
        public Vector2d GetVector2d()
        {
            return new Vector2d(_startPoint2D.X - _endPoint2D.X, _startPoint2D.Y - _endPoint2D.Y);
        }

        public Vector3d GetVector3d()
        {
            return new Vector3d(_startPoint.X - _endPoint.X, _startPoint.Y - _endPoint.Y, _startPoint.Z - _endPoint.Z);
        }

        /// <summary>
        /// The unit direction is turned perpendicular, scaled by offsetValue and added to both
        /// ends; a negative value moves the line to the opposite side.
        /// </summary>
        public Line2d GetOffsetLine2d(double offsetValue)
        {
            Vector2d strightVector = GetVector2d();
            strightVector = strightVector.GetNormal();

            Vector2d perpendicularVector = strightVector.GetPerpendicularVector();
            perpendicularVector *= offsetValue;

            return new Line2d(StartPoint2D.Add(perpendicularVector), EndPoint2D.Add(perpendicularVector));
        }

        /// <summary>
        /// Same offset as GetOffsetLine2d, returned as a new LineInfo whose points have Z = 0.
        /// </summary>
        public LineInfo GetOffsetLineInfo(double offsetValue)
        {
            Vector2d strightVector = GetVector2d();
            strightVector = strightVector.GetNormal();

            Vector2d perpendicularVector = strightVector.GetPerpendicularVector();
            perpendicularVector *= offsetValue;

            return new LineInfo(Helper.ToPoint3d_Em(StartPoint2D.Add(perpendicularVector)), Helper.ToPoint3d_Em(EndPoint2D.Add(perpendicularVector)));
        }

        public Line2d GetLine2d()
        {
            return new Line2d(StartPoint2D, EndPoint2D);
        }
    }
}
