// Stand-in for WPF's System.Windows.Media.Media3D.Vector3D (PresentationCore), written from how
// 016's Vector3d calls it: a displacement in 3D space.
namespace System.Windows.Media.Media3D
{
    public struct Vector3D
    {
        private double x;
        private double y;
        private double z;

        public Vector3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double X => x;
        public double Y => y;
        public double Z => z;

        public double LengthSquared => x * x + y * y + z * z;
        public double Length => Math.Sqrt(LengthSquared);

        /// <summary>
        /// Scales to length 1; a zero vector gives NaN components.
        /// </summary>
        public void Normalize()
        {
            // This stub divides by the length directly; WPF first divides by the largest
            // component, so huge components cannot overflow the length.
            var length = Length;
            x /= length;
            y /= length;
            z /= length;
        }

        public static Vector3D Add(Vector3D vector1, Vector3D vector2)
        {
            return new Vector3D(vector1.x + vector2.x, vector1.y + vector2.y, vector1.z + vector2.z);
        }

        public static Vector3D Subtract(Vector3D vector1, Vector3D vector2)
        {
            return new Vector3D(vector1.x - vector2.x, vector1.y - vector2.y, vector1.z - vector2.z);
        }

        public static Vector3D Multiply(Vector3D vector, double scalar)
        {
            return new Vector3D(vector.x * scalar, vector.y * scalar, vector.z * scalar);
        }

        public static Vector3D Multiply(double scalar, Vector3D vector)
        {
            return Multiply(vector, scalar);
        }

        public static Vector3D CrossProduct(Vector3D vector1, Vector3D vector2)
        {
            return new Vector3D(
                vector1.y * vector2.z - vector1.z * vector2.y,
                vector1.z * vector2.x - vector1.x * vector2.z,
                vector1.x * vector2.y - vector1.y * vector2.x);
        }

        public static double DotProduct(Vector3D vector1, Vector3D vector2)
        {
            return vector1.x * vector2.x + vector1.y * vector2.y + vector1.z * vector2.z;
        }
    }
}
