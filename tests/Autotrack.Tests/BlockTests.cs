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
    /// Job 2, "Profil": the vehicle's block drawing from the vehicle blocks folder (Common Files
    /// \TALNORIO Blöcke\Vehicles; under Mono Common Files is the root) is inserted with the
    /// vehicle's measures as attributes and dragged into place.
    /// </summary>
    public class BlockTests
    {
        static readonly string Folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\TALNORIO Blöcke\\Vehicles\\";

        // Without a block drawing for the vehicle a message box tells so (answered OK), and
        // nothing is inserted.
        [Fact]
        public void Profile_WithoutBlockDrawingWarnsAndInsertsNothing()
        {
            TrackTestCommands.VehicleName = "Pkw (2020)";
            var result = Host.Run("ATBLOCK\nOK\n", null, typeof(myPlugin).Assembly, typeof(TrackTestCommands).Assembly);
            Assert.Contains("Dialog \"\": OK", result.Output);
            Assert.Empty(Drawing.ModelSpace(result));
        }

        [Fact]
        public void Profile_InsertsVehicleBlockWithMeasures()
        {
            string file = Folder + "Lkw (2020).dwg";
            bool made = !Directory.Exists(Folder);
            Directory.CreateDirectory(Folder);
            if (File.Exists(file))
                File.Move(file, file + ".kept");
            try
            {
                using (var db = new Database(true, true))
                {
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        var ms = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                        foreach (Entity e in new Entity[]
                        {
                            new Line(new Point3d(-1.275, 1.5, 0), new Point3d(1.275, 1.5, 0)),
                            new AttributeDefinition(new Point3d(0, 0, 0), "", "WB", "WB", ObjectId.Null) { Height = 0.5 },
                            new AttributeDefinition(new Point3d(0, -1, 0), "", "L", "L", ObjectId.Null) { Height = 0.5 },
                            new AttributeDefinition(new Point3d(0, -2, 0), "", "T", "T", ObjectId.Null) { Height = 0.5 },
                        })
                        {
                            ms.AppendEntity(e);
                            tr.AddNewlyCreatedDBObject(e, true);
                        }
                        tr.Commit();
                    }
                    db.SaveAs(file, DwgVersion.Current);
                }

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
            finally
            {
                File.Delete(file);
                if (File.Exists(file + ".kept"))
                    File.Move(file + ".kept", file);
                if (made)
                    Directory.Delete(Folder.TrimEnd('\\').Replace("\\Vehicles", ""), true);
            }
        }
    }
}
