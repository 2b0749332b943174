/*
 * Moves points between world coordinates and a frame centred on the shaft by plain translation,
 * with no rotation: ConvertTo2d subtracts Center3d and ConvertFrom2d adds it back.
 */
using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro.Views.ConnectionPositionsViews.Model {
  internal class ShaftWorld:IWorld2dConverter {
    public Point3d Center3d { get ; set ; }
    public ShaftWorld(Point3d shaftCenter) {
      Center3d = shaftCenter;
    }
    public Point3d ConvertFrom2d(Point2d pt) {
      Point3d pt3D = pt.GetAsPoint3d();      
      pt3D = pt3D.Add(Center3d.GetAsVector());
      return pt3D;
    }

    public Point2d ConvertTo2d(Point3d pt) {      
      Point3d world=pt.Add(Center3d.GetAsVector().Negate());      
      return world.GetAs2d();
    }
  }
}
