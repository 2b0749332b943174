using System;
using System.IO;
using System.Linq;
using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives.Kennungens.Kollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using Isybau2015.Isybau2015.ReferenceTableEnums;
using Xunit;
using Geo = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries;
using Punkt = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt;

namespace Isybau.Tests
{
    public class LoadSaveTests
    {
        [Fact]
        public void LoadFromXMLFile_ReadsMasterAndConditionData()
        {
            var id = IsybauLoader.LoadFromXMLFile(IsybauFiles.Write(IsybauFiles.Network));

            Assert.Equal("4711", id.Admindaten.Liegenschaft.Liegenschaftsnummer);
            var stamm = id.Datenkollektive.Stammdatenkollektiv.Single();
            Assert.Equal("Reinigung", stamm.Auftrags.Single().Auftragsbezeichnung);

            var pipe = stamm.AbwassertechnischeAnlagen[0];
            var kante = (Kante)pipe.Auswahlelement;
            Assert.Same(pipe, kante.Parent);
            Assert.IsType<Haltung>(kante.Auswahlelement);
            Assert.Equal(KnotenAblaufTyp.KnotenAblaufTyp_ABW_Schacht, (KnotenAblaufTyp)kante.KnotenAblaufTyp);
            Assert.True(kante.Profil.ProfilbreiteIsSet);
            Assert.Equal(300, kante.Profil.Profilbreite);
            var segment = pipe.Geometrie.GeometrieDaten.Kantes.Single();
            Assert.Equal(99.25, segment.Start.Punkthoehe);
            Assert.Equal(15, segment.Mitte.Rechtswert);
            Assert.False(segment.Mitte.PunkthoeheIsSet);
            Assert.Equal(1, pipe.Geometrie.GeometrieDaten.Polygone.Single().Kantes.Single().Ende.Rechtswert);
            var massnahme = pipe.Sanierung.Massnahmes.Single();
            Assert.Equal(7, massnahme.Lagedaten.StationierungEnde);

            var shaft = stamm.AbwassertechnischeAnlagen[1];
            Schacht schacht = shaft.GetSchacht();
            Assert.Equal(2.75, schacht.Schachttiefe);
            Assert.True(schacht.Abdeckung.LaengeDeckelIsSet);
            Assert.Equal("B", schacht.Aufbau.MaterialAufbau);
            Assert.Equal(102, shaft.GetPunktByAttribut(V106_PunktattributAbwasser.SCHACHTART_LAGEPUNKT.ToString()).Punkthoehe);
            Assert.Same(id.Datenkollektive, shaft.Parent.Parent);

            var zus = id.Datenkollektive.Zustandsdatenkollektiv.Single();
            var pipeInsp = zus.InspizierteAbwassertechnischeAnlagens[0];
            Assert.True(pipeInsp.IsObjectPipe());
            Assert.Equal("I", pipeInsp.GetInspektionDirection());
            Assert.Equal("04.05.2016", pipeInsp.OptischeInspektion.InspektionsdatumFormatted);
            var damage = ((Rohrleitung)pipeInsp.OptischeInspektion.Auswahlelement).RZustands.Single();
            Assert.Equal("BAB", damage.InspektionsKode);
            Assert.Equal(12.5, damage.Auswahlelement1Numerisch);
            Assert.Equal("lose", damage.Auswahlelement2Numerisch);
            Assert.Equal("3", damage.Klassifizierung.Dichtheit.SKDeAutoFormatted);
            Assert.Equal("", damage.PositionVonFormatted);
            var shaftInsp = zus.InspizierteAbwassertechnischeAnlagens[1];
            Assert.True(shaftInsp.IsObjectShaft());
            Assert.Equal("DAB", ((Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten)shaftInsp.OptischeInspektion.Auswahlelement).KZustands.Single().InspektionsKode);
            Assert.Equal("H1", zus.Films.Single().Filmobjekts.Single().Objektbezeichnung);
            Assert.True(((Zustandsdaten)id.Datenkollektive.Kennungen.Kollektiv[1].Auswahlelement).Film);
        }

        [Theory]
        [InlineData("this is no xml")]
        [InlineData("<Identifikation><Datenkollektive><Unbekannt/></Datenkollektive></Identifikation>")]
        [InlineData("<Identifikation><Datenkollektive><Datenstatus>eins</Datenstatus></Datenkollektive></Identifikation>")]
        [InlineData("<Identifikation><Datenkollektive><Stammdatenkollektiv><AbwassertechnischeAnlagen><Rohrleitung/></AbwassertechnischeAnlagen></Stammdatenkollektiv></Datenkollektive></Identifikation>")]
        [InlineData("<DATA><HG/></DATA>")]
        public void LoadFromXMLFile_BadFile_RaisesFileFormatException(string text)
        {
            Assert.Throws<IsybauFileFormatException>(() => IsybauLoader.LoadFromXMLFile(IsybauFiles.Write(text)));
        }

        /// <summary> Builds a network the way the CAD export does and saves it with SaveToXMLFile. </summary>
        static Identifikation ExportLikeNetwork()
        {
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
        public void SaveToXMLFile_LoadingTheSavedFileGivesTheSameModel()
        {
            var file = IsybauFiles.Write("");
            IsybauSave.SaveToXMLFile(file, ExportLikeNetwork(), addMCrLF: true, indentXml: true);

            var loaded = IsybauLoader.LoadFromXMLFile(file);
            var again = IsybauFiles.Write("");
            IsybauSave.SaveToXMLFile(again, loaded, addMCrLF: true, indentXml: true);
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(again));

            var ab = loaded.Datenkollektive.Stammdatenkollektiv.Single().AbwassertechnischeAnlagen.Single();
            var kante = (Kante)ab.Auswahlelement;
            Assert.IsType<Leitung>(kante.Auswahlelement);
            Assert.Equal(1, kante.KnotenAblaufTyp);
            Assert.Equal(-0.5, ab.Geometrie.GeometrieDaten.Kantes.Single().Start.Punkthoehe);
            Assert.Equal(1.0 / 3, ab.Geometrie.GeometrieDaten.Kantes.Single().Start.Rechtswert);
            Assert.False(ab.Geometrie.GeometrieDaten.Kantes.Single().Ende.PunkthoeheIsSet);
            Assert.Contains("\r\n  <Admindaten>", File.ReadAllText(file));
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void SaveToXMLFile_WritesOnlyTheChosenDataGroups(bool mainData, bool statusData)
        {
            var file = IsybauFiles.Write("");
            IsybauSave.SaveToXMLFile(file, ExportLikeNetwork(), false, false, mainData, statusData);

            var loaded = IsybauLoader.LoadFromXMLFile(file).Datenkollektive;
            Assert.Equal(mainData ? 1 : 0, loaded.Stammdatenkollektiv.Count);
            Assert.Equal(statusData ? 1 : 0, loaded.Zustandsdatenkollektiv.Count);
            Assert.Equal(mainData ? "STA01" : "ZUS01", loaded.Kennungen.Kollektiv.Single().Kennung);
            Assert.DoesNotContain("\n", File.ReadAllText(file));
        }
    }
}
