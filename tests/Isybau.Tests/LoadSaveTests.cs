using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using Xunit;
using Geo = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries;
using Punkt = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt;

namespace Isybau.Tests
{
    public class LoadSaveTests
    {
        [Fact]
        public void LoadFromXMLFile_ReadsObjectsGeometryAndInspectionOfThePublishedLayout()
        {
            // This single load checks admin data, main data, geometry and the inspection together,
            // all read from the shared network file.
            var id = IsybauLoader.LoadFromXMLFile(IsybauFiles.Network);

            Assert.Equal("2013-02", id.Version);
            Assert.Equal("Kläranlage Süd", id.Admindaten.Liegenschaft.Liegenschaftsbezeichnung);
            Assert.Equal(new DateTime(2024, 5, 12), id.Datenkollektive.Erstellungsdatum);
            Assert.Equal(new[] { 1, 2 }, id.Datenkollektive.Kennungen.Kollektiv.Select(k => k.Kollektivart));
            var objects = id.Datenkollektive.Stammdatenkollektiv.Single().AbwassertechnischeAnlagen;
            Assert.Equal(new[] { "S1", "S2", "H1" }, objects.Select(o => o.Objektbezeichnung));

            // The index relies on the object order S1, S2, H1 that is asserted above.
            var s2 = objects[1];
            Assert.Equal(2.6, s2.GetSchacht().Schachttiefe);
            Assert.Equal("Mühlenweg", s2.Lage.Strassenname);
            Assert.Equal(102.8, s2.Geometrie.GeometrieDaten.Punkts.Single().Punkthoehe);

            var pipe = objects[2];
            // The pipe's choice element must come back as a Kante holding a Haltung, so the casts
            // fail loudly if the loader picks another type.
            var kante = (Kante)pipe.Auswahlelement;
            Assert.IsType<Haltung>(kante.Auswahlelement);
            Assert.Equal(("S1", "S2", 100.5, 100.2, 40.0), (kante.KnotenZulauf, kante.KnotenAblauf, kante.SohlhoeheZulauf, kante.SohlhoeheAblauf, kante.Laenge));
            Assert.Equal(300, kante.Profil.Profilhoehe);
            Assert.False(kante.Profil.SonderprofilVorhanden);
            var segment = pipe.Geometrie.GeometrieDaten.Kantes.Single();
            Assert.Equal((32500010.0, 32500050.0), (segment.Start.Rechtswert, segment.Ende.Rechtswert));

            var insp = id.Datenkollektive.Zustandsdatenkollektiv.Single().InspizierteAbwassertechnischeAnlagens.Single();
            Assert.True(insp.IsObjectPipe());
            Assert.Equal("I", insp.GetInspektionDirection());
            // Uhrzeit is a DateTime, and only its time part is compared.
            Assert.Equal(new TimeSpan(8, 30, 0), insp.OptischeInspektion.Uhrzeit.TimeOfDay);
            var findings = ((Rohrleitung)insp.OptischeInspektion.Auswahlelement).RZustands;
            Assert.Equal(new[] { "BAB", "BBA" }, findings.Select(f => f.InspektionsKode));
            // The same member equals a double in one finding and a string in the other, so it
            // keeps each value's own type.
            Assert.Equal(2.0, findings[0].Auswahlelement1Numerisch);
            Assert.Equal("Wurzeln", findings[1].Auswahlelement1Numerisch);
            Assert.Equal(12.3, findings[0].Station);
        }

        [Fact]
        public void LoadFromXMLFile_Utf8FileReadsLikeTheLatin1One()
        {
            var latin1 = Encoding.GetEncoding("ISO-8859-1");
            // The content stays the same and only the declaration changes, so any difference in
            // the result comes from decoding alone.
            var text = File.ReadAllText(IsybauFiles.Network, latin1).Replace("ISO-8859-1", "UTF-8");
            var file = IsybauFiles.Write("");
            // UTF8Encoding(false) writes no byte order mark, so the loader has only the XML
            // declaration to go by.
            File.WriteAllText(file, text, new UTF8Encoding(false));

            var id = IsybauLoader.LoadFromXMLFile(file);

            // The umlauts are read correctly only if the file is decoded as UTF-8.
            Assert.Equal("Kläranlage Süd", id.Admindaten.Liegenschaft.Liegenschaftsbezeichnung);
            Assert.Equal("Mühlenweg", id.Datenkollektive.Stammdatenkollektiv[0].AbwassertechnischeAnlagen[0].Lage.Strassenname);
        }

