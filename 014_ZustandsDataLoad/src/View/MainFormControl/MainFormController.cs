using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using Isybau2015.ReferenceTables.G;
using ZustandsDataLoad.Model;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes;
using ZustandsDataLoad.View.DamageSelectionControl;
using ZustandsDataLoad.View.ExportCSV;
using ZustandsDataLoad.View.ExportCSV.Model.Export;
using ZustandsDataLoad.View.ExportCSV.ViewModel;
using ZustandsDataLoad.View.ObjectDamagesDataControl;
using RKlassifizierung = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten.RZustands.Klassifizierung;
using KKlassifizierung = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustands.Klassifizierung;
using RK = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten.RZustands.Klassifizierungs;
using KK = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustands.Klassifizierungs;

namespace ZustandsDataLoad
{
    /// <summary> The damage calculator as its callers hold it. </summary>
    public interface IDamageCalculator
    {
        void LoadIdentifikation(Isybau2015.Identifikation ident, string fileName, DamageCalculatorFacadeData data);
    }

    /// <summary>
    /// Drives MainForm: classifies and assesses the inspected objects (all of the Identifikation,
    /// or those of the facade data), writes the classes and the assessment back into the ISYBAU
    /// status data, and offers the CSV export.
    /// </summary>
    public class MainFormController : IDamageCalculator
    {
        readonly MainForm view;
        readonly DamageSelectionController selection;
        ZustandsDataManager manager;
        readonly DisplayData exportData = new DisplayData();

        /// <summary> dataGiven: the objects come from the caller (else all of the Identifikation). </summary>
        public MainFormController(MainForm v, bool dataGiven)
        {
            view = v;
            DataGiven = dataGiven;
            selection = new DamageSelectionController(view, new ObjectDamagesDataController(view.ObjectDamagesDataView));
            view.ButtonExport.Click += (_, __) => ShowExport();
            view.ButtonClose.Click += (_, __) => view.Close();

            ClassificationManager.MaterialKodeRequired += AskMaterial;
            // The event is static and would keep this controller alive after the form closes.
            // Unsubscribing on close stops material queries from going to a closed form.
            view.FormClosed += (_, __) => ClassificationManager.MaterialKodeRequired -= AskMaterial;
        }

        public bool DataGiven { get; private set; }

        public void LoadIdentifikation(Isybau2015.Identifikation ident, string fileName, DamageCalculatorFacadeData data)
        {
            // Without facade data, or when its StatusObjects is null, every inspected object of
            // every status collective is taken.
            IEnumerable<InspizierteAbwassertechnischeAnlagen> objects = data?.StatusObjects
                ?? ident.Datenkollektive.Zustandsdatenkollektiv.SelectMany(z => z.InspizierteAbwassertechnischeAnlagens);

            // A new manager is built on each load, so nothing from an earlier file carries over
            // into the calculation.
            manager = new ZustandsDataManager(new IsybauStatusWrapper(ident, objects));
            manager.ProcessData();
            Calculator.CalculateData(manager.Pipes);
            Calculator.CalculateData(manager.Schachts);

            // This runs after both calculations because WriteBack reads the damages' points and
            // classes and the object's Beurteilung.
            foreach (var o in manager.Pipes.Concat(manager.Schachts))
                WriteBack(o);

            // The export rows are rebuilt on every load. Without the Clear, a second file would be
            // appended to the first.
            exportData.AllObjects.Clear();
            // Pipes and shafts are paired by index, and the shorter list leaves nulls. For
            // example, 3 pipes and 1 shaft give 3 rows, and rows 2 and 3 have Shaft null.
            int n = Math.Max(manager.Pipes.Count, manager.Schachts.Count);
            for (int i = 0; i < n; i++)
                exportData.AllObjects.Add(new SinglePair
                {
                    Pipe = i < manager.Pipes.Count ? new SingleSewageObject(manager.Pipes[i]) : null,
                    Shaft = i < manager.Schachts.Count ? new SingleSewageObject(manager.Schachts[i]) : null,
                });

            view.Text = "Zustandsklassifizierung " + fileName;
            selection.LoadData(manager);
        }

