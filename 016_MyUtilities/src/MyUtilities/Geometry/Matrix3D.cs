/*
 * Wraps a WPF Matrix3D as a 3D transform for Point3d and Vector3d, exposing the raw matrix only
 * through the IMatrix3d interface. Factories build a rotation about an axis, a translation, a
 * scale, a frame from three axes and a center, or a matrix from sixteen coefficients, and Multiply
 * chains them. CreateInverted and Clone copy all sixteen coefficients into a fresh matrix, so the
 * value they are called on keeps its source.
 */
using System.Windows.Media.Media3D;

namespace MyUtilities.Geometry
{
    public struct Matrix3d : IMatrix3d
    {
        #region Fields

        private System.Windows.Media.Media3D.Matrix3D source;

        #endregion Fields

        #region Properties

        /// <summary>
        /// As an explicit interface member, the raw matrix is reachable only through an IMatrix3d
        /// reference.
        /// </summary>
        System.Windows.Media.Media3D.Matrix3D IMatrix3d.Source => source;

        #endregion Properties

        #region Constructors

        private Matrix3d(System.Windows.Media.Media3D.Matrix3D m)
        {
            source = m;
        }

        #endregion Constructors

        #region Methods

        public Point3d Transform(Point3d p)
        {
            var point = source.Transform(new System.Windows.Media.Media3D.Point3D(p.X, p.Y, p.Z));
            return new Point3d(point.X, point.Y, point.Z);
        }

        /// <summary>
        /// WPF ignores the offset row for vectors, so translation does not move a vector.
        /// </summary>
        public Vector3d Transform(Vector3d p)
        {
            var vector = source.Transform(new System.Windows.Media.Media3D.Vector3D(p.X, p.Y, p.Z));
            return new Vector3d(vector.X, vector.Y, vector.Z);
        }

        public Matrix3d CreateInverted()
        {
            var matrix = source;

            var copy = new System.Windows.Media.Media3D.Matrix3D(
                matrix.M11, matrix.M12, matrix.M13, matrix.M14,
                matrix.M21, matrix.M22, matrix.M23, matrix.M24,
                matrix.M31, matrix.M32, matrix.M33, matrix.M34,
                matrix.OffsetX, matrix.OffsetY, matrix.OffsetZ, matrix.M44);

            // WPF's Invert throws when the matrix is singular, for example for a frame whose axes
            // are coplanar.
            copy.Invert();

            return new Matrix3d(copy);
        }

        public Matrix3d Clone()
        {
            var matrix = source;
            var copy = new System.Windows.Media.Media3D.Matrix3D(matrix.M11, matrix.M12, matrix.M13, matrix.M14,
                matrix.M21, matrix.M22, matrix.M23, matrix.M24, matrix.M31, matrix.M32, matrix.M33, matrix.M34,
                matrix.OffsetX, matrix.OffsetY, matrix.OffsetZ, matrix.M44);

            return new Matrix3d(copy);
        }

        /// <summary>
        /// m44 comes before the offsets in this parameter list but is passed last, where the
        /// Matrix3D constructor expects it after offsetX, offsetY and offsetZ.
        /// </summary>
        public static Matrix3d Create(
            double m11, double m12, double m13, double m14, 
            double m21, double m22, double m23, double m24, 
            double m31, double m32, double m33, double m34, double m44,
            double offsetX, double offsetY, double offsetZ)
        {
            return new Matrix3d(
                new System.Windows.Media.Media3D.Matrix3D(m11, m12, m13, m14,
                m21, m22, m23, m24, m31, m32, m33, m34, offsetX, offsetY, offsetZ, m44));
        }

        /// <summary>
        /// Each axis is normalized first, so the frame carries no scaling. The axes fill rows one
        /// to three, center fills the offset row, and the 0, 0, 0, 1 column keeps the matrix
        /// affine, so model (1,0,0) maps to center plus the unit xAxis.
        /// </summary>
        public static Matrix3d Create(Vector3d xAxis, Vector3d yAxis, Vector3d zAxis, Point3d center)
        {
            xAxis = xAxis.GetUnitVector();
            yAxis = yAxis.GetUnitVector();
            zAxis = zAxis.GetUnitVector();

            return new Matrix3d( new System.Windows.Media.Media3D.Matrix3D(
                xAxis.X, xAxis.Y, xAxis.Z, 0,
                yAxis.X, yAxis.Y, yAxis.Z, 0,
                zAxis.X, zAxis.Y, zAxis.Z, 0,
                center.X, center.Y, center.Z, 1
                ));
        }

        /// <summary>
        /// Under WPF's row-vector convention, leftMatrix is applied first and rightMatrix second.
        /// </summary>
        public static Matrix3d Multiply(Matrix3d leftMatrix, Matrix3d rightMatrix)
        {
            return new Matrix3d( System.Windows.Media.Media3D.Matrix3D.Multiply(leftMatrix.source, rightMatrix.source));
        }

        public static Matrix3d CreateRotation(Vector3d axis, double angleDeg)
        {
            // The quaternion takes the angle in degrees, and the rotation is about the origin.
            var quaternion = new System.Windows.Media.Media3D.Quaternion(new Vector3D(axis.X,axis.Y,axis.Z), angleDeg);

            System.Windows.Media.Media3D.Matrix3D matrix = new System.Windows.Media.Media3D.Matrix3D();

            matrix.Rotate(quaternion);

            return new Matrix3d(matrix);
        }

        public static Matrix3d CreateTranslation(Vector3d offset)
        {
            System.Windows.Media.Media3D.Matrix3D matrix = new System.Windows.Media.Media3D.Matrix3D();

            matrix.Translate(new System.Windows.Media.Media3D.Vector3D(offset.X, offset.Y, offset.Z));

            return new Matrix3d(matrix);
        }

        public static Matrix3d CreateScale(Vector3d scaling)
        {
            System.Windows.Media.Media3D.Matrix3D matrix = new System.Windows.Media.Media3D.Matrix3D();

            matrix.Scale(new System.Windows.Media.Media3D.Vector3D(scaling.X, scaling.Y, scaling.Z));

            return new Matrix3d(matrix);
        }

        #endregion Methods
    }
}
