using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Inventory.View
{
    /// <summary>
    /// One column of the ISYBAU grids: its name (the grid column's and the column groups' key),
    /// its header and, as tooltip, the ISYBAU group it belongs to with the header.
    /// </summary>
    public class ColumnID
    {
        /// <summary>
        /// Name, not Header, is the key: the same header text appears in several groups.
        /// </summary>
        public ColumnID(string name, string header, string group)
        {
            Name = name;
            Header = header;
            Group = group;
        }

        public string Name { get; }
        public string Header { get; }
        public string Group { get; }
        /// <summary>
        /// Group "Kante / Profil" and Header "Breite" give "Kante / Profil: Breite".
        /// </summary>
        public string TooltipText => Group + ": " + Header;
    }

    /// <summary> The columns of the master-data, status-data and global grids. </summary>
    public static class IsybauColumns
    {
        /// <summary>
        /// Each Name is the nameof of its own field, so the grid column name must equal the field
        /// name. Renaming a field changes the key that GetColumnDescription is looked up by.
        /// </summary>
        public static readonly ColumnID AbwaGeometrieCRSLage = new ColumnID(nameof(AbwaGeometrieCRSLage), "CRSLage", "Geometrie");
        public static readonly ColumnID AbwaGeometrieDatenherkunft = new ColumnID(nameof(AbwaGeometrieDatenherkunft), "Datenherkunft", "Geometrie");
        public static readonly ColumnID AbwaGeometrieGeoObjektart = new ColumnID(nameof(AbwaGeometrieGeoObjektart), "GeoObjektart", "Geometrie");
        public static readonly ColumnID AbwaGeometrieGeoObjekttyp = new ColumnID(nameof(AbwaGeometrieGeoObjekttyp), "GeoObjekttyp", "Geometrie");
        public static readonly ColumnID AbwaGeometrieHoehengenauigkeitsklasse = new ColumnID(nameof(AbwaGeometrieHoehengenauigkeitsklasse), "Hoehengenauigkeitsklasse", "Geometrie");
        public static readonly ColumnID AbwaGeometrieKante = new ColumnID(nameof(AbwaGeometrieKante), "Kante", "Geometrie");
        public static readonly ColumnID AbwaGeometrieKommentar = new ColumnID(nameof(AbwaGeometrieKommentar), "Kommentar", "Geometrie");
        public static readonly ColumnID AbwaGeometrieLagegenauigkeitsklasse = new ColumnID(nameof(AbwaGeometrieLagegenauigkeitsklasse), "Lagegenauigkeitsklasse", "Geometrie");
        public static readonly ColumnID AbwaGeometriePolygon = new ColumnID(nameof(AbwaGeometriePolygon), "Polygon", "Geometrie");
        public static readonly ColumnID AbwaGeometriePunkt = new ColumnID(nameof(AbwaGeometriePunkt), "Punkt", "Geometrie");
        public static readonly ColumnID AbwaGeometrieVorlaeufigeBezeichnung = new ColumnID(nameof(AbwaGeometrieVorlaeufigeBezeichnung), "VorlaeufigeBezeichnung", "Geometrie");
        /// <summary>
        /// "Kommentar" is the header of columns in Geometrie, Lage, both Zustand groups and
        /// Abwassertechnische Anlage. Only the group in the tooltip tells them apart.
        /// </summary>
        public static readonly ColumnID AbwasserLageKommentar = new ColumnID(nameof(AbwasserLageKommentar), "Kommentar", "Lage");
        public static readonly ColumnID AbwasserLageOberflaeche = new ColumnID(nameof(AbwasserLageOberflaeche), "Oberflaeche", "Lage");
        public static readonly ColumnID AbwasserLageOrtsteilname = new ColumnID(nameof(AbwasserLageOrtsteilname), "Ortsteilname", "Lage");
        public static readonly ColumnID AbwasserLageOrtsteilschluessel = new ColumnID(nameof(AbwasserLageOrtsteilschluessel), "Ortsteilschluessel", "Lage");
        public static readonly ColumnID AbwasserLageStrassename = new ColumnID(nameof(AbwasserLageStrassename), "Strassename", "Lage");
        public static readonly ColumnID AbwasserLageStrassenschluessel = new ColumnID(nameof(AbwasserLageStrassenschluessel), "Strassenschluessel", "Lage");
        public static readonly ColumnID AbwasserLageUeber = new ColumnID(nameof(AbwasserLageUeber), "Ueber", "Lage");
        public static readonly ColumnID AdminLiegenBezeichnung = new ColumnID(nameof(AdminLiegenBezeichnung), "Bezeichnung", "Liegenschaft");
        public static readonly ColumnID AdminLiegenSchaftsnummer = new ColumnID(nameof(AdminLiegenSchaftsnummer), "Schaftsnummer", "Liegenschaft");
        /// <summary>
        /// The Schacht / Zustand columns mirror the Rohrleitung / Zustand columns below and share
        /// their headers, so the group is the only difference in the tooltip.
        /// </summary>
        public static readonly ColumnID InspKZusCharakterisierung1 = new ColumnID(nameof(InspKZusCharakterisierung1), "Charakterisierung1", "Schacht / Zustand");
        public static readonly ColumnID InspKZusCharakterisierung2 = new ColumnID(nameof(InspKZusCharakterisierung2), "Charakterisierung2", "Schacht / Zustand");
        public static readonly ColumnID InspKZusFotodatei = new ColumnID(nameof(InspKZusFotodatei), "Fotodatei", "Schacht / Zustand");
        public static readonly ColumnID InspKZusInspektionsKode = new ColumnID(nameof(InspKZusInspektionsKode), "InspektionsKode", "Schacht / Zustand");
        public static readonly ColumnID InspKZusKVerfahrenSanierung = new ColumnID(nameof(InspKZusKVerfahrenSanierung), "KVerfahrenSanierung", "Schacht / Zustand");
        public static readonly ColumnID InspKZusKommentar = new ColumnID(nameof(InspKZusKommentar), "Kommentar", "Schacht / Zustand");
        public static readonly ColumnID InspKZusPositionBis = new ColumnID(nameof(InspKZusPositionBis), "PositionBis", "Schacht / Zustand");
        public static readonly ColumnID InspKZusPositionVon = new ColumnID(nameof(InspKZusPositionVon), "PositionVon", "Schacht / Zustand");
        public static readonly ColumnID InspKZusSchachtbereich = new ColumnID(nameof(InspKZusSchachtbereich), "Schachtbereich", "Schacht / Zustand");
        public static readonly ColumnID InspKZusStreckenschaden = new ColumnID(nameof(InspKZusStreckenschaden), "Streckenschaden", "Schacht / Zustand");
        /// <summary>
        /// The name here is spelled "StreckenschadenLfdNr" and the pipe counterpart
        /// "StreckenSchadenLfdNr". Lookup is case-sensitive, so a grid column name must match each
        /// spelling exactly.
        /// </summary>
        public static readonly ColumnID InspKZusStreckenschadenLfdNr = new ColumnID(nameof(InspKZusStreckenschadenLfdNr), "StreckenschadenLfdNr", "Schacht / Zustand");
        public static readonly ColumnID InspKZusVerbindung = new ColumnID(nameof(InspKZusVerbindung), "Verbindung", "Schacht / Zustand");
        public static readonly ColumnID InspKZusVertikaleLage = new ColumnID(nameof(InspKZusVertikaleLage), "VertikaleLage", "Schacht / Zustand");
        public static readonly ColumnID InspRZusBAKSanierung = new ColumnID(nameof(InspRZusBAKSanierung), "BAKSanierung", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusBALSanierung = new ColumnID(nameof(InspRZusBALSanierung), "BALSanierung", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusBezeichnungSanierung = new ColumnID(nameof(InspRZusBezeichnungSanierung), "BezeichnungSanierung", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusCharakterisierung1 = new ColumnID(nameof(InspRZusCharakterisierung1), "Charakterisierung1", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusCharakterisierung2 = new ColumnID(nameof(InspRZusCharakterisierung2), "Charakterisierung2", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusFotoSpeichermedium = new ColumnID(nameof(InspRZusFotoSpeichermedium), "FotoSpeichermedium", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusFotodatei = new ColumnID(nameof(InspRZusFotodatei), "Fotodatei", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusFotonummer = new ColumnID(nameof(InspRZusFotonummer), "Fotonummer", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusGrundAbbruch = new ColumnID(nameof(InspRZusGrundAbbruch), "GrundAbbruch", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusGruppe = new ColumnID(nameof(InspRZusGruppe), "Gruppe", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusInspektionsKode = new ColumnID(nameof(InspRZusInspektionsKode), "InspektionsKode", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusKommentar = new ColumnID(nameof(InspRZusKommentar), "Kommentar", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusPositionBis = new ColumnID(nameof(InspRZusPositionBis), "PositionBis", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusPositionVon = new ColumnID(nameof(InspRZusPositionVon), "PositionVon", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusQ1Numerisch = new ColumnID(nameof(InspRZusQ1Numerisch), "Q1Numerisch", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusQ1Text = new ColumnID(nameof(InspRZusQ1Text), "Q1Text", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusQ2Numerisch = new ColumnID(nameof(InspRZusQ2Numerisch), "Q2Numerisch", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusQ2Text = new ColumnID(nameof(InspRZusQ2Text), "Q2Text", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusQZustandSanierung = new ColumnID(nameof(InspRZusQZustandSanierung), "QZustandSanierung", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusRVerfahrenSanierung = new ColumnID(nameof(InspRZusRVerfahrenSanierung), "RVerfahrenSanierung", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusStation = new ColumnID(nameof(InspRZusStation), "Station", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusStreckenSchadenLfdNr = new ColumnID(nameof(InspRZusStreckenSchadenLfdNr), "StreckenSchadenLfdNr", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusStreckenschaden = new ColumnID(nameof(InspRZusStreckenschaden), "Streckenschaden", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusTimecode = new ColumnID(nameof(InspRZusTimecode), "Timecode", "Rohrleitung / Zustand");
        public static readonly ColumnID InspRZusVerbindung = new ColumnID(nameof(InspRZusVerbindung), "Verbindung", "Rohrleitung / Zustand");
        public static readonly ColumnID InspizOptAuftragskennung = new ColumnID(nameof(InspizOptAuftragskennung), "Auftragskennung", "Optische Inspektion");
        public static readonly ColumnID InspizOptBemerkung = new ColumnID(nameof(InspizOptBemerkung), "Bemerkung", "Optische Inspektion");
        public static readonly ColumnID InspizOptInspektionsdatum = new ColumnID(nameof(InspizOptInspektionsdatum), "Inspektionsdatum", "Optische Inspektion");
        public static readonly ColumnID InspizOptInspektionsverfahren = new ColumnID(nameof(InspizOptInspektionsverfahren), "Inspektionsverfahren", "Optische Inspektion");
        public static readonly ColumnID InspizOptNameUntersucher = new ColumnID(nameof(InspizOptNameUntersucher), "NameUntersucher", "Optische Inspektion");
        public static readonly ColumnID InspizOptReinigung = new ColumnID(nameof(InspizOptReinigung), "Reinigung", "Optische Inspektion");
        public static readonly ColumnID InspizOptTemperatur = new ColumnID(nameof(InspizOptTemperatur), "Temperatur", "Optische Inspektion");
        public static readonly ColumnID InspizOptUhrzeit = new ColumnID(nameof(InspizOptUhrzeit), "Uhrzeit", "Optische Inspektion");
        public static readonly ColumnID InspizOptVideoablagereferenz = new ColumnID(nameof(InspizOptVideoablagereferenz), "Videoablagereferenz", "Optische Inspektion");
        public static readonly ColumnID InspizOptVideospeichermedium = new ColumnID(nameof(InspizOptVideospeichermedium), "Videospeichermedium", "Optische Inspektion");
        public static readonly ColumnID InspizOptWasserhaltung = new ColumnID(nameof(InspizOptWasserhaltung), "Wasserhaltung", "Optische Inspektion");
        public static readonly ColumnID InspizOptWetter = new ColumnID(nameof(InspizOptWetter), "Wetter", "Optische Inspektion");
        /// <summary>
        /// The KZus and RZus blocks use the same eight headers under Schacht and Rohrleitung
        /// groups. Three of each block sit in a subgroup, and the two Max columns sit directly
        /// under Klassifizierung.
        /// </summary>
        public static readonly ColumnID KZusKlasBetrSKBeAuto = new ColumnID(nameof(KZusKlasBetrSKBeAuto), "SKBeAuto", "Schacht / Klassifizierung / Betriebssicherheit");
        public static readonly ColumnID KZusKlasBetrSZBeAuto = new ColumnID(nameof(KZusKlasBetrSZBeAuto), "SZBeAuto", "Schacht / Klassifizierung / Betriebssicherheit");
        public static readonly ColumnID KZusKlasDichSKDeAuto = new ColumnID(nameof(KZusKlasDichSKDeAuto), "SKDeAuto", "Schacht / Klassifizierung / Dichtheit");
        public static readonly ColumnID KZusKlasDichSZDeAuto = new ColumnID(nameof(KZusKlasDichSZDeAuto), "SZDeAuto", "Schacht / Klassifizierung / Dichtheit");
        public static readonly ColumnID KZusKlasMaxSKeAuto = new ColumnID(nameof(KZusKlasMaxSKeAuto), "MaxSKeAuto", "Schacht / Klassifizierung");
        public static readonly ColumnID KZusKlasMaxSZeAuto = new ColumnID(nameof(KZusKlasMaxSZeAuto), "MaxSZeAuto", "Schacht / Klassifizierung");
        public static readonly ColumnID KZusKlasStandSKSeAuto = new ColumnID(nameof(KZusKlasStandSKSeAuto), "SKSeAuto", "Schacht / Klassifizierung / Standsicherheit");
        public static readonly ColumnID KZusKlasStandSZSeAuto = new ColumnID(nameof(KZusKlasStandSZSeAuto), "SZSeAuto", "Schacht / Klassifizierung / Standsicherheit");
        /// <summary>
        /// Only Art, Breite, Hoehe and Sonder recur under Schacht groups. ID is unique to this
        /// group.
        /// </summary>
        public static readonly ColumnID KanteProfilArt = new ColumnID(nameof(KanteProfilArt), "Art", "Kante / Profil");
        public static readonly ColumnID KanteProfilBreite = new ColumnID(nameof(KanteProfilBreite), "Breite", "Kante / Profil");
        public static readonly ColumnID KanteProfilHoehe = new ColumnID(nameof(KanteProfilHoehe), "Hoehe", "Kante / Profil");
        public static readonly ColumnID KanteProfilID = new ColumnID(nameof(KanteProfilID), "ID", "Kante / Profil");
        public static readonly ColumnID KanteProfilSonder = new ColumnID(nameof(KanteProfilSonder), "Sonder", "Kante / Profil");
        public static readonly ColumnID KnotBewBewertungsdatum = new ColumnID(nameof(KnotBewBewertungsdatum), "Bewertungsdatum", "Knoten / Bewertung");
        public static readonly ColumnID KnotBewBewertungsverfahren = new ColumnID(nameof(KnotBewBewertungsverfahren), "Bewertungsverfahren", "Knoten / Bewertung");
        public static readonly ColumnID KnotBewKlasseAutomatisch = new ColumnID(nameof(KnotBewKlasseAutomatisch), "KlasseAutomatisch", "Knoten / Bewertung");
        public static readonly ColumnID KnotBewKlasseManuell = new ColumnID(nameof(KnotBewKlasseManuell), "KlasseManuell", "Knoten / Bewertung");
        public static readonly ColumnID KnotBewMassgebendeQuantifizierung = new ColumnID(nameof(KnotBewMassgebendeQuantifizierung), "MassgebendeQuantifizierung", "Knoten / Bewertung");
        public static readonly ColumnID KnotBewMassgebenderSchaden = new ColumnID(nameof(KnotBewMassgebenderSchaden), "MassgebenderSchaden", "Knoten / Bewertung");
        public static readonly ColumnID KnotBewZahlEndgueltig = new ColumnID(nameof(KnotBewZahlEndgueltig), "ZahlEndgueltig", "Knoten / Bewertung");
        public static readonly ColumnID KnotBewZahlVorlaeufig = new ColumnID(nameof(KnotBewZahlVorlaeufig), "ZahlVorlaeufig", "Knoten / Bewertung");
        public static readonly ColumnID KnotBewZusatzpunkte = new ColumnID(nameof(KnotBewZusatzpunkte), "Zusatzpunkte", "Knoten / Bewertung");
        public static readonly ColumnID KnotGrundArtAuskleidung = new ColumnID(nameof(KnotGrundArtAuskleidung), "ArtAuskleidung", "Knoten / Grunddaten");
        public static readonly ColumnID KnotGrundInnenschutz = new ColumnID(nameof(KnotGrundInnenschutz), "Innenschutz", "Knoten / Grunddaten");
        /// <summary>
        /// The group "Schacht" holds the KnotenSchacht columns. The Schacht subgroups further down
        /// are separate groups with their own headers.
        /// </summary>
        public static readonly ColumnID KnotenSchachtAnzahlAnschluesse = new ColumnID(nameof(KnotenSchachtAnzahlAnschluesse), "AnzahlAnschluesse", "Schacht");
        public static readonly ColumnID KnotenSchachtAnzahlDeckel = new ColumnID(nameof(KnotenSchachtAnzahlDeckel), "AnzahlDeckel", "Schacht");
        public static readonly ColumnID KnotenSchachtArtEinstieghilfe = new ColumnID(nameof(KnotenSchachtArtEinstieghilfe), "ArtEinstieghilfe", "Schacht");
        public static readonly ColumnID KnotenSchachtEinstieg = new ColumnID(nameof(KnotenSchachtEinstieg), "Einstieg", "Schacht");
        public static readonly ColumnID KnotenSchachtFunktion = new ColumnID(nameof(KnotenSchachtFunktion), "Funktion", "Schacht");
        public static readonly ColumnID KnotenSchachtInnenschutz = new ColumnID(nameof(KnotenSchachtInnenschutz), "Innenschutz", "Schacht");
        public static readonly ColumnID KnotenSchachtMaterial = new ColumnID(nameof(KnotenSchachtMaterial), "Material", "Schacht");
        public static readonly ColumnID KnotenSchachtTiefe = new ColumnID(nameof(KnotenSchachtTiefe), "Tiefe", "Schacht");
        public static readonly ColumnID KnotenSchachtUebergabe = new ColumnID(nameof(KnotenSchachtUebergabe), "Uebergabe", "Schacht");
        /// <summary>
        /// KnotenAblauf, KnotenZulauf and their Typ columns also appear under "Rohrleitung /
        /// Grunddaten". Only the group in the tooltip distinguishes them.
        /// </summary>
        public static readonly ColumnID ObjektKanteKnotenAblauf = new ColumnID(nameof(ObjektKanteKnotenAblauf), "KnotenAblauf", "Kante");
        public static readonly ColumnID ObjektKanteKnotenAblaufTyp = new ColumnID(nameof(ObjektKanteKnotenAblaufTyp), "KnotenAblaufTyp", "Kante");
        public static readonly ColumnID ObjektKanteKnotenZulauf = new ColumnID(nameof(ObjektKanteKnotenZulauf), "KnotenZulauf", "Kante");
        public static readonly ColumnID ObjektKanteKnotenZulaufTyp = new ColumnID(nameof(ObjektKanteKnotenZulaufTyp), "KnotenZulaufTyp", "Kante");
        public static readonly ColumnID ObjektKanteLaenge = new ColumnID(nameof(ObjektKanteLaenge), "Laenge", "Kante");
        public static readonly ColumnID ObjektKanteMaterial = new ColumnID(nameof(ObjektKanteMaterial), "Material", "Kante");
        public static readonly ColumnID ObjektKanteSohlhoeheAblauf = new ColumnID(nameof(ObjektKanteSohlhoeheAblauf), "SohlhoeheAblauf", "Kante");
        public static readonly ColumnID ObjektKanteSohlhoeheZulauf = new ColumnID(nameof(ObjektKanteSohlhoeheZulauf), "SohlhoeheZulauf", "Kante");
        public static readonly ColumnID ObjektKanteStrang = new ColumnID(nameof(ObjektKanteStrang), "Strang", "Kante");
        public static readonly ColumnID ObjektKanteTyp = new ColumnID(nameof(ObjektKanteTyp), "Typ", "Kante");
        /// <summary>
        /// Strang and Typ are headers shared by the Kante and Knoten columns.
        /// </summary>
        public static readonly ColumnID ObjektKnotenStrang = new ColumnID(nameof(ObjektKnotenStrang), "Strang", "Knoten");
        public static readonly ColumnID ObjektKnotenTyp = new ColumnID(nameof(ObjektKnotenTyp), "Typ", "Knoten");
        public static readonly ColumnID OptiKnotArtVideoreferenz = new ColumnID(nameof(OptiKnotArtVideoreferenz), "ArtVideoreferenz", "Inspektion Knoten");
        public static readonly ColumnID OptiKnotBezugspunktHorizontal = new ColumnID(nameof(OptiKnotBezugspunktHorizontal), "BezugspunktHorizontal", "Inspektion Knoten");
        public static readonly ColumnID OptiKnotBezugspunktVertikal = new ColumnID(nameof(OptiKnotBezugspunktVertikal), "BezugspunktVertikal", "Inspektion Knoten");
        public static readonly ColumnID OptiRohrArtVideoreferenz = new ColumnID(nameof(OptiRohrArtVideoreferenz), "ArtVideoreferenz", "Inspektion Rohrleitung");
        public static readonly ColumnID OptiRohrBezugspunktLage = new ColumnID(nameof(OptiRohrBezugspunktLage), "BezugspunktLage", "Inspektion Rohrleitung");
        public static readonly ColumnID OptiRohrInspektionsLaenge = new ColumnID(nameof(OptiRohrInspektionsLaenge), "InspektionsLaenge", "Inspektion Rohrleitung");
        public static readonly ColumnID OptiRohrInspektionsart = new ColumnID(nameof(OptiRohrInspektionsart), "Inspektionsart", "Inspektion Rohrleitung");
        public static readonly ColumnID OptiRohrInspektionsrichtung = new ColumnID(nameof(OptiRohrInspektionsrichtung), "Inspektionsrichtung", "Inspektion Rohrleitung");
        public static readonly ColumnID OptiRohrRohrleitungstyp = new ColumnID(nameof(OptiRohrRohrleitungstyp), "Rohrleitungstyp", "Inspektion Rohrleitung");
        /// <summary>
        /// Header and group are the same text, so the tooltip reads "Eigentümer: Eigentümer".
        /// </summary>
        public static readonly ColumnID Owners = new ColumnID(nameof(Owners), "Eigentümer", "Eigentümer");
        public static readonly ColumnID RZusKlasBetrSKBeAuto = new ColumnID(nameof(RZusKlasBetrSKBeAuto), "SKBeAuto", "Rohrleitung / Klassifizierung / Betriebssicherheit");
        public static readonly ColumnID RZusKlasBetrSZBeAuto = new ColumnID(nameof(RZusKlasBetrSZBeAuto), "SZBeAuto", "Rohrleitung / Klassifizierung / Betriebssicherheit");
        public static readonly ColumnID RZusKlasDichSKDeAuto = new ColumnID(nameof(RZusKlasDichSKDeAuto), "SKDeAuto", "Rohrleitung / Klassifizierung / Dichtheit");
        public static readonly ColumnID RZusKlasDichSZDeAuto = new ColumnID(nameof(RZusKlasDichSZDeAuto), "SZDeAuto", "Rohrleitung / Klassifizierung / Dichtheit");
        public static readonly ColumnID RZusKlasMaxSKeAuto = new ColumnID(nameof(RZusKlasMaxSKeAuto), "MaxSKeAuto", "Rohrleitung / Klassifizierung");
        public static readonly ColumnID RZusKlasMaxSZeAuto = new ColumnID(nameof(RZusKlasMaxSZeAuto), "MaxSZeAuto", "Rohrleitung / Klassifizierung");
        public static readonly ColumnID RZusKlasStandSKSeAuto = new ColumnID(nameof(RZusKlasStandSKSeAuto), "SKSeAuto", "Rohrleitung / Klassifizierung / Standsicherheit");
        public static readonly ColumnID RZusKlasStandSZSeAuto = new ColumnID(nameof(RZusKlasStandSZSeAuto), "SZSeAuto", "Rohrleitung / Klassifizierung / Standsicherheit");
        public static readonly ColumnID RohrBewBewertungsdatum = new ColumnID(nameof(RohrBewBewertungsdatum), "Bewertungsdatum", "Rohrleitung / Bewertung");
        public static readonly ColumnID RohrBewBewertungsverfahren = new ColumnID(nameof(RohrBewBewertungsverfahren), "Bewertungsverfahren", "Rohrleitung / Bewertung");
        public static readonly ColumnID RohrBewKlasseAutomatisch = new ColumnID(nameof(RohrBewKlasseAutomatisch), "KlasseAutomatisch", "Rohrleitung / Bewertung");
        public static readonly ColumnID RohrBewKlasseManuell = new ColumnID(nameof(RohrBewKlasseManuell), "KlasseManuell", "Rohrleitung / Bewertung");
        public static readonly ColumnID RohrBewMassgebendeQuantifizierung = new ColumnID(nameof(RohrBewMassgebendeQuantifizierung), "MassgebendeQuantifizierung", "Rohrleitung / Bewertung");
        public static readonly ColumnID RohrBewMassgebenderSchaden = new ColumnID(nameof(RohrBewMassgebenderSchaden), "MassgebenderSchaden", "Rohrleitung / Bewertung");
        public static readonly ColumnID RohrBewZahlEndgueltig = new ColumnID(nameof(RohrBewZahlEndgueltig), "ZahlEndgueltig", "Rohrleitung / Bewertung");
        public static readonly ColumnID RohrBewZahlVorlaeufig = new ColumnID(nameof(RohrBewZahlVorlaeufig), "ZahlVorlaeufig", "Rohrleitung / Bewertung");
        public static readonly ColumnID RohrBewZusatzpunkte = new ColumnID(nameof(RohrBewZusatzpunkte), "Zusatzpunkte", "Rohrleitung / Bewertung");
        public static readonly ColumnID RohrRGrundArtAuskleidung = new ColumnID(nameof(RohrRGrundArtAuskleidung), "ArtAuskleidung", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundHerkunftMaterial = new ColumnID(nameof(RohrRGrundHerkunftMaterial), "HerkunftMaterial", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundHerkunftProfilmasse = new ColumnID(nameof(RohrRGrundHerkunftProfilmasse), "HerkunftProfilmasse", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundInnenschutz = new ColumnID(nameof(RohrRGrundInnenschutz), "Innenschutz", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundKanalArt = new ColumnID(nameof(RohrRGrundKanalArt), "KanalArt", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundKnotenAblauf = new ColumnID(nameof(RohrRGrundKnotenAblauf), "KnotenAblauf", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundKnotenAblaufTyp = new ColumnID(nameof(RohrRGrundKnotenAblaufTyp), "KnotenAblaufTyp", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundKnotenZulauf = new ColumnID(nameof(RohrRGrundKnotenZulauf), "KnotenZulauf", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundKnotenZulaufTyp = new ColumnID(nameof(RohrRGrundKnotenZulaufTyp), "KnotenZulaufTyp", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundMaterial = new ColumnID(nameof(RohrRGrundMaterial), "Material", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundProfilart = new ColumnID(nameof(RohrRGrundProfilart), "Profilart", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundProfilbreite = new ColumnID(nameof(RohrRGrundProfilbreite), "Profilbreite", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundProfilhoehe = new ColumnID(nameof(RohrRGrundProfilhoehe), "Profilhoehe", "Rohrleitung / Grunddaten");
        public static readonly ColumnID RohrRGrundRegeleinzelrohrlaenge = new ColumnID(nameof(RohrRGrundRegeleinzelrohrlaenge), "Regeleinzelrohrlaenge", "Rohrleitung / Grunddaten");
        public static readonly ColumnID SchachtAbdeckungAnzahl = new ColumnID(nameof(SchachtAbdeckungAnzahl), "Anzahl", "Schacht / Abdeckung");
        public static readonly ColumnID SchachtAbdeckungBreite = new ColumnID(nameof(SchachtAbdeckungBreite), "Breite", "Schacht / Abdeckung");
        public static readonly ColumnID SchachtAbdeckungDeckelform = new ColumnID(nameof(SchachtAbdeckungDeckelform), "Deckelform", "Schacht / Abdeckung");
        public static readonly ColumnID SchachtAbdeckungDeckeltyp = new ColumnID(nameof(SchachtAbdeckungDeckeltyp), "Deckeltyp", "Schacht / Abdeckung");
        public static readonly ColumnID SchachtAbdeckungHoehe = new ColumnID(nameof(SchachtAbdeckungHoehe), "Hoehe", "Schacht / Abdeckung");
        public static readonly ColumnID SchachtAbdeckungKlasse = new ColumnID(nameof(SchachtAbdeckungKlasse), "Klasse", "Schacht / Abdeckung");
        public static readonly ColumnID SchachtAbdeckungLaenge = new ColumnID(nameof(SchachtAbdeckungLaenge), "Laenge", "Schacht / Abdeckung");
        public static readonly ColumnID SchachtAbdeckungMaterial = new ColumnID(nameof(SchachtAbdeckungMaterial), "Material", "Schacht / Abdeckung");
        public static readonly ColumnID SchachtAbdeckungSchmutz = new ColumnID(nameof(SchachtAbdeckungSchmutz), "Schmutz", "Schacht / Abdeckung");
        public static readonly ColumnID SchachtAufbauAbdeck = new ColumnID(nameof(SchachtAufbauAbdeck), "Abdeck", "Schacht / Aufbau");
        public static readonly ColumnID SchachtAufbauBreite = new ColumnID(nameof(SchachtAufbauBreite), "Breite", "Schacht / Aufbau");
        public static readonly ColumnID SchachtAufbauForm = new ColumnID(nameof(SchachtAufbauForm), "Form", "Schacht / Aufbau");
        public static readonly ColumnID SchachtAufbauHoehe = new ColumnID(nameof(SchachtAufbauHoehe), "Hoehe", "Schacht / Aufbau");
        public static readonly ColumnID SchachtAufbauKonus = new ColumnID(nameof(SchachtAufbauKonus), "Konus", "Schacht / Aufbau");
        public static readonly ColumnID SchachtAufbauLaenge = new ColumnID(nameof(SchachtAufbauLaenge), "Laenge", "Schacht / Aufbau");
        public static readonly ColumnID SchachtAufbauMaterial = new ColumnID(nameof(SchachtAufbauMaterial), "Material", "Schacht / Aufbau");
        public static readonly ColumnID SchachtUntereSchachtzoneBreiteUnten = new ColumnID(nameof(SchachtUntereSchachtzoneBreiteUnten), "BreiteUnten", "Schacht / Untere Schachtzone");
        public static readonly ColumnID SchachtUntereSchachtzoneHoeheUnten = new ColumnID(nameof(SchachtUntereSchachtzoneHoeheUnten), "HoeheUnten", "Schacht / Untere Schachtzone");
        public static readonly ColumnID SchachtUntereSchachtzoneKonus = new ColumnID(nameof(SchachtUntereSchachtzoneKonus), "Konus", "Schacht / Untere Schachtzone");
        public static readonly ColumnID SchachtUntereSchachtzoneLaengeUnten = new ColumnID(nameof(SchachtUntereSchachtzoneLaengeUnten), "LaengeUnten", "Schacht / Untere Schachtzone");
        public static readonly ColumnID SchachtUntereSchachtzoneMaterialUnten = new ColumnID(nameof(SchachtUntereSchachtzoneMaterialUnten), "MaterialUnten", "Schacht / Untere Schachtzone");
        public static readonly ColumnID SchachtUntereSchachtzonePodest = new ColumnID(nameof(SchachtUntereSchachtzonePodest), "Podest", "Schacht / Untere Schachtzone");
        public static readonly ColumnID SchachtUntereSchachtzoneUebergangplatte = new ColumnID(nameof(SchachtUntereSchachtzoneUebergangplatte), "Uebergangplatte", "Schacht / Untere Schachtzone");
        public static readonly ColumnID SchachtUntereSchachtzoneUntereSchachtzoneForm = new ColumnID(nameof(SchachtUntereSchachtzoneUntereSchachtzoneForm), "UntereSchachtzoneForm", "Schacht / Untere Schachtzone");
        public static readonly ColumnID SchachtUnterteilBreiteUnterteil = new ColumnID(nameof(SchachtUnterteilBreiteUnterteil), "BreiteUnterteil", "Schacht / Unterteil");
        public static readonly ColumnID SchachtUnterteilGerinneform = new ColumnID(nameof(SchachtUnterteilGerinneform), "Gerinneform", "Schacht / Unterteil");
        public static readonly ColumnID SchachtUnterteilHoeheUnterteil = new ColumnID(nameof(SchachtUnterteilHoeheUnterteil), "HoeheUnterteil", "Schacht / Unterteil");
        public static readonly ColumnID SchachtUnterteilLaengeUnterteil = new ColumnID(nameof(SchachtUnterteilLaengeUnterteil), "LaengeUnterteil", "Schacht / Unterteil");
        public static readonly ColumnID SchachtUnterteilMaterialGerinne = new ColumnID(nameof(SchachtUnterteilMaterialGerinne), "MaterialGerinne", "Schacht / Unterteil");
        public static readonly ColumnID SchachtUnterteilMaterialUnterteil = new ColumnID(nameof(SchachtUnterteilMaterialUnterteil), "MaterialUnterteil", "Schacht / Unterteil");
        public static readonly ColumnID SchachtUnterteilUnterteilform = new ColumnID(nameof(SchachtUnterteilUnterteilform), "Unterteilform", "Schacht / Unterteil");
        /// <summary>
        /// A new column only needs a public static readonly ColumnID field. The dictionary below
        /// picks it up by reflection, and nothing else has to be registered.
        /// </summary>
        public static readonly ColumnID StamAbwasserAlteObjekt = new ColumnID(nameof(StamAbwasserAlteObjekt), "AlteObjekt", "Abwassertechnische Anlage");
        public static readonly ColumnID StamAbwasserBaujahr = new ColumnID(nameof(StamAbwasserBaujahr), "Baujahr", "Abwassertechnische Anlage");
        public static readonly ColumnID StamAbwasserEntwaesse = new ColumnID(nameof(StamAbwasserEntwaesse), "Entwaesse", "Abwassertechnische Anlage");
        public static readonly ColumnID StamAbwasserKommentar = new ColumnID(nameof(StamAbwasserKommentar), "Kommentar", "Abwassertechnische Anlage");
        public static readonly ColumnID StamAbwasserLISA = new ColumnID(nameof(StamAbwasserLISA), "LISA", "Abwassertechnische Anlage");
        public static readonly ColumnID StamAbwasserObjektart = new ColumnID(nameof(StamAbwasserObjektart), "Objektart", "Abwassertechnische Anlage");
        public static readonly ColumnID StamAbwasserObjektbezeichnung = new ColumnID(nameof(StamAbwasserObjektbezeichnung), "Objektbezeichnung", "Abwassertechnische Anlage");
        public static readonly ColumnID StamAbwasserReihen = new ColumnID(nameof(StamAbwasserReihen), "Reihen", "Abwassertechnische Anlage");
        public static readonly ColumnID StamAbwasserStatus = new ColumnID(nameof(StamAbwasserStatus), "Status", "Abwassertechnische Anlage");
        public static readonly ColumnID ZusInspAnlagentyp = new ColumnID(nameof(ZusInspAnlagentyp), "Anlagentyp", "Inspizierte Anlage");
        public static readonly ColumnID ZusInspObjektbezeichnung = new ColumnID(nameof(ZusInspObjektbezeichnung), "Objektbezeichnung", "Inspizierte Anlage");

        /// <summary>
        /// Static field initializers run in the order they are written. This field must stay below
        /// every ColumnID field; otherwise GetValue returns null for later fields and c.Name throws
        /// in the type initializer. Only public static fields of exactly type ColumnID are
        /// collected, so properties, private fields and derived types are left out. ToDictionary
        /// throws on two equal names, which would make the whole class fail on first use. Keys are
        /// compared case-sensitively.
        /// </summary>
        static readonly Dictionary<string, ColumnID> all = typeof(IsybauColumns)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.FieldType == typeof(ColumnID))
            .Select(f => (ColumnID)f.GetValue(null))
            .ToDictionary(c => c.Name);

        /// <summary> Description shown in the status bar for a grid column; "" for a column that is no ISYBAU column. </summary>
        public static string GetColumnDescription(string columnName)
        {
            // Any name that is not a key, such as a non-ISYBAU grid column, yields "" rather than
            // an exception. A null columnName still throws, as Dictionary does not accept null
            // keys.
            return all.TryGetValue(columnName, out var c) ? c.TooltipText : "";
        }
    }
}
