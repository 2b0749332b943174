using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten;
using Xunit;
using ZustandsDataLoad;
using SKnoten = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knoten;
using IKnoten = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten;
using KZustand = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustand;

namespace Inventory.Tests
{
    /// <summary> The damage calculator (014) on the status data of one pipe and one shaft. </summary>
    public class ClassificationTests
    {
        /// <summary>
        /// Pipe H1 (sewage, material of the inspection), inspected downstream 0 – 24.5 m with a crack
        /// BAB B A 4 mm at 3.5 m; shaft S1 with a DAB at 1.2 m.
        /// </summary>
        internal static Identifikation Network(string material = "STZ")
        {
            var id = new Identifikation();
            var stamm = id.AddMainData("STA01");
            var h1 = new AbwassertechnischeAnlagen(stamm) { Objektbezeichnung = "H1", Objektart = 1 };
            h1.Auswahlelement = new Kante(h1) { KantenTyp = 0 };
            stamm.AbwassertechnischeAnlagen.Add(h1);
            var s1 = new AbwassertechnischeAnlagen(stamm) { Objektbezeichnung = "S1", Objektart = 2 };
            s1.Auswahlelement = new SKnoten(s1) { KnotenTyp = 0 };
            s1.Umweltparameter = new Umweltparameter(s1) { Wasserschutzzone = 3 };
            stamm.AbwassertechnischeAnlagen.Add(s1);

            var zus = id.AddStatusData("ZUS01");
            var pipe = new InspizierteAbwassertechnischeAnlagen(zus) { Objektbezeichnung = "H1", Anlagentyp = 1 };
            var opt = new OptischeInspektion(pipe) { Inspektionsdatum = new DateTime(2016, 5, 4) };
            var rohr = new Rohrleitung(opt) { Inspektionsrichtung = "O", Inspektionslaenge = 24.5 };
            rohr.RGrunddaten = new RGrunddaten(rohr) { Material = material, Kanalart = "KS" };
            rohr.RZustands.Add(new RZustand(rohr) { Station = 0, InspektionsKode = "BCD" });
            rohr.RZustands.Add(new RZustand(rohr) { Station = 3.5, InspektionsKode = "BAB", Charakterisierung1 = "B", Charakterisierung2 = "A", Auswahlelement1Numerisch = 4.0 });
            rohr.RZustands.Add(new RZustand(rohr) { Station = 24.5, InspektionsKode = "BCE" });
            opt.Auswahlelement = rohr;
            pipe.OptischeInspektion = opt;
            zus.InspizierteAbwassertechnischeAnlagens.Add(pipe);

            var shaft = new InspizierteAbwassertechnischeAnlagen(zus) { Objektbezeichnung = "S1", Anlagentyp = 3 };
            var sopt = new OptischeInspektion(shaft) { Inspektionsdatum = new DateTime(2016, 5, 4) };
            var knoten = new IKnoten(sopt);
            knoten.KZustands.Add(new KZustand(knoten) { VertikaleLage = 1.2, InspektionsKode = "DAB", Charakterisierung1 = "A", Schachtbereich = "F" });
            sopt.Auswahlelement = knoten;
            shaft.OptischeInspektion = sopt;
            zus.InspizierteAbwassertechnischeAnlagens.Add(shaft);
            return id;
        }

        [Fact]
        public void ClassifiesShowsAndExportsObjects()
        {
            Identifikation id = Network();
            var zus = id.Datenkollektive.Zustandsdatenkollektiv[0];
            string csv = Path.Combine(Ui.Dir, "objects.csv"), damagesCsv = Path.Combine(Ui.Dir, "damages.csv");
            File.Delete(csv);
            File.Delete(damagesCsv);
            string[] objects = null, damages = null;

            Ui.Answer<MainForm>(form =>
            {
                objects = form.DGVObjects.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[3].Value).ToArray();
                form.DGVObjects.CurrentCell = form.DGVObjects[0, 0];
                damages = form.DGVDamages.Rows.Cast<DataGridViewRow>()
                    .Select(r => string.Join(" ", Enumerable.Range(0, 11).Select(c => r.Cells[c].Value))).ToArray();
                Ui.Answer("ExportView", export =>
                {
                    Ui.AnswerFile(damagesCsv);
                    Ui.Click(export, "Einzelschadensklasse");
                    for (int i = 0; i < 5; i++) // the first file answer ends before the next dialog
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(50);
                    }
                    Ui.AnswerFile(csv);
                    Ui.Click(export, "Objektschadensklasse");
                    Ui.Click(export, "Close");
                });
                form.ButtonExport.PerformClick();
                form.Close();
            });
            Ui.Modal(() => DamageCalculatorFacade.RunCalculationsModal(id, new DamageCalculatorFacadeData { StatusObjects = zus.InspizierteAbwassertechnischeAnlagens }));

