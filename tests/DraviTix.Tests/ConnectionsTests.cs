using System.IO;
using System.Linq;
using _draviTix.Models.DrawingData;
using _draviTix.Models.IO;
using _draviTix.Models.NAS.Models.Core;
using _draviTix.ViewModel;
using _draviTix.ViewModel.NASConnectionModels;
using Xunit;

namespace DraviTix.Tests
{
    /// <summary>
    /// 1234NASConnections, on 003's embedded Test_NAS.xml: what the command does between
    /// its windows (declaration, load, chains), with the two WPF windows followed through their
    /// models (LoadSelectionViewModel, NASConnectionViewModel).
    /// </summary>
    public class ConnectionsTests
    {
        static Stream TestFile() => typeof(_draviTix.MyCommands).Assembly.GetManifestResourceStream("_draviTix.Resources.Test_NAS.xml");

        [Fact]
        public void DeclarationLoadAndChainsListedThroughTheViewModel()
        {
            LoadedNAS data;
            using (var stream = TestFile())
            {
                var declaration = XMLDeclarationLoader.LoadDeclaration(stream);
                Assert.Equal("urn:adv:crs:ETRS89_UTM32", declaration.CoordinateSystem);
                Assert.Equal("Testdaten draviTix", declaration.Explanation);
                Assert.Equal(new[] { "AX_Flurstueck:2", "AX_Buchungsstelle:1", "AX_Buchungsblatt:1", "AX_Gebaeude:1",
                    "AX_LagebezeichnungMitHausnummer:1", "AX_Grenzpunkt:2", "AX_PunktortAU:1", "AX_PunktortTA:1", "AX_Strassenverkehr:1", "AX_PTO:1" },
                    declaration.Types.Select(t => t.Key + ":" + t.Value));

                var selection = new LoadSelectionViewModel(declaration);
                selection.LoadNotPredefined();
                Assert.Equal(new[] { "AX_Buchungsstelle", "AX_Buchungsblatt", "AX_LagebezeichnungMitHausnummer", "AX_PTO" },
                    selection.Items.Where(i => i.IsSelected).Select(i => i.Name));
                selection.LoadPredefined();

                stream.Seek(0, SeekOrigin.Begin);
                data = XMLLoader.LoadNASData(stream).Result;
            }
            Assert.Equal(12, data.Nodes.Count);

            var chains = new LoadedNASConnectionChains();
            chains.Initialize(data);
            Assert.Equal(2, chains.TypeChains["AX_Flurstueck → AX_Buchungsstelle → AX_Buchungsblatt"]);
            Assert.Equal(1, chains.TypeChains["AX_PunktortAU → AX_Grenzpunkt"]);
            Assert.Equal(1, chains.TypeChains["AX_Gebaeude → AX_LagebezeichnungMitHausnummer"]);

            var model = new NASConnectionViewModel(data, chains);
            Assert.Equal(12, model.Ids.Count);
            model.SearchText = "0b0";
            Assert.Equal(new[] { "DEHE0000B0000001" }, model.SearchResults);
            model.SelectedSearchResult = model.SearchResults[0];
            model.SelectFromSearchResult();
            Assert.Equal("DEHE0000B0000001", model.SelectedItemId);
            Assert.Equal("AX_Buchungsstelle", model.SelectedType);
            Assert.Equal(new[] { "→ istBestandteilVon DEHE0000BB000001", "← istGebucht DEHE0000F0000001", "← istGebucht DEHE0000F0000002" },
                model.Connections.Select(c => c.Direction + " " + c.Relation + " " + c.Id));
            Assert.Equal(2, model.SelectedChains.Count);
            model.OnClosing();
        }

        /// <summary> Without chains (building them failed) the window still shows the connections. </summary>
        [Fact]
        public void WithoutChainsTheConnectionsStillShow()
        {
            LoadedNAS data;
            using (var stream = TestFile())
                data = XMLLoader.LoadNASData(stream).Result;
            var model = new NASConnectionViewModel(data, null);
            model.SelectedItemId = "DEHE0000GP000001";
            Assert.Equal(new[] { "← istTeilVon DEHE0000PO000001" }, model.Connections.Select(c => c.Direction + " " + c.Relation + " " + c.Id));
            Assert.Empty(model.SelectedChains);
            Assert.Empty(model.TypeChains);
        }

        /// <summary>
        /// What is drawn: predefined types by their flag; other types only while a declaration
        /// let the user choose them (OverrideDrawAll); types never met only under the override.
        /// </summary>
        [Fact]
        public void TypesDrawnFollowTheChoiceAndTheOverride()
        {
            var manager = NASDefinitionManager.Instance;
            bool before = manager.OverrideDrawAll;
            var declaration = new NASDeclaration();
            declaration.Types.Add(new System.Collections.Generic.KeyValuePair<string, int>("AX_Flurstueck", 1));
            declaration.Types.Add(new System.Collections.Generic.KeyValuePair<string, int>("AX_Testtyp", 1));
            var selection = new LoadSelectionViewModel(declaration);
            try
            {
                selection.ToggleLoadAll();
                Assert.All(selection.Items, i => Assert.True(i.IsSelected));
                manager.SetOverrideDrawAll(false);
                Assert.True(manager.GetIsDrawn("AX_Flurstueck"));
                Assert.False(manager.GetIsDrawn("AX_Testtyp"));
                Assert.False(manager.GetIsDrawn("AX_Unbekannt"));
                manager.SetOverrideDrawAll(true);
                Assert.True(manager.GetIsDrawn("AX_Testtyp"));
                Assert.True(manager.GetIsDrawn("AX_Unbekannt"));

                selection.ToggleLoadAll();
                Assert.False(manager.GetIsDrawn("AX_Flurstueck"));
                Assert.False(manager.GetIsDrawn("AX_Testtyp"));
            }
            finally
            {
                selection.LoadPredefined();
                manager.SetOverrideDrawAll(before);
            }
        }
    }
}
