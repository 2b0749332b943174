using System;
using System.Globalization;
using System.Threading;
using MyUtilities.Geometry;
using Xunit;

namespace Base.Tests
{
    /// <summary>
    /// 3D and 2D transforms, circle constructions and invariant number text.
    /// </summary>
    public class GeometryTests
    {
        [Fact]
        public void ModelSpaceRotatesTranslatesScalesAndInvertsBack()
        {
            // Angles are given in degrees.
            var rotate = Matrix3d.CreateRotation(Vector3d.ZAxis, 90);
            var move = Matrix3d.CreateTranslation(new Vector3d(10, 0, 5));
            var scale = Matrix3d.CreateScale(new Vector3d(2, 2, 2));
            // Worked example: (1,0,0) is rotated to (0,1,0), scaled to (0,2,0) and then moved to
            // (10,2,5). The translation applies last.
            var all = Matrix3d.Multiply(Matrix3d.Multiply(scale, rotate), move);

            var p = all.Transform(new Point3d(1, 0, 0));
            Assert.Equal(new Point3d(10, 2, 5), p);
            Assert.Equal(new Point3d(1, 0, 0), all.CreateInverted().Transform(p));
            // Vectors ignore the translation and only get rotated and scaled.
            Assert.Equal(new Vector3d(0, 2, 0), all.Transform(Vector3d.XAxis));
            Assert.Equal(Vector3d.ZAxis, Vector3d.XAxis.CrossProduct(Vector3d.YAxis));
            Assert.Equal(new Vector3d(0, 0, -1), Vector3d.YAxis.Rotate(Vector3d.XAxis, -90));

            // Only the direction of the x axis (0,3,0) counts: model x = 2 lands 2 units along +Y
            // from (5,5,1).
            var space = new ModelSpace3d(new Vector3d(0, 3, 0), new Vector3d(-1, 0, 0), Vector3d.ZAxis, new Point3d(5, 5, 1));
            Assert.Equal(new Point3d(5, 7, 1), space.ModelToWorld(new Point3d(2, 0, 0)));
            Assert.Equal(new Point3d(2, 0, 0), space.WorldToModel(new Point3d(5, 7, 1)));
        }

        [Fact]
        public void PlaneRotationTangentsAndIntersections()
        {
            Assert.Equal(new Point2d(1, 2), new Point2d(2, 1).Rotate(90, new Point2d(1, 1)));
            Assert.Equal(Math.PI / 2, Vector2d.XAxis.GetAngleRad(Vector2d.YAxis), 9);
            Assert.Equal(-90, Vector2d.XAxis.GetAngleDeg(new Vector2d(0, -1)), 9);   // signed, also under Mono
            Assert.Equal(180, Vector2d.XAxis.GetAngleDeg(new Vector2d(-1, 0)), 9);
            Assert.Equal(180, new Vector2d(-1, 0).GetAngleDeg(Vector2d.XAxis), 9);   // not -180 (cross product -0)
            Assert.Equal(180, Vector2d.YAxis.GetAngleDeg(new Vector2d(0, -1)), 9);
            // Worked example: (1,1) is scaled to (2,3) and then moved to (3,4).
            var m = Matrix2d.Multiply(Matrix2d.CreateScale(new Vector2d(2, 3)), Matrix2d.CreateTranslation(new Vector2d(1, 1)));
            Assert.Equal(new Point2d(3, 4), m.Transform(new Point2d(1, 1)));
            Assert.Equal(new Point2d(1, 1), m.CreateInverted().Transform(new Point2d(3, 4)));

            var tangents = GeometryCalculation.GetTangentPointsWithPoint(new Point2d(1, 1), 1, new Point2d(3, 1));
            // The point is 2 from the centre of a radius-1 circle, so the tangent points lie at x
            // = 1 + 1/2 and y = 1 ± √(1 − 0.25). The lower point comes first.
            Assert.Equal(new Point2d(1.5, 1 - Math.Sqrt(0.75)), tangents.Item1);
            Assert.Equal(new Point2d(1.5, 1 + Math.Sqrt(0.75)), tangents.Item2);
            // The point (3,4) lies 5 from the centre, so on radius 2 the result is (3,4)·2/5 =
            // (1.2, 1.6).
            Assert.Equal(new Point2d(1.2, 1.6), GeometryCalculation.GetIntersectionArcPoint(new Point2d(0, 0), 2, new Point2d(3, 4)));
        }

        [Theory]
        [InlineData(1, -5, 1, 5, true)]   // vertical line: the ArithmeticException branch
        [InlineData(-5, 0, 5, 0, true)]
        [InlineData(-5, 3, 5, 3, false)]  // passes above the circle
        public void ArcLineIntersectionsLieOnTheCircleOrMiss(double x1, double y1, double x2, double y2, bool hits)
        {
            var result = GeometryCalculation.GetIntersectionArcLine(new Point2d(0, 0), 2, new Point2d(x1, y1), new Point2d(x2, y2));
            Assert.Equal(hits, result != null);
            if (hits)
            {
                Assert.Equal(2, result.Item1.GetAsVector().Length, 9);
                Assert.Equal(2, result.Item2.GetAsVector().Length, 9);
                Assert.NotEqual(result.Item1, result.Item2);
            }
        }

        [Fact]
        public void TangentFromInsideTheCircleThrows()
        {
            // A point inside the circle has no tangent and throws instead of returning.
            Assert.Throws<NotSupportedException>(() => GeometryCalculation.GetTangentPointsWithPoint(new Point2d(0, 0), 2, new Point2d(1, 0)));
        }

        [Fact]
        public void InvariantFormattingAndParsingIgnoreTheCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a decimal comma, so a point in the output proves the culture is ignored.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The default is two places.
                Assert.Equal("3.14", 3.14159.ToStringInvariant());
                Assert.Equal("-2.500", (-2.5).ToStringInvariant(3));
                Assert.True(DoubleHelper.TryParseDoubleInvariant(" 1.5e2", out var d));
                Assert.Equal(150, d);
                // A comma is not read as a decimal mark, and a failed parse sets the result to 0.
                Assert.False(DoubleHelper.TryParseDoubleInvariant("1,5", out d));
                Assert.Equal(0, d);
            }
            finally
            {
                // The thread's culture is restored for the tests that run after this one.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
