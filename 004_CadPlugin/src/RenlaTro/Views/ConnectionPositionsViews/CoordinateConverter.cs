/*
 * Converts lengths between real units and canvas pixels with one factor, screen size over real
 * size, for both axes; no offset or Y flip is applied here.
 */
using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro.Views.ConnectionPositionsViews {
  public class CoordinateConverter {
    private double scale { get; }

    public CoordinateConverter(double screenSize, double realSize) {
      this.scale = screenSize / realSize;
    }
    public double ToRealCoordinate(double pixel) => pixel / scale;
    public double ToCanvasCoordinate(double coordinate) => coordinate * scale;
    public Point2d ToRealPoint(Point2d canvasPoint) {
      return new Point2d(ToRealCoordinate(canvasPoint.X), ToRealCoordinate(canvasPoint.Y));
    }
    public Point2d ToCanvasPoint(Point2d realPoint) {
      return new Point2d(ToCanvasCoordinate(realPoint.X), ToCanvasCoordinate(realPoint.Y));
    }
  }
}
