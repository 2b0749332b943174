/*
 * Input for CircleProfile.GetPoint: the point lies AngleDeg from AxisHorizontal toward
 * AxisVertical, Diameter/2 from Center.
 */
using MyUtilities.Geometry;
namespace CadPlugin.RenlaTro.Calculations.Connections.Profiles
{
    public struct CircleProfileParameters
    {
        public Vector3d AxisHorizontal { get; set; }

        public Vector3d AxisVertical { get; set; }

        public Point3d Center { get; set; }

        public double AngleDeg { get; set; }

        public double Diameter { get; set; }
    }
}
