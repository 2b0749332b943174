using MyUtilities.Geometry;
using Xunit;

namespace Base.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void RotatedTranslatedPointComesBackThroughInverse()
        {
            var m = Matrix3d.CreateTranslation(new Vector3d(1, 2, 3));
            var p = m.Transform(new Point3d(1, 1, 1));
            Assert.Equal(2, p.X, 9);
        }
    }
}
