// Stand-in for WPF's System.Windows.Media.Media3D.Quaternion (PresentationCore), written from how
// 016's Matrix3d calls it: a rotation about an axis through the origin.
namespace System.Windows.Media.Media3D
{
    public struct Quaternion
    {
        private double x;
        private double y;
        private double z;
        private double w;

        /// <summary>
        /// Rotation by angleInDegrees about the axis (right-handed); the axis must not be zero.
        /// </summary>
        public Quaternion(Vector3D axisOfRotation, double angleInDegrees)
        {
            var length = axisOfRotation.Length;
            if (length == 0)
                throw new InvalidOperationException("The axis of rotation must not be a zero vector.");
            var half = angleInDegrees * Math.PI / 360.0;
            var s = Math.Sin(half) / length;
            x = axisOfRotation.X * s;
            y = axisOfRotation.Y * s;
            z = axisOfRotation.Z * s;
            w = Math.Cos(half);
        }

        public double X => x;
        public double Y => y;
        public double Z => z;
        public double W => w;
    }
}
