// Stand-in for WPF's System.Windows.Media.Media3D.Matrix3D (PresentationCore), written from how
// 016's Matrix3d calls it: a 4x4 matrix for row vectors (a point is the row x, y, z, 1 multiplied
// from the left), the offsets forming the fourth row. The default value is the identity.
namespace System.Windows.Media.Media3D
{
    public struct Matrix3D
    {
        // Rows 1-3, then offsetX, offsetY, offsetZ, m44 as the fourth row. Kept only once
        // notDefault is set; until then the matrix is the identity.
        private double m11, m12, m13, m14;
        private double m21, m22, m23, m24;
        private double m31, m32, m33, m34;
        private double offsetX, offsetY, offsetZ, m44;
        private bool notDefault;

        public Matrix3D(
            double m11, double m12, double m13, double m14,
            double m21, double m22, double m23, double m24,
            double m31, double m32, double m33, double m34,
            double offsetX, double offsetY, double offsetZ, double m44)
        {
            this.m11 = m11; this.m12 = m12; this.m13 = m13; this.m14 = m14;
            this.m21 = m21; this.m22 = m22; this.m23 = m23; this.m24 = m24;
            this.m31 = m31; this.m32 = m32; this.m33 = m33; this.m34 = m34;
            this.offsetX = offsetX; this.offsetY = offsetY; this.offsetZ = offsetZ; this.m44 = m44;
            notDefault = true;
        }

        public double M11 => notDefault ? m11 : 1;
        public double M12 => m12;
        public double M13 => m13;
        public double M14 => m14;
        public double M21 => m21;
        public double M22 => notDefault ? m22 : 1;
        public double M23 => m23;
        public double M24 => m24;
        public double M31 => m31;
        public double M32 => m32;
        public double M33 => notDefault ? m33 : 1;
        public double M34 => m34;
        public double OffsetX => offsetX;
        public double OffsetY => offsetY;
        public double OffsetZ => offsetZ;
        public double M44 => notDefault ? m44 : 1;

        /// <summary>
        /// The point as row (x, y, z, 1) times the matrix, divided by the resulting w when that is
        /// not 1.
        /// </summary>
        public Point3D Transform(Point3D point)
        {
            var x = point.X * M11 + point.Y * M21 + point.Z * M31 + OffsetX;
            var y = point.X * M12 + point.Y * M22 + point.Z * M32 + OffsetY;
            var z = point.X * M13 + point.Y * M23 + point.Z * M33 + OffsetZ;
            var w = point.X * M14 + point.Y * M24 + point.Z * M34 + M44;
            if (w != 1)
            {
                x /= w;
                y /= w;
                z /= w;
            }
            return new Point3D(x, y, z);
        }

        /// <summary>
        /// Vectors take only the upper 3x3 part; the offsets do not move them.
        /// </summary>
        public Vector3D Transform(Vector3D vector)
        {
            return new Vector3D(
                vector.X * M11 + vector.Y * M21 + vector.Z * M31,
                vector.X * M12 + vector.Y * M22 + vector.Z * M32,
                vector.X * M13 + vector.Y * M23 + vector.Z * M33);
        }

        /// <summary>
        /// The product matrix1 · matrix2: with row vectors, matrix1 applies first.
        /// </summary>
        public static Matrix3D Multiply(Matrix3D matrix1, Matrix3D matrix2)
        {
            var a = matrix1.ToArray();
            var b = matrix2.ToArray();
            var c = new double[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        c[i, j] += a[i, k] * b[k, j];
            return FromArray(c);
        }

        /// <summary>
        /// Appends a translation.
        /// </summary>
        public void Translate(Vector3D offset)
        {
            this = Multiply(this, new Matrix3D(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, offset.X, offset.Y, offset.Z, 1));
        }

        /// <summary>
        /// Appends a scaling about the origin.
        /// </summary>
        public void Scale(Vector3D scale)
        {
            this = Multiply(this, new Matrix3D(scale.X, 0, 0, 0, 0, scale.Y, 0, 0, 0, 0, scale.Z, 0, 0, 0, 0, 1));
        }

        /// <summary>
        /// Appends the rotation of the quaternion about the origin.
        /// </summary>
        public void Rotate(Quaternion quaternion)
        {
            double x = quaternion.X, y = quaternion.Y, z = quaternion.Z, w = quaternion.W;
            var rotation = new Matrix3D(
                1 - 2 * (y * y + z * z), 2 * (x * y + w * z), 2 * (x * z - w * y), 0,
                2 * (x * y - w * z), 1 - 2 * (x * x + z * z), 2 * (y * z + w * x), 0,
                2 * (x * z + w * y), 2 * (y * z - w * x), 1 - 2 * (x * x + y * y), 0,
                0, 0, 0, 1);
            this = Multiply(this, rotation);
        }

        /// <summary>
        /// Inverts in place (Gauss-Jordan with partial pivoting); a singular matrix throws
        /// InvalidOperationException.
        /// </summary>
        public void Invert()
        {
            var a = ToArray();
            var inverse = new double[4, 4];
            for (int i = 0; i < 4; i++)
                inverse[i, i] = 1;

            for (int column = 0; column < 4; column++)
            {
                int pivot = column;
                for (int row = column + 1; row < 4; row++)
                    if (Math.Abs(a[row, column]) > Math.Abs(a[pivot, column]))
                        pivot = row;
                if (a[pivot, column] == 0 || double.IsNaN(a[pivot, column]))
                    throw new InvalidOperationException("The matrix is not invertible.");
                SwapRows(a, pivot, column);
                SwapRows(inverse, pivot, column);

                var factor = a[column, column];
                for (int j = 0; j < 4; j++)
                {
                    a[column, j] /= factor;
                    inverse[column, j] /= factor;
                }
                for (int row = 0; row < 4; row++)
                {
                    if (row == column)
                        continue;
                    var f = a[row, column];
                    for (int j = 0; j < 4; j++)
                    {
                        a[row, j] -= f * a[column, j];
                        inverse[row, j] -= f * inverse[column, j];
                    }
                }
            }
            this = FromArray(inverse);
        }

        private static void SwapRows(double[,] a, int r1, int r2)
        {
            if (r1 == r2)
                return;
            for (int j = 0; j < 4; j++)
            {
                var t = a[r1, j];
                a[r1, j] = a[r2, j];
                a[r2, j] = t;
            }
        }

        private double[,] ToArray()
        {
            return new double[,]
            {
                { M11, M12, M13, M14 },
                { M21, M22, M23, M24 },
                { M31, M32, M33, M34 },
                { OffsetX, OffsetY, OffsetZ, M44 },
            };
        }

        private static Matrix3D FromArray(double[,] a)
        {
            return new Matrix3D(
                a[0, 0], a[0, 1], a[0, 2], a[0, 3],
                a[1, 0], a[1, 1], a[1, 2], a[1, 3],
                a[2, 0], a[2, 1], a[2, 2], a[2, 3],
                a[3, 0], a[3, 1], a[3, 2], a[3, 3]);
        }
    }
}
