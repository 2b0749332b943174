/*
 * Carries what the controller gathers for one dialog: display names, diameters, the starting
 * angle, and the 3D reference point, main direction and pipe start point used for projection.
 */
using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro.Views.ConnectionPositionsViews.Model {
  public class InputData {
    public string MainElementName { get; set; }
    public string ConnectionPipeName { get; set; }
    public double InitialAngleDeg { get; set; }
    public double MainDiameter { get; set; }
    public double ConnectionPipeDiameter { get; set; }
    public Point3d ConnectionPoint { get; set; }
    public Vector3d MainDirection { get; set; }
    public Point3d ConnectionPipeStartPoint { get; set; }

  }
}