        [Fact]
        public void LoadFromXMLFile_SkipsElementsTheModelDoesNotHold()
        {
            // Hydraulikdatenkollektiv, Bearbeitung, Lagebezug and Linie have no place in the
            // model. The loader must step over them and still read the elements that follow.
            var file = IsybauFiles.Write($@"<Identifikation xmlns=""{IsybauFiles.Namespace}""><Version>2017-07</Version><Bearbeitung>x</Bearbeitung>
<Datenkollektive><Hydraulikdatenkollektiv><Kennung>HYD01</Kennung></Hydraulikdatenkollektiv>
<Stammdatenkollektiv><Kennung>STA01</Kennung><AbwassertechnischeAnlage><Objektbezeichnung>S1</Objektbezeichnung><Rohrleitung/>
<Geometrie><Geometriedaten><Knoten><Punkt><Hochwert>5</Hochwert><Lagebezug>1</Lagebezug></Punkt><Linie/></Knoten></Geometriedaten></Geometrie>
</AbwassertechnischeAnlage></Stammdatenkollektiv></Datenkollektive></Identifikation>");

            var id = IsybauLoader.LoadFromXMLFile(file);

            Assert.Equal("2017-07", id.Version);
            var ab = id.Datenkollektive.Stammdatenkollektiv.Single().AbwassertechnischeAnlagen.Single();
            // The empty Rohrleitung element sets no choice, so Auswahlelement stays null.
            Assert.Null(ab.Auswahlelement);
            Assert.Equal(5, ab.Geometrie.GeometrieDaten.Punkts.Single().Hochwert);
        }

        /// <summary>
        /// The three cases are text that is not XML, a Datenstatus the loader cannot take, and a
        /// root other than Identifikation. Each must surface as IsybauFileFormatException, not as
        /// the underlying parse error.
        /// </summary>
        [Theory]
        [InlineData("this is no xml")]
        [InlineData("<Identifikation><Datenkollektive><Datenstatus>eins</Datenstatus></Datenkollektive></Identifikation>")]
        [InlineData("<DATA><HG/></DATA>")]
        public void LoadFromXMLFile_BadFile_RaisesFileFormatException(string text)
        {
            Assert.Throws<IsybauFileFormatException>(() => IsybauLoader.LoadFromXMLFile(IsybauFiles.Write(text)));
        }

        /// <summary> Element paths with their values, numbers compared by value. </summary>
        static string[] Leaves(string file) => XDocument.Load(file).Descendants().Where(e => !e.HasElements)
            .Select(e => string.Join("/", e.AncestorsAndSelf().Reverse().Select(a => a.Name.ToString())) + "="
                + (double.TryParse(e.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var x) ? x.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : e.Value))
            .OrderBy(s => s, StringComparer.Ordinal).ToArray();

        [Fact]
        public void SaveToXMLFile_LoadedNetworkSavedKeepsThePublishedLayoutAndValues()
        {
            // A file written with empty text serves only as the target path, which the save then
            // overwrites.
            var file = IsybauFiles.Write("");
            IsybauSave.SaveToXMLFile(file, IsybauLoader.LoadFromXMLFile(IsybauFiles.Network), addMCrLF: true, indentXml: true);

            // Leaves sorts the leaf paths and normalises numbers, so "40" and "40.0" both become
            // "40". Element order and number formatting may change, but no path and no value may.
            Assert.Equal(Leaves(IsybauFiles.Network), Leaves(file));
            var again = IsybauFiles.Write("");
            // The second round trip must give identical text: once the values have passed through
            // the model, saving is stable.
            IsybauSave.SaveToXMLFile(again, IsybauLoader.LoadFromXMLFile(file), addMCrLF: true, indentXml: true);
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(again));
            // With addMCrLF and indentXml, the root's children go on their own CRLF lines with a
            // two-space indent.
            Assert.Contains("\r\n  <Version>2013-02</Version>", File.ReadAllText(file));
        }

