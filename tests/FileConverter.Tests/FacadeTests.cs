using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

// The facade tests call MyCommands on the active drawing outside HostRun's lock.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FileConverter.Tests
{
    /// <summary> What 022 calls: MyCommands.Convert and DrawLandXMLFromFile on the active drawing. </summary>
    public class FacadeTests
    {
        [Fact]
        public void ConvertAndDrawLandXMLFromFile()
        {
            var dir = Samples.NewDir();
            var xml = Samples.Write(dir, "road.xml", Samples.LandXml);
            var r = HostRun.Script();
            var commands = new MyCommands();

            var result = commands.Convert(new ConversionParameters { FullFilePath = xml, SourceType = FileType.LandXML, ExportTypes = { FileType.DA40 } });
            commands.DrawLandXMLFromFile(xml, false);

            Assert.True(result.Success);
            Assert.Equal(Path.Combine(dir, "road-1", "Axis 1.040"), result.Axes.Single().ExportFiles.Single().ExportFilePath);
            Assert.False(File.Exists(Path.Combine(dir, "road-1", "Axis 1.021")));
            Assert.Single(HostRun.Entities(r.Document).OfType<Polyline>().Where(p => p.Layer == "123_LandXML_Import_Axis_1"));
        }

        [Fact]
        public void ConvertWithoutATargetOfItsSourceDoesNothing()
        {
            var dir = Samples.NewDir();
            var xml = Samples.Write(dir, "road.xml", Samples.LandXml);
            HostRun.Script();

            var result = new MyCommands().Convert(new ConversionParameters { FullFilePath = xml, SourceType = FileType.LandXML, ExportTypes = { FileType.LandXML } });

            Assert.False(result.Success);
            Assert.False(Directory.Exists(Path.Combine(dir, "road-1")));
        }
    }
}
