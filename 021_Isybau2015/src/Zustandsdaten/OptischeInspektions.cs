using System;
using System.Collections.Generic;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten;

namespace Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions {
    /// <summary>
    /// Inspected pipe. RGrunddaten, the RZustand list and Bewertung live in the Rohrleitungs
    /// namespaces, and all take a Rohrleitung parent.
    /// </summary>
    public class Rohrleitung : IsybauObject<OptischeInspektion> {
        public Rohrleitung(OptischeInspektion parent) : base(parent) { }
        public int Rohrleitungstyp { get => Get<int>(); set => Set(value); }
        public string RohrleitungstypFormatted => Formatted();
        public string Inspektionsrichtung { get => Get<string>(); set => Set(value); }
        public int Inspektionsart { get => Get<int>(); set => Set(value); }
        public string InspektionsartFormatted => Formatted();
        public double Inspektionslaenge { get => Get<double>(); set => Set(value); }
        public string InspektionslaengeFormatted => Formatted();
        public int BezugspunktLage { get => Get<int>(); set => Set(value); }
        public string BezugspunktLageFormatted => Formatted();
        public int ArtVideoreferenz { get => Get<int>(); set => Set(value); }
        public string ArtVideoreferenzFormatted => Formatted();
        public RGrunddaten RGrunddaten { get => Get<RGrunddaten>(); set => Set(value); }
        /// <summary>
        /// Maps to Inspektionsdaten/RZustand. The list is get-only and never null, and items keep
        /// the order in which they are added.
        /// </summary>
        [IsybauElement("Inspektionsdaten/RZustand")]
        public List<RZustand> RZustands { get; } = new List<RZustand>();
        /// <summary>
        /// This must stay qualified. The file imports both Rohrleitungs and Knotens, each of which
        /// has a Bewertung, so a bare name would be ambiguous.
        /// </summary>
        public Rohrleitungs.Bewertung Bewertung { get => Get<Rohrleitungs.Bewertung>(); set => Set(value); }
    }

    /// <summary>
    /// Inspected node. This is a different type from the Knoten in the Stammdaten Objektarts
    /// namespace.
    /// </summary>
    public class Knoten : IsybauObject<OptischeInspektion> {
        public Knoten(OptischeInspektion parent) : base(parent) { }
        public int ArtVideoreferenz { get => Get<int>(); set => Set(value); }
        public string ArtVideoreferenzFormatted => Formatted();
        public string BezugspunktHorizontal { get => Get<string>(); set => Set(value); }
        public string BezugspunktHorizontalFormatted => Formatted();
        public string BezugspunktVertikal { get => Get<string>(); set => Set(value); }
        public string BezugspunktVertikalFormatted => Formatted();
        public KGrunddaten KGrunddaten { get => Get<KGrunddaten>(); set => Set(value); }
        /// <summary>
        /// Maps to Inspektionsdaten/KZustand, the same list pattern as Rohrleitung.RZustands.
        /// </summary>
        [IsybauElement("Inspektionsdaten/KZustand")]
        public List<KZustand> KZustands { get; } = new List<KZustand>();
        /// <summary>
        /// Qualified for the same ambiguity as Rohrleitung.Bewertung.
        /// </summary>
        public Knotens.Bewertung Bewertung { get => Get<Knotens.Bewertung>(); set => Set(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens {
    public class KGrunddaten : IsybauObject<Knoten> {
        public KGrunddaten(Knoten parent) : base(parent) { }
        public int ArtAuskleidung { get => Get<int>(); set => Set(value); }
        public string ArtAuskleidungFormatted => Formatted();
        public string Innenschutz { get => Get<string>(); set => Set(value); }
    }

    /// <summary>
    /// KlasseManuell is the only class value with an IsSet flag, so it can be dropped while
    /// KlasseAutomatisch stays. ClearKlasseManuell only writes that flag. Rohrleitungs.Bewertung
    /// mirrors this class, so changes usually need repeating there.
    /// </summary>
    public class Bewertung : IsybauObject<Knoten> {
        public Bewertung(Knoten parent) : base(parent) { }
        public string Bewertungsverfahren { get => Get<string>(); set => Set(value); }
        public DateTime Bewertungsdatum { get => Get<DateTime>(); set => Set(value); }
        public string BewertungsdatumFormatted => Formatted();
        public int KlasseAutomatisch { get => Get<int>(); set => Set(value); }
        public string KlasseAutomatischFormatted => Formatted();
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

namespace Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten {
    using global::Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustands;
    /// <summary>
    /// One finding at a node. Knoten binds to OptischeInspektions.Knoten through the enclosing
    /// namespace, not to the master-data Knoten.
    /// </summary>
    public class KZustand : IsybauObject<Knoten> {
        public KZustand(Knoten parent) : base(parent) { }
        public string InspektionsKode { get => Get<string>(); set => Set(value); }
        public string Charakterisierung1 { get => Get<string>(); set => Set(value); }
        public string Charakterisierung2 { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// This is typed object because one property covers two elements: the attribute names
        /// Quantifizierung1Numerisch and the text element Quantifizierung1Text. The stored value
        /// may be a number or a string, and callers must test which.
        /// </summary>
        [IsybauElement("Quantifizierung1Numerisch", Text = "Quantifizierung1Text")]
        public object Auswahlelement1Numerisch { get => Get<object>(); set => Set(value); }
        public string Auswahlelement1NumerischFormatted => Formatted();
        /// <summary>
        /// Same pairing as the first quantification, with Quantifizierung2Numerisch and
        /// Quantifizierung2Text.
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
        public double VertikaleLage { get => Get<double>(); set => Set(value); }
        public string VertikaleLageFormatted => Formatted();
        public bool Verbindung { get => Get<bool>(); set => Set(value); }
        public string VerbindungFormatted => Formatted();
        public string Schachtbereich { get => Get<string>(); set => Set(value); }
        public string KVerfahrenSanierung { get => Get<string>(); set => Set(value); }
        public string Fotodatei { get => Get<string>(); set => Set(value); }
        public string Kommentar { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// The using inside the enclosing namespace resolves this to KZustands.Klassifizierung.
        /// Rohrleitungs has a same-named class with an RZustand parent.
        /// </summary>
        public Klassifizierung Klassifizierung { get => Get<Klassifizierung>(); set => Set(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustands {
    using global::Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustands.Klassifizierungs;
    /// <summary>
    /// Same fields as the RZustands version. It has to be a separate class because its parent type
    /// is KZustand.
    /// </summary>
    public class Klassifizierung : IsybauObject<KZustand> {
        public Klassifizierung(KZustand parent) : base(parent) { }
        public double MaxSZeAuto { get => Get<double>(); set => Set(value); }
        public string MaxSZeAutoFormatted => Formatted();
        public int MaxSKeAuto { get => Get<int>(); set => Set(value); }
        public string MaxSKeAutoFormatted => Formatted();
        public Dichtheit Dichtheit { get => Get<Dichtheit>(); set => Set(value); }
        public Standsicherheit Standsicherheit { get => Get<Standsicherheit>(); set => Set(value); }
        public Betriebssicherheit Betriebssicherheit { get => Get<Betriebssicherheit>(); set => Set(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustands.Klassifizierungs {
    /// <summary>
    /// Dichtheit, Standsicherheit and Betriebssicherheit mirror their Rohrleitungs counterparts
    /// field for field. They differ only in their Klassifizierung parent type.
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