            Assert.Equal(new[] { "H1 3" }, objects);
            // Control codes are listed but not classified; the crack: D 3, S 3 (4 mm), B not rated;
            // SZe 200 + 30 (sewage) = 230.
            Assert.Equal(new[] { "0 BCD   0      ", "3.5 BAB B A 4 MILIMETER 3 3  230 3", "24.5 BCE   0      " }, damages);

            var bab = ((Rohrleitung)zus.InspizierteAbwassertechnischeAnlagens[0].OptischeInspektion.Auswahlelement).RZustands[1];
            Assert.Equal(3, bab.Klassifizierung.Dichtheit.SKDeAuto);
            Assert.Equal(230, bab.Klassifizierung.MaxSZeAuto);
            Assert.Null(bab.Klassifizierung.Betriebssicherheit);
            var bewertung = ((Rohrleitung)zus.InspizierteAbwassertechnischeAnlagens[0].OptischeInspektion.Auswahlelement).Bewertung;
            Assert.Equal(3, bewertung.KlasseAutomatisch);
            Assert.Equal("BAB", bewertung.MassgebenderSchaden);
            // The shaft in protection zone II: DAB A gets its classes and the zone's points.
            var shaftBewertung = ((IKnoten)zus.InspizierteAbwassertechnischeAnlagens[1].OptischeInspektion.Auswahlelement).Bewertung;
            Assert.True(shaftBewertung.ZahlEndgueltig > 250);

