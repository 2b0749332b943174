using System;
using System.Collections.Generic;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten.RZustands;

namespace Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs {
    /// <summary>
    /// Master data recorded with a pipe inspection. Like Objektarts.Kante it holds node names as
    /// strings and their types as ints, but has no IsSet flags and takes a Rohrleitung parent.
    /// </summary>
    public class RGrunddaten : IsybauObject<Rohrleitung> {
        public RGrunddaten(Rohrleitung parent) : base(parent) { }
        public string KnotenZulauf { get => Get<string>(); set => Set(value); }
        public int KnotenZulaufTyp { get => Get<int>(); set => Set(value); }
        public string KnotenZulaufTypFormatted => Formatted();
        public string KnotenAblauf { get => Get<string>(); set => Set(value); }
        public int KnotenAblaufTyp { get => Get<int>(); set => Set(value); }
        public string KnotenAblaufTypFormatted => Formatted();
        public int HerkunftProfilmasse { get => Get<int>(); set => Set(value); }
        public string HerkunftProfilmasseFormatted => Formatted();
        public int Profilart { get => Get<int>(); set => Set(value); }
        public string ProfilartFormatted => Formatted();
        public int Profilhoehe { get => Get<int>(); set => Set(value); }
        public string ProfilhoeheFormatted => Formatted();
        public int Profilbreite { get => Get<int>(); set => Set(value); }
        public string ProfilbreiteFormatted => Formatted();
        public int HerkunftMaterial { get => Get<int>(); set => Set(value); }
        public string HerkunftMaterialFormatted => Formatted();
        public string Material { get => Get<string>(); set => Set(value); }
        public double Regeleinzelrohrlaenge { get => Get<double>(); set => Set(value); }
        public string RegeleinzelrohrlaengeFormatted => Formatted();
        public string Kanalart { get => Get<string>(); set => Set(value); }
        public string Innenschutz { get => Get<string>(); set => Set(value); }
        public int ArtAuskleidung { get => Get<int>(); set => Set(value); }
        public string ArtAuskleidungFormatted => Formatted();
    }

