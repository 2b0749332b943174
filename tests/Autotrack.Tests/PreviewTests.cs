using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace Autotrack.Tests
{
    /// <summary>
    /// The vehicle previewed at a picked point; ENTER keeps it on the mark layer, ESC
    /// removes it. The drawing's layers are as before either way.
    /// </summary>
    public class PreviewTests
    {
        static HostResult Preview(string answer)
        {
            TrackTestCommands.VehicleName = "Lastzug (2020)";
            // The answer that follows the point 10,20 decides the outcome: "" acts as ENTER and
            // "*cancel*" as ESC.
            return Host.Run("ATPREVIEW\n10,20\n" + answer + "\n", null,
                typeof(myPlugin).Assembly, typeof(TrackTestCommands).Assembly);
        }

        static string[] Layers(HostResult result)
        {
            var db = result.Document.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var table = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                // Enumerating the layer table yields ObjectIds, so each record is opened in the
                // same transaction to read its name.
                return table.Cast<ObjectId>().Select(id => ((LayerTableRecord)tr.GetObject(id, OpenMode.ForRead)).Name).ToArray();
            }
        }

        [Fact]
        public void Preview_EnterKeepsVehicleOnMarkLayer()
        {
            var result = Preview("");
            var kept = Drawing.ModelSpace(result).Where(e => e.Layer == "123_Track_Zeichnen").ToList();
            // The kept vehicle is made of at least three polylines; on failure, the command output
            // is shown.
            Assert.True(kept.OfType<Polyline>().Count() >= 3, result.Output);
            // The truck's body starts at the picked point plus its front length (1.5).
            var body = kept.OfType<Polyline>().Select(p => p.GeometricExtents).OrderByDescending(x => x.MaxPoint.Y).First();
            Assert.Equal(21.5, body.MaxPoint.Y, 6);
            // The body is centred on the picked x = 10.
            Assert.Equal(10, (body.MinPoint.X + body.MaxPoint.X) / 2, 6);
            // The temporary preview layer is removed after ENTER as well as after ESC.
            Assert.DoesNotContain("TALNORIO_temp_preview_layer", Layers(result));
            // The current layer goes back to "0" after the preview.
            Assert.Equal("0", CurrentLayer(result));
        }

        [Fact]
        public void Preview_EscapeRemovesVehicle()
        {
            var result = Preview("*cancel*");
            // The test draws nothing else, so after ESC model space has to be empty.
            Assert.Empty(Drawing.ModelSpace(result));
            Assert.DoesNotContain("TALNORIO_temp_preview_layer", Layers(result));
        }

        static string CurrentLayer(HostResult result)
        {
            var db = result.Document.Database;
            using (var tr = db.TransactionManager.StartTransaction())
                return ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
        }
    }
}
