using MyUtilities.Geometry;

namespace SharedUtilities.Geometry
{
    /// <summary>
    /// The line through two points written as y = K*x + N. A vertical line has an infinite K.
    /// </summary>
    public class Line2dParameters
    {
        public Line2dParameters(Point2d p1, Point2d p2)
        {
            K = (p2.Y - p1.Y) / (p2.X - p1.X);
            N = p1.Y - K * p1.X;
        }

        public double K { get; }
        public double N { get; }
    }
}
