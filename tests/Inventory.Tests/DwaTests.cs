using System.IO;
using System.Linq;
using System.Windows.Forms;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// "DWA-M 150 laden..." converts a DWA-M 150 file into an ISYBAU file and takes that into
    /// the project.
    /// </summary>
    public class DwaTests
    {
        /// <summary> Answers the open dialog (DWA file), then the save dialog (ISYBAU file), then clicks. </summary>
        static void LoadDwa(FormMain form, string dwa, string isybau)
        {
            // Deleted first so that a file found afterwards can only come from this conversion.
            File.Delete(isybau);
            // The second answer is queued only once the open dialog is answered, so the DWA file
            // goes to the open dialog and the ISYBAU file to the save dialog.
            Ui.AnswerFile(dwa, () => Ui.AnswerFile(isybau));
            Ui.Click(form, "DWA-M 150 laden...");
        }

        /// <summary> Clicks OK in every message box; the captions shown go into the list. </summary>
        static Timer AnswerEveryMessageBox(System.Collections.Generic.List<string> captions)
        {
            // A Forms timer ticks on the UI thread, which the message loop of a shown message box
            // keeps running, so the boxes are answered while they block.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // ToList copies the boxes first, because clicking OK closes a form and changes
                // OpenForms during the loop.
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                {
                    captions.Add(box.Text);
                    Ui.Click(box, "OK");
                }
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void DwaFileBecomesMasterAndStatusData()
        {
            string isybau = Path.Combine(Ui.Dir, "dwa.isybau.xml");
            var captions = new System.Collections.Generic.List<string>();
            string[] rows = null;
            Isybau2015.Identifikation id = null;

            // Disposing the timer after Run stops it, so it cannot click boxes in later tests.
            using (AnswerEveryMessageBox(captions))
                InventoryWindow.Run(form =>
                {
                    LoadDwa(form, InventoryWindow.File("dwa.xml"), isybau);
                    id = Manager.Instance.IsybauManager.Identifikation;
                    form.Tabs.SelectedTab = form.TabMain;
                    rows = Enumerable.Range(0, form.DGVMain.RowCount).Select(i => (string)form.DGVMain[0, i].Value).ToArray();
                });

            // The dropped duplicate is reported before the success.
            Assert.Equal(new[] { "", "" }, captions);
            Assert.True(File.Exists(isybau));
            Assert.Equal(new[] { "H1" }, rows);
            var objects = id.Datenkollektive.Stammdatenkollektiv.Single().AbwassertechnischeAnlagen.ToDictionary(a => a.Objektbezeichnung);
            var kante = (Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante)objects["H1"].Auswahlelement;
            // The literals' types must match the properties' types; tuples with different element
            // types never compare equal.
            Assert.Equal(("S1", "S2", "STZ", 300, 42.5), (kante.KnotenZulauf, kante.KnotenAblauf, kante.Material, kante.Profil.Profilbreite, ((Haltung)kante.Auswahlelement).Rohrlaenge));
            // Drainage: the text's kind; none given is mixed.
            Assert.Equal(("KS", "KM", "KM"), (objects["H1"].Entwaesserungsart, objects["S1"].Entwaesserungsart, objects["S2"].Entwaesserungsart));
            Assert.NotNull(objects["S2"].GetSchacht());

            // One status collective per inspection day; per day one upstream and one downstream inspection.
            var zus = id.Datenkollektive.Zustandsdatenkollektiv;
            Assert.Equal(new[] { "ZUS01", "ZUS02" }, zus.Select(z => z.Kennung));
            // A shaft inspection has no direction, hence "S1 " with a trailing space; sorting
            // makes the order of inspections irrelevant.
            Assert.Equal(new[] { "H1 O", "H1 U", "S1 " }, zus[0].InspizierteAbwassertechnischeAnlagens
                .Select(i => i.Objektbezeichnung + " " + i.GetInspektionDirection()).OrderBy(t => t));
            var h1 = (Rohrleitung)zus[0].InspizierteAbwassertechnischeAnlagens.First(i => i.GetInspektionDirection() == "O").OptischeInspektion.Auswahlelement;
            var crack = h1.RZustands[1];
            // The cast to double makes this element's type match the literal 2.0.
            Assert.Equal(("BAB", "B", "A", 12.4, 2.0, 11, 1), (crack.InspektionsKode, crack.Charakterisierung1, crack.Charakterisierung2, crack.Station, (double)crack.Auswahlelement1Numerisch, crack.PositionVon, crack.PositionBis));
            var shaft = (Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten)zus[0].InspizierteAbwassertechnischeAnlagens.Single(i => i.Objektbezeichnung == "S1").OptischeInspektion.Auswahlelement;
            Assert.Equal(("DAB", 1.2), (shaft.KZustands.Single().InspektionsKode, shaft.KZustands.Single().VertikaleLage));
            // Both inspections of film1.mpg are in one film.
            var film = zus[0].Films.Single();
            Assert.Equal(("film1.mpg", 2), (film.Filmname, film.Filmobjekts.Count));
        }

        /// <summary> The same file with a default namespace on its root gives the same objects and inspections. </summary>
        [Fact]
        public void DwaFileInADefaultNamespaceIsConverted()
        {
            string dwa = Path.Combine(Ui.Dir, "dwa-ns.xml");
            // Only the root element gets the namespace; this relies on the file containing "<DATA
            // " with a space.
            File.WriteAllText(dwa, File.ReadAllText(InventoryWindow.File("dwa.xml")).Replace("<DATA ", "<DATA xmlns=\"urn:dwa-m150\" "));
            string isybau = Path.Combine(Ui.Dir, "dwa-ns.isybau.xml");
            Isybau2015.Identifikation id = null;

            // The captions are not checked here, but the boxes must still be clicked for loading
            // to go on.
            using (AnswerEveryMessageBox(new System.Collections.Generic.List<string>()))
                InventoryWindow.Run(form =>
                {
                    LoadDwa(form, dwa, isybau);
                    id = Manager.Instance.IsybauManager.Identifikation;
                });

            var objects = id.Datenkollektive.Stammdatenkollektiv.Single().AbwassertechnischeAnlagen.ToDictionary(a => a.Objektbezeichnung);
            Assert.Equal(new[] { "H1", "S1", "S2" }, objects.Keys.OrderBy(n => n));
            Assert.Equal("S1", ((Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante)objects["H1"].Auswahlelement).KnotenZulauf);
            Assert.Equal(new[] { "ZUS01", "ZUS02" }, id.Datenkollektive.Zustandsdatenkollektiv.Select(z => z.Kennung));
        }

        /// <summary> A file that is not DWA-M 150 is refused with a message; nothing is loaded. </summary>
        [Fact]
        public void OtherXmlIsNotConverted()
        {
            string isybau = Path.Combine(Ui.Dir, "other.isybau.xml");
            var captions = new System.Collections.Generic.List<string>();
            Isybau2015.Identifikation id = null;

            using (AnswerEveryMessageBox(captions))
                InventoryWindow.Run(form =>
                {
                    LoadDwa(form, InventoryWindow.File("network.xml"), isybau);
                    id = Manager.Instance.IsybauManager.Identifikation;
                });

            // A single caption: the error box is shown and no further box follows.
            Assert.Equal(new[] { "Dwa to isybau convert error" }, captions);
            Assert.False(File.Exists(isybau));
            // No identification means nothing was taken into the project.
            Assert.Null(id);
        }
    }
}
