using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace Islands.Tests
{
    public class OurHatchesTests
    {
        const string HatchLayer = "123_Knoten_Sperrflächen";

        static string Rectangle()
        {
            return Drawing.Save(new Entity[]
            {
                new Line(new Point3d(0, 0, 0), new Point3d(20, 0, 0)),
                new Line(new Point3d(20, 0, 0), new Point3d(20, 10, 0)),
                new Line(new Point3d(20, 10, 0), new Point3d(0, 10, 0)),
                new Line(new Point3d(0, 10, 0), new Point3d(0, 0, 0)),
            }, new System.Collections.Generic.List<string>());
        }

        // "OurHatches" (004's "123Hatches" calls the same method after its licence check).
        // The script picks the point for BOUNDARY, accepts the dialog (empty line) and ends BOUNDARY.
        [Fact]
        public void OurHatches_StripsInsideTheBoundary_TemporaryBoundaryErased()
        {
            HostResult result = Host.Run("OurHatches\n5,5\n\n\n", Rectangle(), typeof(Alvolor.MyCommands).Assembly);

            var entities = Drawing.ModelSpace(result);
            var strips = entities.OfType<Polyline>().Where(p => p.Layer == HatchLayer).ToList();
            Assert.NotEmpty(strips);
            Assert.Equal(strips.Count, entities.OfType<Hatch>().Count(h => h.Layer == HatchLayer));
            // Only the four lines and the strips remain: the boundary polyline is erased.
            Assert.Equal(4 + 2 * strips.Count, entities.Count);
            // Every strip lies inside the rectangle, 0.05 (the boundary space) off its edges.
            foreach (var strip in strips)
                for (int i = 0; i < strip.NumberOfVertices; i++)
                {
                    Point2d p = strip.GetPoint2dAt(i);
                    Assert.InRange(p.X, 0.05 - 1e-6, 20 - 0.05 + 1e-6);
                    Assert.InRange(p.Y, 0.05 - 1e-6, 10 - 0.05 + 1e-6);
                }
        }

        // A full turn is the same direction: 360° draws the strips of 0°, none dropped where the
        // strip's edge angle wraps round zero.
        [Fact]
        public void OurHatches_Angle360_DrawsTheStripsOfAngle0()
        {
            int Strips(string angle) => Drawing.ModelSpace(Host.Run("OurHatches\n5,5\nangleTB=" + angle + "\n\n\n", Rectangle(), typeof(Alvolor.MyCommands).Assembly))
                .OfType<Polyline>().Count(p => p.Layer == HatchLayer);

            int strips = Strips("0");
            Assert.NotEqual(0, strips);
            Assert.Equal(strips, Strips("360"));
        }

        [Fact]
        public void OurHatches_DialogCancelled_NothingDrawnBoundaryStillErased()
        {
            HostResult result = Host.Run("OurHatches\n5,5\n*cancel*\n\n", Rectangle(), typeof(Alvolor.MyCommands).Assembly);

            Assert.Equal(4, Drawing.ModelSpace(result).Count);
        }
    }
}