    /// <summary>
    /// This differs from Knotens.Bewertung only by BewertungsverfahrenFormatted and the Rohrleitung
    /// parent. A change to one class usually has to be repeated in the other.
    /// </summary>
    public class Bewertung : IsybauObject<Rohrleitung> {
        public Bewertung(Rohrleitung parent) : base(parent) { }
        public string Bewertungsverfahren { get => Get<string>(); set => Set(value); }
        public string BewertungsverfahrenFormatted => Formatted();
        public DateTime Bewertungsdatum { get => Get<DateTime>(); set => Set(value); }
        public string BewertungsdatumFormatted => Formatted();
        public int KlasseAutomatisch { get => Get<int>(); set => Set(value); }
        public string KlasseAutomatischFormatted => Formatted();
        /// <summary>
        /// KlasseManuell has a flag while KlasseAutomatisch does not. ClearKlasseManuell only sets
        /// the flag to false.
        /// </summary>
        public int KlasseManuell { get => Get<int>(); set => Set(value); }
        public bool KlasseManuellIsSet { get => IsSet(); set => SetIsSet(value); }
        public string KlasseManuellFormatted => Formatted();
        public double MassgebendeQuantifizierung { get => Get<double>(); set => Set(value); }
        public string MassgebendeQuantifizierungFormatted => Formatted();
        public string MassgebenderSchaden { get => Get<string>(); set => Set(value); }
        public double ZahlVorlaeufig { get => Get<double>(); set => Set(value); }
        public string ZahlVorlaeufigFormatted => Formatted();
        public double ZahlEndgueltig { get => Get<double>(); set => Set(value); }
        public string ZahlEndgueltigFormatted => Formatted();
        public double Zusatzpunkte { get => Get<double>(); set => Set(value); }
        public string ZusatzpunkteFormatted => Formatted();
        /// <summary> Drops the manually set class. </summary>
        public void ClearKlasseManuell() => KlasseManuellIsSet = false;
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten {
    /// <summary>
    /// One finding along a pipe. Its Klassifizierung resolves through the file-level using of
    /// RZustands, not the node variant.
    /// </summary>
    public class RZustand : IsybauObject<Rohrleitung> {
        public RZustand(Rohrleitung parent) : base(parent) { }
        public double Station { get => Get<double>(); set => Set(value); }
        public string StationFormatted => Formatted();
        /// <summary>
        /// This is object-typed like the quantification properties, so its runtime type has to be
        /// tested before use.
        /// </summary>
        public object AuswahlelementTimecode { get => Get<object>(); set => Set(value); }
        public string AuswahlelementTimecodeFormatted => Formatted();
        public string InspektionsKode { get => Get<string>(); set => Set(value); }
        public string Charakterisierung1 { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Only Charakterisierung1 has an IsSet flag. Charakterisierung2, and both
        /// characterisations in KZustand, have none.
        /// </summary>
        public bool Charakterisierung1IsSet { get => IsSet(); set => SetIsSet(value); }
        public string Charakterisierung2 { get => Get<string>(); set => Set(value); }
        public bool Verbindung { get => Get<bool>(); set => Set(value); }
        /// <summary>
        /// Same number-or-text pairing as KZustand: Quantifizierung1Numerisch with the text element
        /// Quantifizierung1Text.
        /// </summary>
        [IsybauElement("Quantifizierung1Numerisch", Text = "Quantifizierung1Text")]
        public object Auswahlelement1Numerisch { get => Get<object>(); set => Set(value); }
        public string Auswahlelement1NumerischFormatted => Formatted();
        /// <summary>
        /// Second quantification, paired with Quantifizierung2Text in the same way.
        /// </summary>
        [IsybauElement("Quantifizierung2Numerisch", Text = "Quantifizierung2Text")]
        public object Auswahlelement2Numerisch { get => Get<object>(); set => Set(value); }
        public string Auswahlelement2NumerischFormatted => Formatted();
        public string Streckenschaden { get => Get<string>(); set => Set(value); }
        public int StreckenschadenLfdNr { get => Get<int>(); set => Set(value); }
        public string StreckenschadenLfdNrFormatted => Formatted();
        public int PositionVon { get => Get<int>(); set => Set(value); }
        public string PositionVonFormatted => Formatted();
        public int PositionBis { get => Get<int>(); set => Set(value); }
        public string PositionBisFormatted => Formatted();
        public string GrundAbbruch { get => Get<string>(); set => Set(value); }
        public string BezeichnungSanierung { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Holds the renovation code itself. AuswahlelementSanierungSelected says which of the two
        /// kinds it is, so the two should be written together.
        /// </summary>
        public string AuswahlelementSanierung { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// BAKSanierung is the enum's first member and zero value.
        /// </summary>
        public AuswahlElementSanierung AuswahlelementSanierungSelected { get => Get<AuswahlElementSanierung>(); set => Set(value); }
        public int QZustandSanierung { get => Get<int>(); set => Set(value); }
        public string QZustandSanierungFormatted => Formatted();
        public string RVerfahrenSanierung { get => Get<string>(); set => Set(value); }
        public string Fotodatei { get => Get<string>(); set => Set(value); }
        public string FotoSpeichermedium { get => Get<string>(); set => Set(value); }
        public string Fotonummer { get => Get<string>(); set => Set(value); }
        public string Kommentar { get => Get<string>(); set => Set(value); }
        public int Gruppe { get => Get<int>(); set => Set(value); }
        public string GruppeFormatted => Formatted();
        /// <summary>
        /// Bound to RZustands.Klassifizierung by the file-level using. The KZustands class of the
        /// same name is not in scope here.
        /// </summary>
        public Klassifizierung Klassifizierung { get => Get<Klassifizierung>(); set => Set(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten.RZustands {
    using global::Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten.RZustands.Klassifizierungs;
    /// <summary> Which of the two renovation codes RZustand.AuswahlelementSanierung holds. </summary>
    public enum AuswahlElementSanierung { BAKSanierung, BALSanierung }

    /// <summary>
    /// Same fields as the KZustands version. It is separate because its parent type is RZustand.
    /// </summary>
    public class Klassifizierung : IsybauObject<RZustand> {
        public Klassifizierung(RZustand parent) : base(parent) { }
        public double MaxSZeAuto { get => Get<double>(); set => Set(value); }
        public string MaxSZeAutoFormatted => Formatted();
        public int MaxSKeAuto { get => Get<int>(); set => Set(value); }
        public string MaxSKeAutoFormatted => Formatted();
        public Dichtheit Dichtheit { get => Get<Dichtheit>(); set => Set(value); }
        public Standsicherheit Standsicherheit { get => Get<Standsicherheit>(); set => Set(value); }
        public Betriebssicherheit Betriebssicherheit { get => Get<Betriebssicherheit>(); set => Set(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten.RZustands.Klassifizierungs {
    /// <summary>
    /// These three classes mirror the node-side Klassifizierungs classes. Keep their fields in step
    /// when one side changes.
    /// </summary>
    public class Dichtheit : IsybauObject<Klassifizierung> {
        public Dichtheit(Klassifizierung parent) : base(parent) { }
        public double SZDeAuto { get => Get<double>(); set => Set(value); }
        public string SZDeAutoFormatted => Formatted();
        public int SKDeAuto { get => Get<int>(); set => Set(value); }
        public string SKDeAutoFormatted => Formatted();
    }

    public class Standsicherheit : IsybauObject<Klassifizierung> {
        public Standsicherheit(Klassifizierung parent) : base(parent) { }
        public double SZSeAuto { get => Get<double>(); set => Set(value); }
        public string SZSeAutoFormatted => Formatted();
        public int SKSeAuto { get => Get<int>(); set => Set(value); }
        public string SKSeAutoFormatted => Formatted();
    }

    public class Betriebssicherheit : IsybauObject<Klassifizierung> {
        public Betriebssicherheit(Klassifizierung parent) : base(parent) { }
        public double SZBeAuto { get => Get<double>(); set => Set(value); }
        public string SZBeAutoFormatted => Formatted();
        public int SKBeAuto { get => Get<int>(); set => Set(value); }
        public string SKBeAutoFormatted => Formatted();
    }
}
