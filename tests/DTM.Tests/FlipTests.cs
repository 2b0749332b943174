using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Utility;
using Xunit;

namespace DTM.Tests
{
    public class FlipTests
    {
        // Flip: on the saved drawing (terrain drawn as polyface mesh), "FLIP" closes the
        // dialog; a pick near an inner edge turns it to the other diagonal of its two triangles
        // and the mesh is drawn again; cancel ends the picking.
        [Fact]
        public void Flip_TurnsThePickedEdgeAndRedrawsTheMesh()
        {
            string file = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out _);
            string saved = Drawing.TempFile(".dwg");
            DtmObject made = null;
            HostResult first;
            using (new DialogHands(d => { DtmCommandTests.MakeTerrain(d); DialogHands.Click(d, "drawBtn"); made = DtmManager.Instance.ActiveDtm; }))
                first = Host.Run(string.Join("\n", "DTM", points, ridge, outer, island, "Beenden", "save " + saved, ""), file, typeof(MyCommands).Assembly);
            long oldMesh = Drawing.ModelSpace(first).OfType<PolyFaceMesh>().Single().Handle.Value;

            // An inner edge of a convex pair of triangles, off the ridge, alone within 1 m of its middle.
            EdgeDtm edge = made.EdgesArray.First(e => Across(made, e) != null &&
                made.EdgesArray.All(o => o == e || Utility.Helper.DistanceFromPointToLineSegment(o.Point1.ToPoint2d_Em(), o.Point2.ToPoint2d_Em(), Middle(e)) > 1.5));
            int[] across = Across(made, edge);
            Point2d pick = Middle(edge);

            HostResult result = Host.Run(string.Join("\n", "DTM", "FLIP", ridge + " " + pick.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + pick.Y.ToString(System.Globalization.CultureInfo.InvariantCulture), "*cancel*", ""),
                saved, typeof(MyCommands).Assembly);

            var triangles = DtmManager.Instance.ActiveDtm.Triangles.Values.ToList();
            Assert.DoesNotContain(triangles, t => Has(t, edge.P1) && Has(t, edge.P2));
            Assert.Equal(2, triangles.Count(t => Has(t, across[0]) && Has(t, across[1])));
            var mesh = Drawing.ModelSpace(result).OfType<PolyFaceMesh>().Single();
            Assert.NotEqual(oldMesh, mesh.Handle.Value);
        }

        // Flip with 3D faces drawn up to a longest side of 12 m (the draw options): an edge
        // between a drawn face and a triangle left out for its length is turned as well; the drawn
        // face gives way to the two new ones.
        [Fact]
        public void Flip_NextToATriangleLeftOutForItsLength()
        {
            string file = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out _);
            string saved = Drawing.TempFile(".dwg");
            DtmObject made = null;
            try
            {
                // The options in the first showing of the dialog, the drawing in the second.
                using (new DialogHands(d =>
                {
                    DtmCommandTests.MakeTerrain(d);
                    ((System.Windows.Forms.ComboBox)d.Controls.Find("selectDrawCB", true).Single()).SelectedItem = "3D-Flächen";
                    DialogHands.Click(d, "drawOptionsBtn");
                }).Then<DrawOptions>(o => { o.Controls.OfType<System.Windows.Forms.TextBox>().Single().Text = "12"; ((System.Windows.Forms.Button)o.AcceptButton).PerformClick(); })
                  .Then<DtmNewDialog>(d =>
                {
                    ((System.Windows.Forms.ComboBox)d.Controls.Find("selectDrawCB", true).Single()).SelectedItem = "3D-Flächen";
                    DialogHands.Click(d, "drawBtn");
                    made = DtmManager.Instance.ActiveDtm;
                }))
                    Host.Run(string.Join("\n", "DTM", points, ridge, outer, island, "Beenden", "DTM", "Beenden", "save " + saved, ""), file, typeof(MyCommands).Assembly);

                double Longest(TriangleDtm t) => new[] { t.Point0.DistanceTo(t.Point1), t.Point1.DistanceTo(t.Point2), t.Point2.DistanceTo(t.Point0) }.Max();
                EdgeDtm edge = made.EdgesArray.First(e => Across(made, e) != null &&
                    made.Triangles.Values.Count(t => Has(t, e.P1) && Has(t, e.P2) && Longest(t) > 12) == 1 &&
                    made.EdgesArray.All(o => o == e || Utility.Helper.DistanceFromPointToLineSegment(o.Point1.ToPoint2d_Em(), o.Point2.ToPoint2d_Em(), Middle(e)) > 1.5));
                int[] across = Across(made, edge);
                TriangleDtm drawn = made.Triangles.Values.Single(t => Has(t, edge.P1) && Has(t, edge.P2) && Longest(t) <= 12);
                var drawnCorners = new[] { drawn.Point0, drawn.Point1, drawn.Point2 };
                Point2d pick = Middle(edge);

                HostResult result = Host.Run(string.Join("\n", "DTM", "FLIP", ridge + " " + pick.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + pick.Y.ToString(System.Globalization.CultureInfo.InvariantCulture), "*cancel*", ""),
                    saved, typeof(MyCommands).Assembly);

                var triangles = DtmManager.Instance.ActiveDtm.Triangles.Values.ToList();
                Assert.DoesNotContain(triangles, t => Has(t, edge.P1) && Has(t, edge.P2));
                var faces = Drawing.ModelSpace(result).OfType<Face>().Select(f => new[] { f.GetVertexAt(0), f.GetVertexAt(1), f.GetVertexAt(2) }).ToList();
                // Corners as saved in the drawing: four decimals.
                bool On(Point3d[] f, Point3d c) => f.Any(p => p.DistanceTo(c) < 1e-3);
                Assert.DoesNotContain(faces, f => drawnCorners.All(c => On(f, c)));
                Point3d a = made.Vertices[across[0]], b = made.Vertices[across[1]];
                Assert.Equal(2, faces.Count(f => On(f, a) && On(f, b)));
            }
            finally
            {
                DrawOptions.MaxSideLength = 0;
            }
        }

        static bool Has(TriangleDtm t, int p) => t.P0 == p || t.P1 == p || t.P2 == p;

        static Point2d Middle(EdgeDtm e) => new Point2d((e.Point1.X + e.Point2.X) / 2, (e.Point1.Y + e.Point2.Y) / 2);

        /// <summary>The other two corners of the edge's two triangles, when the edge can be turned (they lie on both sides of it).</summary>
        static int[] Across(DtmObject dtm, EdgeDtm e)
        {
            var pair = dtm.Triangles.Values.Where(t => Has(t, e.P1) && Has(t, e.P2)).ToList();
            if (pair.Count != 2)
                return null;
            int[] other = pair.Select(t => new[] { t.P0, t.P1, t.P2 }.Single(p => p != e.P1 && p != e.P2)).ToArray();
            Point2d a = dtm.Vertices[other[0]].ToPoint2d_Em(), b = dtm.Vertices[other[1]].ToPoint2d_Em();
            bool crosses = Utility.Helper.DoLineSegmentsIntersect(a, b, e.Point1.ToPoint2d_Em(), e.Point2.ToPoint2d_Em());
            bool onRidge = Utility.Helper.DistanceFromPointToLineSegment(Drawing.RidgeStart.ToPoint2d_Em(), Drawing.RidgeEnd.ToPoint2d_Em(), Middle(e)) < 1e-6;
            return crosses && !onRidge ? other : null;
        }
    }
}
