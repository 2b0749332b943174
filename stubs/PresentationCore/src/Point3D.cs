// Stand-in for WPF's System.Windows.Media.Media3D.Point3D (PresentationCore), written from how
// 016's Point3d calls it: a point in 3D space.
namespace System.Windows.Media.Media3D
{
    public struct Point3D
    {
        private double x;
        private double y;
        private double z;

        public Point3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double X => x;
        public double Y => y;
        public double Z => z;

        public static Point3D Add(Point3D point, Vector3D vector)
        {
            return new Point3D(point.X + vector.X, point.Y + vector.Y, point.Z + vector.Z);
        }
    }
}
