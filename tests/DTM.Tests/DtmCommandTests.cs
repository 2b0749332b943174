using System.Collections.Generic;
using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Utility;
using Xunit;

namespace DTM.Tests
{
    public class DtmCommandTests
    {
        // "DTM" (004's "123Dtm" calls it after its licence check). In the dialog the user
        // renames the horizon, picks the points, the ridge breakline, the outer boundary and the
        // island, triangulates and draws (default: polyface mesh), creates a second horizon and
        // deletes it; "Beenden" closes it and the models are written to the drawing. After save and
        // open, DTM shows the horizon again.
        [Fact]
        public void Dtm_TriangulatesDrawsAndKeepsTheHorizonInTheDrawing()
        {
            string file = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out _);
            string saved = Drawing.TempFile(".dwg");
            DtmObject made = null;
            string reopened = null, reopenedName = null;
            List<string> created = null;
            using (new DialogHands(
                d =>
                {
                    MakeTerrain(d);
                    DialogHands.Click(d, "drawBtn");
                    made = DtmManager.Instance.ActiveDtm;
                    // A second horizon, created and deleted again.
                    DialogHands.Type(d, "dtmNameTB", "Zweiter");
                    DialogHands.Click(d, "createDtmBtn");
                    created = DtmManager.Instance.GetDtmListInfo().Select(i => i.Name).ToList();
                    DialogHands.Click(d, "deleteBtn");
                },
                d =>
                {
                    reopened = DialogHands.Text(d, "dtmNumOfPointsLB");
                    reopenedName = DialogHands.Text(d, "selectDtmCB");
                }))
            {
                HostResult result = Host.Run(string.Join("\n", "DTM", points, ridge, outer, island, "Beenden",
                    "save " + saved, "open " + saved, "DTM", "Beenden", ""), file, typeof(MyCommands).Assembly);

                Assert.NotNull(made);
                Assert.NotEmpty(made.Triangles);
                // The island's grid point 20,10 and the points outside the boundary are gone.
                Assert.All(made.Vertices.Values, v => Assert.InRange(v.X, 1, 39));
                Assert.DoesNotContain(made.Vertices.Values, v => v.X == 20 && v.Y == 10);
                // The ridge is kept as a constraint: no triangle side crosses it.
                Assert.DoesNotContain(made.EdgesArray, e => CrossesRidge(e.Point1, e.Point2));
                Assert.Contains(made.Vertices.Values, v => v.IsEqualTo(Drawing.RidgeStart));

                var mesh = Drawing.ModelSpace(result).OfType<PolyFaceMesh>().Single();
                Assert.Equal("123_DGM_Gelände_Gelaende", mesh.Layer);
                Assert.Equal("Elemente: " + made.Vertices.Count, reopened);
                Assert.Equal(new[] { "Gelaende", "Zweiter" }, created);
                Assert.Equal("Gelaende", reopenedName);
                Assert.Equal(new[] { "Gelaende" }, DtmManager.Instance.GetDtmListInfo().Select(i => i.Name));
                using (var tr = result.Document.Database.TransactionManager.StartTransaction())
                {
                    var nod = (DBDictionary)tr.GetObject(result.Document.Database.NamedObjectsDictionaryId, OpenMode.ForRead);
                    Assert.True(nod.Contains("123DTM"));
                }
            }
        }

        /// <summary>
        /// In the dialog: the new drawing's horizon "dtm1" renamed "Gelaende", then points, ridge,
        /// outer boundary and island picked (the script's next four lines answer the selections),
        /// then triangulated.
        /// </summary>
        internal static void MakeTerrain(DtmNewDialog d)
        {
            DialogHands.Type(d, "dtmNameTB", "Gelaende");
            DialogHands.Click(d, "renameBtn");
            DialogHands.Click(d, "selectPointsBtn");
            DialogHands.Click(d, "selectBreaklinesBtn");
            DialogHands.Click(d, "outerBoundaryBtn");
            DialogHands.Click(d, "innerBoundaryBtn");
            DialogHands.Click(d, "triangulateBtn");
        }

        static bool CrossesRidge(Point3d a, Point3d b)
        {
            Point2d r0 = Drawing.RidgeStart.ToPoint2d_Em(), r1 = Drawing.RidgeEnd.ToPoint2d_Em();
            double Side(Point2d p, Point2d q, Point3d s) => (q.X - p.X) * (s.Y - p.Y) - (q.Y - p.Y) * (s.X - p.X);
            double s1 = Side(r0, r1, a), s2 = Side(r0, r1, b);
            double s3 = Side(a.ToPoint2d_Em(), b.ToPoint2d_Em(), new Point3d(r0.X, r0.Y, 0)), s4 = Side(a.ToPoint2d_Em(), b.ToPoint2d_Em(), new Point3d(r1.X, r1.Y, 0));
            return s1 * s2 < -1e-9 && s3 * s4 < -1e-9;
        }
    }
}
