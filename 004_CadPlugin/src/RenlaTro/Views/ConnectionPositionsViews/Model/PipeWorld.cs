/*
 * Projects 3D points into a frame centred on the connection point whose X and Y axes are both
 * perpendicular to the pipe direction. X is direction crossed with world Z, falling back to world
 * X when that product is shorter than 0.0001, e.g. for a vertical pipe.
 */
using MyUtilities.Geometry;


namespace CadPlugin.RenlaTro.Views.ConnectionPositionsViews.Model {
  internal class PipeWorld : IWorld2dConverter {
    public Point3d Center3d { get; set; }

    ModelSpace3d worldMatrix { get; }
    public PipeWorld(Vector3d pipeDirection, Point3d center) {
      Center3d = center;
      Vector3d X = pipeDirection.CrossProduct(Vector3d.ZAxis);
      if (X.Length < 0.0001) X = Vector3d.XAxis;
      Vector3d Y = X.CrossProduct(pipeDirection);
      Vector3d Z = X.CrossProduct(Y);
      worldMatrix = new ModelSpace3d(X, Y, Z, center);
    }
    public Point3d ConvertFrom2d(Point2d pt) {
      Point3d pt3D = pt.GetAsPoint3d();
      pt3D = worldMatrix.ModelToWorld(pt3D);
      return pt3D;
    }

    public Point2d ConvertTo2d(Point3d pt) {
      Point3d world = worldMatrix.WorldToModel(pt);
      return world.GetAs2d();
    }
  }
}
