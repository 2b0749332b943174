using System.Linq;
using System.Windows.Forms;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace DTM.Tests
{
    public class TriangulationRulesTests
    {
        // Rules of the triangulation's input: two points at one plan position give one vertex, the
        // first one's height; two crossing breaklines are split where they cross, at the first
        // line's height there, and no triangle side crosses either of them.
        [Fact]
        public void Triangulate_MergesPointsAndSplitsCrossingBreaklines()
        {
            var handles = new System.Collections.Generic.List<string>();
            string file = Drawing.Save(new Entity[]
            {
                new DBPoint(new Point3d(0, 0, 10)), new DBPoint(new Point3d(20, 0, 10)), new DBPoint(new Point3d(20, 20, 10)),
                new DBPoint(new Point3d(0, 20, 10)), new DBPoint(new Point3d(0, 20, 50)),
                new Line(new Point3d(2, 2, 12), new Point3d(18, 18, 16)),
                new Line(new Point3d(2, 18, 8), new Point3d(18, 2, 8)),
            }, handles);
            DtmObject dtm = null;
            using (new DialogHands(d =>
            {
                DialogHands.Click(d, "selectPointsBtn");
                DialogHands.Click(d, "selectBreaklinesBtn");
                DialogHands.Click(d, "triangulateBtn");
                dtm = DtmManager.Instance.ActiveDtm;
            }))
                Host.Run(string.Join("\n", "DTM", string.Join(" ", handles.Take(5)), handles[5] + " " + handles[6], "Beenden", ""), file, typeof(MyCommands).Assembly);

            Assert.Single(dtm.Vertices.Values, v => v.X == 0 && v.Y == 20);
            Assert.Contains(dtm.Vertices.Values, v => v.IsEqualTo(new Point3d(0, 20, 10)));
            Assert.Contains(dtm.Vertices.Values, v => v.IsEqualTo(new Point3d(10, 10, 14)));
            var lines = new[] { (new Point2d(2, 2), new Point2d(18, 18)), (new Point2d(2, 18), new Point2d(18, 2)) };
            Assert.DoesNotContain(dtm.EdgesArray, e => lines.Any(l => ProperlyCross(l.Item1, l.Item2, new Point2d(e.Point1.X, e.Point1.Y), new Point2d(e.Point2.X, e.Point2.Y))));
        }

        // 3D faces picked as the model: their sides are breaklines. The two faces of a flat rhombus
        // meet on its long diagonal, which a plain Delaunay triangulation would not use; the model
        // keeps it (split where needed, at its height).
        [Fact]
        public void Triangulate_KeepsTheSidesOfPicked3dFaces()
        {
            var handles = new System.Collections.Generic.List<string>();
            Point3d w = new Point3d(0, 0, 5), s = new Point3d(10, -2, 1), e = new Point3d(20, 0, 7), n = new Point3d(10, 2, 1);
            string file = Drawing.Save(new Entity[] { new Face(w, s, e, true, true, true, true), new Face(w, e, n, true, true, true, true) }, handles);
            DtmObject dtm = null;
            using (new DialogHands(d =>
            {
                DialogHands.Click(d, "selectFacesBtn");
                DialogHands.Click(d, "triangulateBtn");
                dtm = DtmManager.Instance.ActiveDtm;
            }))
                Host.Run(string.Join("\n", "DTM", string.Join(" ", handles), "Beenden", ""), file, typeof(MyCommands).Assembly);

            Assert.DoesNotContain(dtm.EdgesArray, x => ProperlyCross(new Point2d(0, 0), new Point2d(20, 0), new Point2d(x.Point1.X, x.Point1.Y), new Point2d(x.Point2.X, x.Point2.Y)));
            // Points added on the diagonal take its height.
            Assert.All(dtm.Vertices.Values.Where(v => v.Y == 0), v => Assert.Equal(5 + 0.1 * v.X, v.Z, 6));
        }

        // The draw options' longest side: with 12 m, 3D faces are drawn only for the triangles
        // whose sides are all at most 12 m long.
        [Fact]
        public void Draw_LeavesOutTrianglesLongerThanTheMaximumSide()
        {
            string file = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out _);
            DtmObject dtm = null;
            using (new DialogHands(d =>
            {
                DtmCommandTests.MakeTerrain(d);
                ((ComboBox)d.Controls.Find("selectDrawCB", true).Single()).SelectedIndex = 2;
                DrawOptions.MaxSideLength = 12;
                DialogHands.Click(d, "drawBtn");
                DrawOptions.MaxSideLength = 0;
                dtm = DtmManager.Instance.ActiveDtm;
            }))
            {
                HostResult result = Host.Run(string.Join("\n", "DTM", points, ridge, outer, island, "Beenden", ""), file, typeof(MyCommands).Assembly);

                int short12 = dtm.Triangles.Values.Count(t => t.Point0.DistanceTo(t.Point1) <= 12 && t.Point1.DistanceTo(t.Point2) <= 12 && t.Point2.DistanceTo(t.Point0) <= 12);
                Assert.InRange(short12, 1, dtm.Triangles.Count - 1);
                Assert.Equal(short12, Drawing.ModelSpace(result).OfType<Face>().Count());
            }
        }

        static bool ProperlyCross(Point2d a, Point2d b, Point2d c, Point2d d)
        {
            double Side(Point2d p, Point2d q, Point2d r) => (q.X - p.X) * (r.Y - p.Y) - (q.Y - p.Y) * (r.X - p.X);
            return Side(a, b, c) * Side(a, b, d) < -1e-9 && Side(c, d, a) * Side(c, d, b) < -1e-9;
        }
    }
}
