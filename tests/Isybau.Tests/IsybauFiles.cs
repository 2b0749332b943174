using System;
using System.IO;

namespace Isybau.Tests
{
    /// <summary> Small ISYBAU files written by the tests into a temp folder. </summary>
    static class IsybauFiles
    {
        /// <summary> One pipe (Haltung with profile, bent geometry and a renovation), one shaft, a pipe and a shaft inspection and a film. </summary>
        public const string Network = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Identifikation>
  <Admindaten>
    <Liegenschaft><Liegenschaftsnummer>4711</Liegenschaftsnummer></Liegenschaft>
    <Verwaltung><Zustaendigkeit>0</Zustaendigkeit></Verwaltung>
  </Admindaten>
  <Datenkollektive>
    <Datenstatus>1</Datenstatus>
    <Erstellungsdatum>2015-03-01T00:00:00</Erstellungsdatum>
    <Kennungen>
      <Kollektiv><Kennung>STA01</Kennung><Stammdaten><Geometrie>true</Geometrie></Stammdaten></Kollektiv>
      <Kollektiv><Kennung>ZUS01</Kennung><Zustandsdaten><Film>true</Film></Zustandsdaten></Kollektiv>
    </Kennungen>
    <Stammdatenkollektiv>
      <Kennung>STA01</Kennung>
      <AbwassertechnischeAnlagen>
        <Objektbezeichnung>H1</Objektbezeichnung>
        <Objektart>1</Objektart>
        <Status>0</Status>
        <Entwaesserungsart>KS</Entwaesserungsart>
        <Kante>
          <KantenTyp>0</KantenTyp>
          <KnotenZulauf>S1</KnotenZulauf>
          <KnotenAblauf>S2</KnotenAblauf>
          <KnotenAblaufTyp>0</KnotenAblaufTyp>
          <Material>PVC</Material>
          <Profil><Profilart>0</Profilart><Profilbreite>300</Profilbreite><Profilhoehe>300</Profilhoehe></Profil>
          <Haltung><HaltungsFunktion>1</HaltungsFunktion></Haltung>
        </Kante>
        <Geometrie>
          <GeoObjektart>4</GeoObjektart>
          <GeometrieDaten>
            <Kante>
              <Start><PunktattributAbwasser>HALTUNGSPUNKT</PunktattributAbwasser><Rechtswert>10.5</Rechtswert><Hochwert>20</Hochwert><Punkthoehe>99.25</Punkthoehe></Start>
              <Mitte><PunktattributAbwasser>KURVENPUNKT</PunktattributAbwasser><Rechtswert>15</Rechtswert><Hochwert>22</Hochwert></Mitte>
              <Ende><PunktattributAbwasser>HALTUNGSPUNKT</PunktattributAbwasser><Rechtswert>20</Rechtswert><Hochwert>20</Hochwert><Punkthoehe>99</Punkthoehe></Ende>
            </Kante>
            <Polygon>
              <PolygonArt>1</PolygonArt>
              <Kante><Start><Rechtswert>0</Rechtswert></Start><Ende><Rechtswert>1</Rechtswert></Ende></Kante>
            </Polygon>
          </GeometrieDaten>
        </Geometrie>
        <Sanierung>
          <ArtMassnahme>2</ArtMassnahme>
          <Massnahme>
            <Verfahrensbezeichnung>Schlauchliner</Verfahrensbezeichnung>
            <Sanierungsumfang>1</Sanierungsumfang>
            <Lagedaten><StationierungAnfang>2.5</StationierungAnfang><StationierungEnde>7</StationierungEnde></Lagedaten>
          </Massnahme>
        </Sanierung>
      </AbwassertechnischeAnlagen>
      <AbwassertechnischeAnlagen>
        <Objektbezeichnung>S1</Objektbezeichnung>
        <Objektart>2</Objektart>
        <Lage><Strassenname>Hauptstrasse</Strassenname><Ortsteilname>Mitte</Ortsteilname></Lage>
        <Knoten>
          <KnotenTyp>0</KnotenTyp>
          <Schacht>
            <Schachttiefe>2.75</Schachttiefe>
            <Abdeckung><Deckelform>R</Deckelform><LaengeDeckel>0.625</LaengeDeckel></Abdeckung>
            <Aufbau><Aufbauform>R</Aufbauform><MaterialAufbau>B</MaterialAufbau><LaengeAufbau>1</LaengeAufbau></Aufbau>
            <Unterteil><MaterialUnterteil>B</MaterialUnterteil><LaengeUnterteil>1</LaengeUnterteil></Unterteil>
          </Schacht>
        </Knoten>
        <Geometrie>
          <GeoObjektart>1</GeoObjektart>
          <GeometrieDaten>
            <Punkt><PunktattributAbwasser>SCHACHTART_LAGEPUNKT</PunktattributAbwasser><Rechtswert>10.5</Rechtswert><Hochwert>20</Hochwert><Punkthoehe>102</Punkthoehe></Punkt>
          </GeometrieDaten>
        </Geometrie>
      </AbwassertechnischeAnlagen>
      <Auftrag><Auftragsbezeichnung>Reinigung</Auftragsbezeichnung><Auftragskennung>3</Auftragskennung></Auftrag>
    </Stammdatenkollektiv>
    <Zustandsdatenkollektiv>
      <Kennung>ZUS01</Kennung>
      <InspizierteAbwassertechnischeAnlagen>
        <Objektbezeichnung>H1</Objektbezeichnung>
        <Anlagentyp>1</Anlagentyp>
        <OptischeInspektion>
          <Inspektionsdatum>2016-05-04T00:00:00</Inspektionsdatum>
          <Rohrleitung>
            <Inspektionsrichtung>I</Inspektionsrichtung>
            <Inspektionslaenge>24.5</Inspektionslaenge>
            <RGrunddaten><Material>PVC</Material></RGrunddaten>
            <RZustand>
              <Station>3.5</Station>
              <InspektionsKode>BAB</InspektionsKode>
              <Charakterisierung1>B</Charakterisierung1>
              <Auswahlelement1Numerisch type=""Double"">12.5</Auswahlelement1Numerisch>
              <Auswahlelement2Numerisch type=""String"">lose</Auswahlelement2Numerisch>
              <Klassifizierung><Dichtheit><SKDeAuto>3</SKDeAuto></Dichtheit></Klassifizierung>
            </RZustand>
          </Rohrleitung>
        </OptischeInspektion>
      </InspizierteAbwassertechnischeAnlagen>
      <InspizierteAbwassertechnischeAnlagen>
        <Objektbezeichnung>S1</Objektbezeichnung>
        <Anlagentyp>3</Anlagentyp>
        <OptischeInspektion>
          <Knoten>
            <KZustand><InspektionsKode>DAB</InspektionsKode><Schachtbereich>F</Schachtbereich></KZustand>
          </Knoten>
        </OptischeInspektion>
      </InspizierteAbwassertechnischeAnlagen>
      <Film>
        <Filmname>F001.mpg</Filmname>
        <FilmObjekt><Objektbezeichnung>H1</Objektbezeichnung><Typ>1</Typ></FilmObjekt>
      </Film>
    </Zustandsdatenkollektiv>
  </Datenkollektive>
</Identifikation>";

        public static string Write(string text, string name = null)
        {
            var dir = Path.Combine(Path.GetTempPath(), "IsybauTests");
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, name ?? Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, text);
            return file;
        }
    }
}
