using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using BrameFen.CADModels.MainPathCreator;
using BrameFen.CADModels.MainPathCreator.PathFromBlocks;
using CadPlugin.Common;
using CadPlugin.RenlaTro.SewageElements;
using Xunit;

namespace BrameFen.Tests
{
    /// <summary>
    /// A new network from existing blocks: the SCHACHT blocks CPKSBLOCKSDRAW draws
    /// (FromBlocksTestCommands) read as LoadedBlocks and their attributes mapped to shaft data by
    /// SewageElementPropertiesAssigner, with the mapping the attribute window (WPF) would fill in
    /// its model; and the template block prompt. MainPathBlocks' picking loop runs only after that
    /// window, so the network itself is not made here.
    /// </summary>
    public class FromBlocksTests
    {
        static readonly System.Reflection.Assembly Plugin = typeof(FromBlocksTestCommands).Assembly;

        /// <summary> The mapping as its window leaves it: a combination and a tag for each field. </summary>
        static AttributesAssignModel Mapping(AttributeCombination combo, string dmp = "", string smp = "", string depth = "",
            string pipeIn = "", string pipeOut = "", string diameter = "")
        {
            var model = new AttributesAssignModel();
            model.Combo = combo;
            model.Name = "NAME";
            model.DMP = dmp;
            model.SMP = smp;
            model.Depth = depth;
            model.PipeIn = pipeIn;
            model.PipeOut = pipeOut;
            model.Diameter = diameter;
            return model;
        }

        /// <summary> The drawing's SCHACHT blocks, each mapped to a shaft. </summary>
        static Shaft[] Shafts(AttributesAssignModel mapping)
        {
            var doc = Host.Run("CPKSBLOCKSDRAW\n", null, Plugin).Document;
            var assigner = new SewageElementPropertiesAssigner(mapping);
            using (var tw = doc.StartTransaction())
            {
                var ms = tw.GetObjectRead<BlockTableRecord>(tw.GetObjectRead<BlockTable>(doc.Database.BlockTableId)[BlockTableRecord.ModelSpace]);
                return ms.Cast<ObjectId>().Where(id => tw.GetObjectRead<BlockReference>(id) != null).Select(id =>
                {
                    var block = new LoadedBlock(id);
                    block.Initialize(tw);
                    var shaft = new Shaft();
                    assigner.AssignShaft(block, shaft);
                    return shaft;
                }).ToArray();
            }
        }

        [Fact]
        public void ShaftTakesItsNameHeightsAndDiameterFromTheNumbersInItsAttributes()
        {
            var shafts = Shafts(Mapping(AttributeCombination.DmpSmp, dmp: "DECKEL", smp: "SOHLE", diameter: "DN"));

            Assert.Equal(new[] { "SA1", "SA2", "SA3" }, shafts.Select(s => s.Name));
            // "H=101.5m" read as 101.5, at the block's position
            Assert.Equal(new MyUtilities.Geometry.Point3d(0, 0, 101.5), shafts[0].CenterDMP);
            Assert.Equal(new MyUtilities.Geometry.Point3d(60, 10, 97.25), shafts[2].CenterSMP);
            Assert.Equal(3, shafts[0].TotalDepth, 9);
            // "DN 1.2": the cover 80 % of it; "n/a" leaves the default diameter
            Assert.Equal(1.2, shafts[0].Diameter, 9);
            Assert.Equal(0.96, shafts[0].DiameterCover, 9);
            Assert.Equal(BrameFen.KsoptDefaults.Current.ShaftDiameter, shafts[1].Diameter);
        }

        [Fact]
        public void DepthWithTheCoverOrTheBottomGivesTheOtherHeight()
        {
            var fromCover = Shafts(Mapping(AttributeCombination.DmpDepth, dmp: "DECKEL", smp: "SOHLE", depth: "TIEFE"))[1];
            Assert.Equal(new MyUtilities.Geometry.Point3d(30, 0, 101), fromCover.CenterDMP);
            Assert.Equal(98.5, fromCover.CenterSMP.Z, 9);
            Assert.Equal(2.5, fromCover.TotalDepth, 9);

            var fromBottom = Shafts(Mapping(AttributeCombination.SmpDepth, dmp: "DECKEL", smp: "SOHLE", depth: "TIEFE"))[0];
            Assert.Equal(new MyUtilities.Geometry.Point3d(0, 0, 98.5), fromBottom.CenterSMP);
            Assert.Equal(101.7, fromBottom.CenterDMP.Z, 9);
            Assert.Equal(3.2, fromBottom.TotalDepth, 9);
        }

        [Fact]
        public void PipeHeightInsideTheShaftIsKeptAndOneOutsideOrUnreadFallsBackToTheBottom()
        {
            var shafts = Shafts(Mapping(AttributeCombination.DmpSmp, dmp: "DECKEL", smp: "SOHLE", pipeIn: "ZULAUF", pipeOut: "ABLAUF"));

            Assert.Equal(99, shafts[0].PipeInHeight);
            Assert.Equal(98.5, shafts[0].PipeOutHeight);   // 97: below the bottom
            Assert.Equal(98.4, shafts[1].PipeInHeight);
            Assert.Equal(98, shafts[1].PipeOutHeight);     // "1.2.3": no number
            Assert.Equal(97.25, shafts[2].PipeInHeight);   // empty
        }

        [Fact]
        public void PipeRunsFromTheStartShaftsOutletToTheEndShaftsInletAndTakesItsName()
        {
            var shafts = Shafts(Mapping(AttributeCombination.DmpSmp, dmp: "DECKEL", smp: "SOHLE", pipeIn: "ZULAUF", pipeOut: "ABLAUF"));
            var pipe = new Pipe();
            new SewageElementPropertiesAssigner(null).AssignPipe(shafts[0], shafts[1], pipe);

            Assert.Equal("SA1", pipe.Name);
            var segment = pipe.Segments.Single();
            Assert.Equal(new MyUtilities.Geometry.Point3d(0, 0, 98.5), segment.Start);
            Assert.Equal(new MyUtilities.Geometry.Point3d(30, 0, 98.4), segment.End);
        }

        [Fact]
        public void TemplatePromptTakesOnlyABlockAndItsAttributeWindowStopsTheLoadingUnderMono()
        {
            // handle 31 is the line, 19 the first block
            var run = Host.Run("CPKSBLOCKSDRAW\nCPKSBLOCKSTEMPLATE\n31\n19\nCPKSBLOCKSTEMPLATE\n*cancel*\n", null, Plugin);

            Assert.Contains("Not a Block!\nSelect Block: 19\nTemplate: 19", run.Output);
            Assert.Contains("Template: none", run.Output);
            // AssignAttributeDefinitions then shows the WPF window AttributesAssign, which does not run under Mono
            Assert.Contains("TypeLoadException", run.Output);
            Assert.DoesNotContain("Mapping:", run.Output);
        }
    }
}
