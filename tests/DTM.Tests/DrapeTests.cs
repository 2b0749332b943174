using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace DTM.Tests
{
    public class DrapeTests
    {
        // Drape: the dialog's "DRAPE" closes it, then the picked 2D line is laid onto the
        // model as a 3D polyline on 123_DGM_Projeziert and the line is erased. Where it crosses
        // the ridge (at 21,31.25) the polyline reaches the ridge's height.
        [Fact]
        public void DtmDrape_LaysThe2dLineOntoTheModel()
        {
            string file = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out string crossing);
            using (new DialogHands(DtmCommandTests.MakeTerrain))
            {
                HostResult result = Host.Run(string.Join("\n", "DTM", points, ridge, outer, island, "DRAPE", crossing, ""), file, typeof(MyCommands).Assembly);

                var entities = Drawing.ModelSpace(result);
                Assert.DoesNotContain(entities, e => e.Handle.ToString() == crossing);
                var draped = entities.OfType<Polyline3d>().Single(p => p.Layer == "123_DGM_Projeziert");
                var vertices = Vertices(result, draped);
                var top = new Point3d(21, 31.25, Drawing.Plane(21, 31.25) + 2);
                Assert.Equal(top.Z, vertices.Max(v => v.Z), 6);
                Assert.Contains(vertices, v => v.DistanceTo(top) < 1e-6);
            }
        }

        // "DRAPE" (004's "123QDrape"): breaklines first, then the 2D lines; each crossing
        // takes the breakline's height there, and the crossings become one 3D polyline.
        [Fact]
        public void QuickDrape_TakesTheBreaklineHeightsAtTheCrossings()
        {
            var handles = new System.Collections.Generic.List<string>();
            string file = Drawing.Save(new Entity[]
            {
                new Line(new Point3d(0, 10, 5), new Point3d(20, 10, 7)),
                new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(new[] { new Point3d(0, 20, 8), new Point3d(10, 20, 9), new Point3d(20, 20, 9) }), false),
                new Line(new Point3d(5, 0, 0), new Point3d(5, 30, 0)),
            }, handles);

            HostResult result = Host.Run(string.Join("\n", "DRAPE", handles[0] + " " + handles[1], handles[2], ""), file, typeof(MyCommands).Assembly);

            var draped = Drawing.ModelSpace(result).OfType<Polyline3d>().Single(p => p.Layer == "torvolio_DGM_Projeziert");
            var vertices = Vertices(result, draped);
            Assert.Equal(2, vertices.Count);
            Assert.True(vertices[0].IsEqualTo(new Point3d(5, 10, 5.5)), vertices[0].ToString());
            Assert.True(vertices[1].IsEqualTo(new Point3d(5, 20, 8.5)), vertices[1].ToString());
        }

        internal static System.Collections.Generic.List<Point3d> Vertices(HostResult result, Polyline3d polyline)
        {
            using (var tr = result.Document.Database.TransactionManager.StartTransaction())
            {
                var list = polyline.Cast<ObjectId>().Select(id => ((PolylineVertex3d)tr.GetObject(id, OpenMode.ForRead)).Position).ToList();
                tr.Commit();
                return list;
            }
        }
    }
}