        /// <summary> The classes of each damage and the object's assessment, as automatic values of the status data. </summary>
        static void WriteBack(SewageObject o)
        {
            // Each damage gets a new Klassifizierung that replaces the old one. A category whose
            // flag is false stays unset in it.
            foreach (var pd in o.ProcessingDamages)
            {
                Damage d = pd.DamageObject;
                if (d is DamagePipe p)
                {
                    var r = p.RZustand;
                    // The cast requires a DamagePipe to carry a BewertungPipe, otherwise it throws
                    // InvalidCastException.
                    var b = (BewertungPipe)p.Bewertung;
                    var k = new RKlassifizierung(r) { MaxSZeAuto = p.PointsSZe, MaxSKeAuto = p.KlassSKe };
                    if (p.Dichtheit) k.Dichtheit = new RK.Dichtheit(k) { SZDeAuto = b.EinzelschadenszahlSZe.Dichteit, SKDeAuto = b.EinzelschadensklasseSKe.Dichteit };
                    if (p.Standsicherheit) k.Standsicherheit = new RK.Standsicherheit(k) { SZSeAuto = b.EinzelschadenszahlSZe.Standsicherheit, SKSeAuto = b.EinzelschadensklasseSKe.Standsicherheit };
                    if (p.Betriebssicherheit) k.Betriebssicherheit = new RK.Betriebssicherheit(k) { SZBeAuto = b.EinzelschadenszahlSZe.Betriebssicherheit, SKBeAuto = b.EinzelschadensklasseSKe.Betriebssicherheit };
                    r.Klassifizierung = k;
                }
                else if (d is DamageShaft s)
                {
                    var kz = s.KZustand;
                    // The same rule holds here: a DamageShaft must carry a BewertungSchacht.
                    var b = (BewertungSchacht)s.Bewertung;
                    var k = new KKlassifizierung(kz) { MaxSZeAuto = s.PointsSZe, MaxSKeAuto = s.KlassSKe };
                    if (s.Dichtheit) k.Dichtheit = new KK.Dichtheit(k) { SZDeAuto = b.EinzelschadenszahlSZe.Dichteit, SKDeAuto = b.EinzelschadensklasseSKe.Dichteit };
                    if (s.Standsicherheit) k.Standsicherheit = new KK.Standsicherheit(k) { SZSeAuto = b.EinzelschadenszahlSZe.Standsicherheit, SKSeAuto = b.EinzelschadensklasseSKe.Standsicherheit };
                    if (s.Betriebssicherheit) k.Betriebssicherheit = new KK.Betriebssicherheit(k) { SZBeAuto = b.EinzelschadenszahlSZe.Betriebssicherheit, SKBeAuto = b.EinzelschadensklasseSKe.Betriebssicherheit };
                    kz.Klassifizierung = k;
                }
            }

            // The governing damage is the one with the highest SZe, and on a tie the first in
            // order wins. With no damages it is null, and so is MassgebenderSchaden.
            var worst = o.ProcessingDamages.Select(pd => pd.DamageObject).OrderByDescending(d => d.PointsSZe).FirstOrDefault();
            var element = o.InspizierteAbwasser.OptischeInspektion.Auswahlelement;
            // The assessment the object has is updated, so that a manual class entered stays.
            if (element is Rohrleitung rohr)
            {
                var bw = rohr.Bewertung ?? (rohr.Bewertung = new Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Bewertung(rohr));
                // The date is set to today on every load, even when the values stay the same.
                bw.Bewertungsdatum = DateTime.Today;
                bw.KlasseAutomatisch = o.Beurteilung.Objektklasse;
                bw.ZahlVorlaeufig = o.Beurteilung.VorflaufigeObjektzahl;
                bw.Zusatzpunkte = o.Beurteilung.Zusatzpunkte;
                bw.ZahlEndgueltig = o.Beurteilung.endgultige;
                bw.MassgebenderSchaden = worst?.Kode;
            }
            else if (element is Knoten knoten)
            {
                var bw = knoten.Bewertung ?? (knoten.Bewertung = new Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Bewertung(knoten));
                bw.Bewertungsdatum = DateTime.Today;
                bw.KlasseAutomatisch = o.Beurteilung.Objektklasse;
                bw.ZahlVorlaeufig = o.Beurteilung.VorflaufigeObjektzahl;
                bw.Zusatzpunkte = o.Beurteilung.Zusatzpunkte;
                bw.ZahlEndgueltig = o.Beurteilung.endgultige;
                bw.MassgebenderSchaden = worst?.Kode;
            }
        }

        void ShowExport()
        {
            // The export handlers belong to this dialog and are disposed with it. They read
            // exportData as it was filled by the last load.
            using (var export = new ExportView(exportData))
            {
                var csv = new ExportCSV(";");
                export.ExportStations += () => Save(file => csv.PerformExportDamages(file, exportData));
                export.ExportObjects += () => Save(file => csv.PerformExportObjects(file, exportData));
                export.ShowDialog(view);
            }
        }

        static void Save(Action<string> write)
        {
            // If the dialog is cancelled, write is not called and nothing is written.
            using (var dialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv", DefaultExt = "csv" })
                if (dialog.ShowDialog() == DialogResult.OK)
                    write(dialog.FileName);
        }

        /// <summary> Asks for the material of a pipe whose material has no bending class (BAA). </summary>
        void AskMaterial(ObjectStringRequiredEventArgs e)
        {
            using (var f = new Form { Text = "Material " + e.ObjectName, Width = 320, Height = 130, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                var combo = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
                // The choices are the keys of G102.
                combo.Items.AddRange(G102.Instance.Values.Select(v => (object)v.Key).ToArray());
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                f.Controls.Add(combo);
                f.Controls.Add(ok);
                f.AcceptButton = ok;
                // Cancel leaves e.Result as it was. OK with nothing selected sets it to null.
                if (f.ShowDialog(view) == DialogResult.OK)
                    e.Result = combo.SelectedItem as string;
            }
        }
    }
}
