namespace MyUtilities.Geometry
{
    /// <summary>
    /// Specially direction-aware rectangle.
    /// Everything assumes X is right, Y is up.
    /// </summary>
    public static class RectangleExtensions
    {
        /// <summary>
        /// Get top left point of the rectangle using absolute values
        /// </summary>
        /// <returns>an absolute point</returns>
        public static Point2d GetTopLeft(this Rectangle<double> r)
        {
            // X, Y is the top-left corner, and Height extends downward by subtraction because Y
            // grows upward. Example: X=2, Y=5, Width=3, Height=4 gives corners (2,5), (5,5),
            // (5,1), (2,1).
            return new Point2d(r.X, r.Y);
        }
        /// <summary>
        /// Get top right point of the rectangle using absolute values
        /// </summary>
        /// <returns>an absolute point</returns>
        public static Point2d GetTopRight(this Rectangle<double> r)
        {
            return new Point2d(r.X + r.Width, r.Y);
        }
        /// <summary>
        /// Get bottom right point of the rectangle using absolute values
        /// </summary>
        /// <returns>an absolute point</returns>
        public static Point2d GetBottomRight(this Rectangle<double> r)
        {
            // Bottom edge is Y minus Height, so a negative Height puts the "bottom" above the top;
            // no sign check is made.
            return new Point2d(r.X + r.Width, r.Y - r.Height);
        }
        /// <summary>
        /// Get bottom left point of the rectangle using absolute values
        /// </summary>
        /// <returns>an absolute point</returns>
        public static Point2d GetBottomLeft(this Rectangle<double> r)
        {
            return new Point2d(r.X, r.Y - r.Height);
        }

        /// <summary>
        /// Get top left point of the rectangle using absolute values
        /// </summary>
        /// <returns>an absolute point</returns>
        public static Point2d GetTopLeft(this Rectangle<int> r)
        {
            // Integer overload converts to double Point2d; the corner math matches the double
            // version.
            return new Point2d(r.X, r.Y);
        }

        /// <summary>
        /// Get top right point of the rectangle using absolute values
        /// </summary>
        /// <returns>an absolute point</returns>
        public static Point2d GetTopRight(this Rectangle<int> r)
        {
            return new Point2d(r.X + r.Width, r.Y);
        }
        /// <summary>
        /// Get bottom right point of the rectangle using absolute values
        /// </summary>
        /// <returns>an absolute point</returns>
        public static Point2d GetBottomRight(this Rectangle<int> r)
        {
            // The X + Width and Y - Height sums run in int before conversion, so they can overflow
            // near int limits.
            return new Point2d(r.X + r.Width, r.Y - r.Height);
        }
        /// <summary>
        /// Get bottom left point of the rectangle using absolute values
        /// </summary>
        /// <returns>an absolute point</returns>
        public static Point2d GetBottomLeft(this Rectangle<int> r)
        {
            return new Point2d(r.X, r.Y - r.Height);
        }

    }
}
