/*
 * Shared default coordinates for the L, A and R points, a humus line offset and a precision
 * constant; the static fields can be reassigned.
 */
namespace Profiler.Settings
{
    using Format066Holder;

    public class DefaultValues
    {
        public static Point2D PointL = new Point2D(-3, 0);
        public static Point2D PointA = new Point2D(0, 0);
        public static Point2D PointR = new Point2D(3, 0);

        public static double HumusLineOffset = 0.3;

        public const double Precision = 0.0001;

        public DefaultValues()
        {

        }
    }
}