            string[] lines = File.ReadAllLines(csv);
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("H1;04.05.2016;3;", lines[0]);
            Assert.StartsWith("S1;04.05.2016;", lines[1]);
            // One line per damage (station, D, S, B, SKe); control codes count 0.
            Assert.Equal(new[] { "H1;04.05.2016;0;0;0;0;0", "H1;04.05.2016;3.5;3;3;0;3", "H1;04.05.2016;24.5;0;0;0;0" },
                File.ReadAllLines(damagesCsv).Take(3));
        }
    
        /// <summary>
        /// BAA (deformation) needs the pipe's bending class: a material without one is asked for
        /// (MaterialKodeRequired) and written back; a soft pipe deformed 8 % is S 3, B 1. An answer
        /// without a bending class stops the classification.
        /// </summary>
        [Fact]
        public void DeformationAsksForTheMaterial()
        {
            Identifikation id = Network(material: "XX");
            var zus = id.Datenkollektive.Zustandsdatenkollektiv[0];
            var rohr = (Rohrleitung)zus.InspizierteAbwassertechnischeAnlagens[0].OptischeInspektion.Auswahlelement;
            var baa = rohr.RZustands[1];
            baa.InspektionsKode = "BAA";
            baa.Charakterisierung1 = "A";
            baa.Charakterisierung2 = null;
            baa.Auswahlelement1Numerisch = 8.0;

            string answer = "PVC";
            ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.StringRequiredDelegate ask = e => e.Result = answer;
            ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.ClassificationManager.MaterialKodeRequired += ask;
            try
            {
                var manager = new ZustandsDataLoad.Model.ZustandsDataManager(new ZustandsDataLoad.Model.IsybauStatusWrapper(id, zus.InspizierteAbwassertechnischeAnlagens));
                manager.ProcessData();
                ZustandsDataLoad.Model.Calculator.CalculateData(manager.Pipes);
                var damage = manager.Pipes[0].ProcessingDamages.Single().DamageObject;
                Assert.Equal("PVC", rohr.RGrunddaten.Material);
                Assert.Equal(3, damage.Klassifizierung.Standsicherheit);
                Assert.Equal(1, damage.Klassifizierung.Betriebssicherheit);
                Assert.False(damage.Dichtheit);

                rohr.RGrunddaten.Material = "XX";
                answer = "YY";
                manager.ProcessData();
                Assert.Throws<IsybauException>(() => ZustandsDataLoad.Model.Calculator.CalculateData(manager.Pipes));
            }
            finally
            {
                ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.ClassificationManager.MaterialKodeRequired -= ask;
            }
        }

        /// <summary>
        /// Another obstacle (BBE) of Ch1 D is rated for leak tightness as well (class 3); 10 % of
        /// the cross section is operational safety class 2.
        /// </summary>
        [Fact]
        public void ObstacleOfCh1DIsClassifiedForLeakTightness()
        {
            Identifikation id = Network();
            var zus = id.Datenkollektive.Zustandsdatenkollektiv[0];
            var bbe = ((Rohrleitung)zus.InspizierteAbwassertechnischeAnlagens[0].OptischeInspektion.Auswahlelement).RZustands[1];
            bbe.InspektionsKode = "BBE";
            bbe.Charakterisierung1 = "D";
            bbe.Charakterisierung2 = null;
            bbe.Auswahlelement1Numerisch = 10.0;

            var manager = new ZustandsDataLoad.Model.ZustandsDataManager(new ZustandsDataLoad.Model.IsybauStatusWrapper(id, zus.InspizierteAbwassertechnischeAnlagens));
            manager.ProcessData();
            ZustandsDataLoad.Model.Calculator.CalculateData(manager.Pipes);

            var damage = manager.Pipes[0].ProcessingDamages.Single().DamageObject;
            Assert.True(damage.Dichtheit);
            Assert.Equal(3, damage.Klassifizierung.Dichteit);
            Assert.Equal(2, damage.Klassifizierung.Betriebssicherheit);
        }

        /// <summary>
        /// A joint displaced (BAJ B) by 25 mm is leak-tightness class 3: the bands run at 10, 20,
        /// 30 and 50 mm.
        /// </summary>
        [Fact]
        public void DisplacedJointIsClassifiedByItsDisplacementBand()
        {
            Identifikation id = Network();
            var zus = id.Datenkollektive.Zustandsdatenkollektiv[0];
            var baj = ((Rohrleitung)zus.InspizierteAbwassertechnischeAnlagens[0].OptischeInspektion.Auswahlelement).RZustands[1];
            baj.InspektionsKode = "BAJ";
            baj.Charakterisierung1 = "B";
            baj.Charakterisierung2 = null;
            baj.Auswahlelement1Numerisch = 25.0;

            var manager = new ZustandsDataLoad.Model.ZustandsDataManager(new ZustandsDataLoad.Model.IsybauStatusWrapper(id, zus.InspizierteAbwassertechnischeAnlagens));
            manager.ProcessData();
            ZustandsDataLoad.Model.Calculator.CalculateData(manager.Pipes);

            Assert.Equal(3, manager.Pipes[0].ProcessingDamages.Single().DamageObject.Klassifizierung.Dichteit);
        }

        /// <summary>
        /// A shaft's class table depends on the shaft area: a wide crack (DAB B A) is leak-tightness
        /// class 2 in area F and 3 in area I, where its stability is not classified.
        /// </summary>
        [Fact]
        public void ShaftDamageIsClassifiedForItsArea()
        {
            Identifikation id = Network();
            var zus = id.Datenkollektive.Zustandsdatenkollektiv[0];
            var knoten = (IKnoten)zus.InspizierteAbwassertechnischeAnlagens[1].OptischeInspektion.Auswahlelement;
            knoten.KZustands[0].Charakterisierung1 = "B";
            knoten.KZustands[0].Charakterisierung2 = "A";
            knoten.KZustands.Add(new KZustand(knoten) { VertikaleLage = 2.5, InspektionsKode = "DAB", Charakterisierung1 = "B", Charakterisierung2 = "A", Schachtbereich = "I" });

            var manager = new ZustandsDataLoad.Model.ZustandsDataManager(new ZustandsDataLoad.Model.IsybauStatusWrapper(id, zus.InspizierteAbwassertechnischeAnlagens));
            manager.ProcessData();
            ZustandsDataLoad.Model.Calculator.CalculateData(manager.Schachts);

            var classes = manager.Schachts.Single().ProcessingDamages.Select(d => d.DamageObject.Klassifizierung).ToList();
            Assert.Equal(new[] { 2, 3 }, classes.Select(k => k.Dichteit));
            Assert.Equal(new[] { 1, 0 }, classes.Select(k => k.Standsicherheit));
        }
    }
}
