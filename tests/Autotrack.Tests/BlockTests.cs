using System;
using System.IO;
using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace Autotrack.Tests
{
    /// <summary>
    /// "Profil": the vehicle's block drawing from the installed vehicle blocks folder (Common
    /// Files\TALNORIO Blöcke\Vehicles; under Mono Common Files is the root) is inserted with the
    /// vehicle's measures as attributes and dragged into place.
    /// </summary>
    public class BlockTests
    {
        static readonly string Folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\TALNORIO Blöcke\\Vehicles\\";

        // Without a block drawing for the vehicle (the installed one set aside, as for a vehicle of
        // the user's own) a message box tells so (answered OK), and nothing is inserted.
        [Fact]
        public void Profile_WithoutBlockDrawingWarnsAndInsertsNothing()
        {
            string file = Folder + "Pkw (2020).dwg";
            File.Move(file, file + ".kept");
            try
            {
                TrackTestCommands.VehicleName = "Pkw (2020)";
                var result = Host.Run("ATBLOCK\nOK\n", null, typeof(myPlugin).Assembly, typeof(TrackTestCommands).Assembly);
                Assert.Contains("Dialog \"\": OK", result.Output);
                Assert.Empty(Drawing.ModelSpace(result));
            }
            finally
            {
                File.Move(file + ".kept", file);
            }
        }

        [Fact]
        public void Profile_InsertsVehicleBlockWithMeasures()
        {
            TrackTestCommands.VehicleName = "Lkw (2020)";
            var result = Host.Run("ATBLOCK\n30,40\n", null, typeof(myPlugin).Assembly, typeof(TrackTestCommands).Assembly);
            var br = Drawing.ModelSpace(result).OfType<BlockReference>().Single();
            Assert.Equal(new Point3d(30, 40, 0), br.Position);
            using (var tr = result.Document.Database.TransactionManager.StartTransaction())
            {
                Assert.Equal("Lkw (2020)", ((BlockTableRecord)tr.GetObject(br.BlockTableRecord, OpenMode.ForRead)).Name);
                var values = br.AttributeCollection.Cast<ObjectId>().Select(id => (AttributeReference)tr.GetObject(id, OpenMode.ForRead))
                    .ToDictionary(a => a.Tag, a => a.TextString);
                Assert.Equal("5.30", values["WB"]);
                Assert.Equal("9.50", values["L"]);
                // A box truck's coupling lies behind its rear axle: T is the distance behind.
                Assert.Equal("3.10", values["T"]);
            }
        }
    }
}
