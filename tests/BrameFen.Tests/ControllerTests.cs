using System.Linq;
using System.Text.RegularExpressions;
using AcadHost;
using BrameFen.CADModels;
using Xunit;

namespace BrameFen.Tests
{
    /// <summary>
    /// The sewage network editor's controller as 004's commands start it
    /// (ControllerTestCommands). Under Mono a session runs up to its first WPF window, whose
    /// construction fails; the controller catches that and ends the session. A longitudinal section
    /// in the C123Yard stand-in counts the section updates a session ends (its Cleanup), so a second
    /// start refused as "already running" (a message, no update ended) shows.
    /// </summary>
    public class ControllerTests
    {
        static readonly System.Reflection.Assembly Plugin = typeof(ControllerTestCommands).Assembly;
        const string Section = "CPKSDRAW\nCPKSLSDATA\n0;TERR_0\n";
        const string NewNetwork = "CPKSNEW\n11\n\n\n\n2d\n";

        static int Updates() => C123Yard.Yard.Drawing.Sects.Single().Updates;

        [Fact]
        public void NewNetworkSessionEndsAtThePathTypeWindowWithoutANetwork()
        {
            var run = Host.Run(Section + "CPKSCNEW\nCPKSCNEW\n", null, Plugin);

            Assert.DoesNotContain("Dialog", run.Output);
            Assert.Equal(2, Updates());
            Assert.Empty(new DwgDataManager(run.Document).NetworksInfo);
        }

        [Fact]
        public void EditSessionSaysWhenNoNetworkIsStoredAndEndsAtTheNetworkChoice()
        {
            // no network: "No networks are found." (answered); then one stored: the choice window
            var run = Host.Run(Section + "CPKSCEDIT\nOK\n" + NewNetwork + "CPKSCEDIT\nCPKSCEDIT\n", null, Plugin);

            Assert.Single(Regex.Matches(run.Output, "Dialog \"\": OK"));
            Assert.Equal(3, Updates());
        }

        [Fact]
        public void RefreshAllLSRedrawsTheSectionsOfEveryStoredNetwork()
        {
            Host.Run("CPKSDRAW\n" + NewNetwork + "CPLSNEW\nCPKSCRAISE\nCPKSCREFRESH\n", null, Plugin);

            // the raised second shaft's cover (100.5 before) in the section's terrain
            var terrain = C123Yard.Yard.Drawing.Sects.Single().Terrains.Single();
            Assert.Equal(new double[] { 101.5, 101, 99.5, 98.5 }, terrain.Vertices.Select(v => v.dZ));
        }
    }
}
