using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace DTM.Tests
{
    public class DebugCommandsTests
    {
        // "TEST": the vertices of the picked polyline, joined in order as one closed
        // boundary, are triangulated without the outside (the notch of an L-shaped outline stays
        // empty) and drawn as 3D faces: a 6-corner outline gives 4 triangles. "TEST2" reads the
        // picked faces and changes nothing.
        [Fact]
        public void Test_TriangulatesInsideTheOutline_Test2ChangesNothing()
        {
            var handles = new System.Collections.Generic.List<string>();
            var outline = new Polyline();
            var corners = new[] { new Point2d(0, 0), new Point2d(20, 0), new Point2d(20, 10), new Point2d(10, 10), new Point2d(10, 20), new Point2d(0, 20) };
            for (int i = 0; i < corners.Length; i++)
                outline.AddVertexAt(i, corners[i], 0, 0, 0);
            outline.Closed = true;
            string file = Drawing.Save(new Entity[] { outline }, handles);

            HostResult result = Host.Run(string.Join("\n", "TEST", handles[0], "TEST2", "all", ""), file, typeof(MyCommands).Assembly);

            var faces = Drawing.ModelSpace(result).OfType<Face>().ToList();
            Assert.Equal(4, faces.Count);
            double area = faces.Sum(f => Utility.Helper.TriangleAreaByPoints3D(f.GetVertexAt(0), f.GetVertexAt(1), f.GetVertexAt(2)));
            Assert.Equal(300, area, 6);
            Assert.Equal(5, Drawing.ModelSpace(result).Count);
        }
    }
}
