using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro.Views.ConnectionPositionsViews.Model {
  /// <summary>
  /// Converts between the drawing and the 2D plane of the connection-angle dialog (around a shaft:
  /// ShaftWorld; along a pipe: PipeWorld).
  /// </summary>
  internal interface IWorld2dConverter {
    Point3d Center3d { get; set; }
    Point3d ConvertFrom2d(Point2d pt);
    Point2d ConvertTo2d(Point3d pt);
  }
}
