/*
 * Result of one connection placement: bottom and top connection points, the start of the upper
 * edge, and vectors from the connection start to those last two points.
 */
using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro.Views.ConnectionPositionsViews.Model
{
    public class CalculatedConnectionPoint {
        public Point2d TopConnection { get; set; }
        public Point2d TopStart { get; set; }
        public Point2d BottomConnection {
            get; set;
        }

        public Vector2d Up { get; set; }
        public Vector2d Downstream { get; set; }
    }
}
