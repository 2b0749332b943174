/*
 * Wraps a WPF Matrix as a 2D affine transform for Point2d and Vector2d. The factory methods build
 * a rotation, a translation, a scale or an axis-and-origin frame, and Multiply chains such
 * matrices. Invert, CreateInverted and Clone copy the six coefficients into a new matrix, so the
 * value they are called on keeps its source.
 */
using System.Windows.Media;

namespace MyUtilities.Geometry
{
    public struct Matrix2d
    {
        #region Fields

        /// <summary>
        /// The wrapped WPF matrix; it is set only in the constructor and read by every member.
        /// </summary>
        private System.Windows.Media.Matrix source;

        #endregion Fields

        #region Constructors

        private Matrix2d(System.Windows.Media.Matrix m)
        {
            source = m;
        }

        #endregion Constructors

        #region Methods

        public Point2d Transform(Point2d p)
        {
            var point = source.Transform(new System.Windows.Point(p.X, p.Y));
            return new Point2d(point.X, point.Y);
        }

        /// <summary>
        /// WPF transforms vectors without the offset, so translation does not move them.
        /// </summary>
        public Vector2d Transform(Vector2d p)
        {
            var vector = source.Transform(new System.Windows.Vector(p.X, p.Y));
            return new Vector2d(vector.X, vector.Y);
        }

        /// <summary>
        /// Gives the same result as CreateInverted; WPF's Invert throws when the matrix has no
        /// inverse.
        /// </summary>
        public Matrix2d Invert()
        {
            var matrix = source;

            var copy = new System.Windows.Media.Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);

            copy.Invert();

            return new Matrix2d(copy);
        }

        public Matrix2d Clone()
        {
            var matrix = source;
            var copy = new System.Windows.Media.Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);

            return new Matrix2d(copy);
        }

        public static Matrix2d Create(
            double m11,
            double m12,
            double m21,
            double m22,
            double offsetX,
            double offsetY)
        {
            return new Matrix2d(new System.Windows.Media.Matrix(m11, m12, m21, m22, offsetX, offsetY));
        }

        public Matrix2d CreateInverted()
        {
            var matrix = source;

            var copy = new System.Windows.Media.Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);

            copy.Invert();

            return new Matrix2d(copy);
        }

        /// <summary>
        /// The axes become the rows and center the offset, so model (1,0) maps to center plus
        /// xAxis: xAxis (0,1), yAxis (−1,0) and center (10,0) take (1,0) to (10,1). The axes are
        /// used as given, not normalized.
        /// </summary>
        public static Matrix2d Create(Vector2d xAxis, Vector2d yAxis, Point2d center)
        {
            return new Matrix2d(new System.Windows.Media.Matrix(xAxis.X, xAxis.Y, yAxis.X, yAxis.Y, center.X, center.Y));
        }

        /// <summary>
        /// Under WPF's row-vector convention the product applies leftMatrix first, then
        /// rightMatrix.
        /// </summary>
        public static Matrix2d Multiply(Matrix2d leftMatrix, Matrix2d rightMatrix)
        {
            return new Matrix2d(System.Windows.Media.Matrix.Multiply(leftMatrix.source, rightMatrix.source));
        }

        public static Matrix2d CreateRotation(double angleDeg)
        {
            // Identity rather than new Matrix(): Mono's default Matrix is all zeros, not the identity.
            System.Windows.Media.Matrix matrix = System.Windows.Media.Matrix.Identity;
            // The angle is in degrees about the origin; 90 takes (1,0) to (0,1).
            matrix.Rotate(angleDeg);
            return new Matrix2d(matrix);
        }

        public static Matrix2d CreateTranslation(Vector2d offset)
        {
            System.Windows.Media.Matrix matrix = System.Windows.Media.Matrix.Identity;
            matrix.Translate(offset.X, offset.Y);
            return new Matrix2d(matrix);
        }

        public static Matrix2d CreateScale(Vector2d scaling)
        {
            System.Windows.Media.Matrix matrix = System.Windows.Media.Matrix.Identity;
            matrix.Scale(scaling.X, scaling.Y);
            return new Matrix2d(matrix);
        }

        #endregion Methods
    }
}