        /// <summary> Builds a network the way the CAD export does and saves it with SaveToXMLFile. </summary>
        static Identifikation ExportLikeNetwork()
        {
            // Each child gets its parent in the constructor and is also added or assigned to that
            // parent explicitly.
            var id = new Identifikation();
            id.AddDefaultAdminData();
            var stamm = id.AddMainData("STA01");
            var ab = new AbwassertechnischeAnlagen(stamm) { Objektbezeichnung = "L1", Objektart = 1, Status = 0 };
            stamm.AbwassertechnischeAnlagen.Add(ab);
            var k = new Kante(ab) { KantenTyp = 1, KnotenZulauf = "S1", KnotenAblauf = "H1", KnotenAblaufTyp = 1 };
            ab.Auswahlelement = k;
            k.Auswahlelement = new Leitung(k);
            k.Profil = new Profil(k) { Profilbreite = 150, Profilhoehe = 150 };
            var g = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometrie(ab) { GeoObjektart = 5 };
            ab.Geometrie = g;
            var gd = new Geo.Geometriedaten(g);
            g.GeometrieDaten = gd;
            var segment = new Geo.Kante(gd)
            {
                Start = new Punkt(gd) { PunktattributAbwasser = "HALTUNGSPUNKT", Rechtswert = 1.0 / 3, Hochwert = 2, Punkthoehe = -0.5 },
                Ende = new Punkt(gd) { PunktattributAbwasser = "LEITUNGSPUNKT", Rechtswert = 3, Hochwert = 4 },
            };
            gd.Kantes.Add(segment);
            var zus = id.AddStatusData("ZUS01");
            zus.InspizierteAbwassertechnischeAnlagens.Add(new Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen(zus) { Objektbezeichnung = "L1", Anlagentyp = 1 });
            return id;
        }

        [Fact]
        public void SaveToXMLFile_ExportedNetworkIsWrittenInThePublishedLayoutAndLoadsBack()
        {
            var file = IsybauFiles.Write("");
            IsybauSave.SaveToXMLFile(file, ExportLikeNetwork(), addMCrLF: true, indentXml: true);

            var root = XDocument.Load(file).Root;
            XNamespace ns = IsybauFiles.Namespace;
            Assert.Equal(ns + "Identifikation", root.Name);
            Assert.Equal("2013-02", (string)root.Element(ns + "Version"));
            // Main data gets Kollektivart 1 and status data gets 2, in that order.
            Assert.Equal(new[] { "1", "2" }, root.Descendants(ns + "Kollektivart").Select(e => e.Value));
            var ab = root.Descendants(ns + "AbwassertechnischeAnlage").Single();
            Assert.Equal("1", (string)ab.Element(ns + "Objektart"));
            // Geometry segments are written nested as Geometriedaten/Kanten/Kante.
            Assert.Single(ab.Elements(ns + "Geometrie").Elements(ns + "Geometriedaten").Elements(ns + "Kanten").Elements(ns + "Kante"));
            Assert.Single(root.Descendants(ns + "InspizierteAbwassertechnischeAnlage"));

            var loaded = IsybauLoader.LoadFromXMLFile(file).Datenkollektive.Stammdatenkollektiv.Single().AbwassertechnischeAnlagen.Single();
            var kante = (Kante)loaded.Auswahlelement;
            Assert.IsType<Leitung>(kante.Auswahlelement);
            Assert.Equal(1, kante.KnotenAblaufTyp);
            var start = loaded.Geometrie.GeometrieDaten.Kantes.Single().Start;
            Assert.Equal((1.0 / 3, -0.5), (start.Rechtswert, start.Punkthoehe));
            Assert.False(loaded.Geometrie.GeometrieDaten.Kantes.Single().Ende.PunkthoeheIsSet);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void SaveToXMLFile_WritesOnlyTheChosenDataGroups(bool mainData, bool statusData)
        {
            var file = IsybauFiles.Write("");
            // The first two false arguments turn off CRLF and indenting. The last two choose which
            // groups are written.
            IsybauSave.SaveToXMLFile(file, ExportLikeNetwork(), false, false, mainData, statusData);

            var loaded = IsybauLoader.LoadFromXMLFile(file).Datenkollektive;
            Assert.Equal(mainData ? 1 : 0, loaded.Stammdatenkollektiv.Count);
            Assert.Equal(statusData ? 1 : 0, loaded.Zustandsdatenkollektiv.Count);
            // Kennungen lists only the group that was written.
            Assert.Equal(mainData ? "STA01" : "ZUS01", loaded.Kennungen.Kollektiv.Single().Kennung);
            // Without CRLF or indenting, the whole file is a single line.
            Assert.DoesNotContain("\n", File.ReadAllText(file));
        }
    }
}
