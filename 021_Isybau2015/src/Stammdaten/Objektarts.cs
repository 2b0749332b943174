using System;
using System.Collections.Generic;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Haltungs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts;

namespace Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts {
    /// <summary> The part chosen by an object's Objektart: a Kante or a Knoten. </summary>
    public interface IObjektChild {
        AbwassertechnischeAnlagen Parent { get; }
    }

    /// <summary>
    /// IObjektChild.Parent is not declared in this class, so the IsybauObject base must supply it.
    /// Changing the type argument from AbwassertechnischeAnlagen would break the interface.
    /// </summary>
    public class Kante : IsybauObject<AbwassertechnischeAnlagen>, IObjektChild {
        public Kante(AbwassertechnischeAnlagen parent) : base(parent) { }
        public int KantenTyp { get => Get<int>(); set => Set(value); }
        public string KantenTypComboBoxValue => ComboBoxValue();
        public string KnotenZulauf { get => Get<string>(); set => Set(value); }
        public bool KnotenZulaufIsSet { get => IsSet(); set => SetIsSet(value); }
        /// <summary>
        /// KnotenZulaufTyp has no enum of its own here and is handled as a raw int.
        /// </summary>
        public int KnotenZulaufTyp { get => Get<int>(); set => Set(value); }
        public bool KnotenZulaufTypIsSet { get => IsSet(); set => SetIsSet(value); }
        public string KnotenZulaufTypComboBoxValue => ComboBoxValue();
        public string KnotenAblauf { get => Get<string>(); set => Set(value); }
        public bool KnotenAblaufIsSet { get => IsSet(); set => SetIsSet(value); }
        /// <summary>
        /// This is a plain int. The KnotenAblaufTyp enum gives names to 0 and 1, and comparing
        /// against it needs a cast.
        /// </summary>
        public int KnotenAblaufTyp { get => Get<int>(); set => Set(value); }
        public bool KnotenAblaufTypIsSet { get => IsSet(); set => SetIsSet(value); }
        public string KnotenAblaufTypComboBoxValue => ComboBoxValue();
        public double SohlhoeheZulauf { get => Get<double>(); set => Set(value); }
        public string SohlhoeheZulaufFormatted => Formatted();
        public double SohlhoeheAblauf { get => Get<double>(); set => Set(value); }
        public string SohlhoeheAblaufFormatted => Formatted();
        public double Laenge { get => Get<double>(); set => Set(value); }
        public string LaengeFormatted => Formatted();
        public string Material { get => Get<string>(); set => Set(value); }
        public string Strang { get => Get<string>(); set => Set(value); }
        public Profil Profil { get => Get<Profil>(); set => Set(value); }
        /// <summary>
        /// Only an IKanteChild fits here: Haltung, Leitung, Rinne, Gerinne or another implementer.
        /// Which one belongs depends on KantenTyp, and nothing in this class enforces that pairing.
        /// </summary>
        public IKanteChild Auswahlelement { get => Get<IKanteChild>(); set => Set(value); }
    }

    /// <summary>
    /// Knoten satisfies IObjektChild in the same way as Kante, through the base Parent.
    /// </summary>
    public class Knoten : IsybauObject<AbwassertechnischeAnlagen>, IObjektChild {
        public Knoten(AbwassertechnischeAnlagen parent) : base(parent) { }
        public int KnotenTyp { get => Get<int>(); set => Set(value); }
        public string KnotenTypComboBoxValue => ComboBoxValue();
        public string Strang { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// This is typed object because Schacht and Bauwerk share no interface. The compiler checks
        /// nothing here, so readers must test the runtime type.
        /// </summary>
        public object Auswahlelement { get => Get<object>(); set => Set(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes {
    /// <summary> The part chosen by an edge's KantenTyp: Haltung, Leitung, Rinne or Gerinne. </summary>
    public interface IKanteChild { }

    /// <summary> Kind of the node an edge runs into (Kante.KnotenAblaufTyp): a shaft or another edge. </summary>
    public enum KnotenAblaufTyp { KnotenAblaufTyp_ABW_Schacht = 0, KnotenAblaufTyp_ABW_Teileinsatz = 1 }

    /// <summary>
    /// Pipe variant of Kante.Auswahlelement. Its Anschlussdaten takes this Haltung as parent, so it
    /// exists only under a Haltung edge.
    /// </summary>
    public class Haltung : IsybauObject<Kante>, IKanteChild {
        public Haltung(Kante parent) : base(parent) { }
        /// <summary>
        /// Nullable, with no IsSet flag: null itself marks the function as absent. The other Kante
        /// children use the same pattern.
        /// </summary>
        public int? HaltungsFunktion { get => Get<int?>(); set => Set(value); }
        public int Auskleidung { get => Get<int>(); set => Set(value); }
        public double Rohrlaenge { get => Get<double>(); set => Set(value); }
        public Anschlussdaten Anschlussdaten { get => Get<Anschlussdaten>(); set => Set(value); }
    }

    public class Leitung : IsybauObject<Kante>, IKanteChild {
        public Leitung(Kante parent) : base(parent) { }
        public int? LeitungsFunktion { get => Get<int?>(); set => Set(value); }
    }

    public class Rinne : IsybauObject<Kante>, IKanteChild {
        public Rinne(Kante parent) : base(parent) { }
        public int? RinnenFunktion { get => Get<int?>(); set => Set(value); }
    }

    public class Gerinne : IsybauObject<Kante>, IKanteChild {
        public Gerinne(Kante parent) : base(parent) { }
        public int? GerinnerFunktion { get => Get<int?>(); set => Set(value); }
    }

    /// <summary>
    /// Cross-section of an edge. Only Profilbreite has an IsSet flag, so Profilhoehe cannot be
    /// marked unset in the same way.
    /// </summary>
    public class Profil : IsybauObject<Kante> {
        public Profil(Kante parent) : base(parent) { }
        public bool SonderprofilVorhanden { get => Get<bool>(); set => Set(value); }
        public string SonderprofilVorhandenFormatted => Formatted();
        public int ProfilID { get => Get<int>(); set => Set(value); }
        public string ProfilIDFormatted => Formatted();
        public int Profilart { get => Get<int>(); set => Set(value); }
        public string ProfilartComboBoxValue => ComboBoxValue();
        public int Profilbreite { get => Get<int>(); set => Set(value); }
        public bool ProfilbreiteIsSet { get => IsSet(); set => SetIsSet(value); }
        public string ProfilbreiteFormatted => Formatted();
        public int Profilhoehe { get => Get<int>(); set => Set(value); }
        public string ProfilhoeheFormatted => Formatted();
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Haltungs {
    public class Anschlussdaten : IsybauObject<Haltung> {
        public Anschlussdaten(Haltung parent) : base(parent) { }
        public string Anschlussart { get => Get<string>(); set => Set(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens {
    /// <summary>
    /// Shaft variant of Knoten.Auswahlelement. Abdeckung, Aufbau, UntereSchachtzone and Unterteil
    /// each take this Schacht as parent and cannot hang under a Bauwerk.
    /// </summary>
    public class Schacht : IsybauObject<Knoten> {
        public Schacht(Knoten parent) : base(parent) { }
        public double Schachttiefe { get => Get<double>(); set => Set(value); }
        public bool SchachttiefeIsSet { get => IsSet(); set => SetIsSet(value); }
        public string SchachttiefeFormatted => Formatted();
        public int SchachtFunktion { get => Get<int>(); set => Set(value); }
        public bool SchachtFunktionIsSet { get => IsSet(); set => SetIsSet(value); }
        public string SchachtFunktionComboBoxValue => ComboBoxValue();
        public int AnzahlAnschluesse { get => Get<int>(); set => Set(value); }
        public string AnzahlAnschluesseFormatted => Formatted();
        public int AnzahlDeckel { get => Get<int>(); set => Set(value); }
        public string AnzahlDeckelFormatted => Formatted();
        public int ArtEinstieghilfe { get => Get<int>(); set => Set(value); }
        public string ArtEinstieghilfeComboBoxValue => ComboBoxValue();
        public bool Einstieghilfe { get => Get<bool>(); set => Set(value); }
        public string EinstieghilfeFormatted => Formatted();
        public int MaterialSteighilfen { get => Get<int>(); set => Set(value); }
        public string MaterialSteighilfenComboBoxValue => ComboBoxValue();
        public string Innenschutz { get => Get<string>(); set => Set(value); }
        public bool Uebergabeschacht { get => Get<bool>(); set => Set(value); }
        public string UebergabeschachtFormatted => Formatted();
        public Abdeckung Abdeckung { get => Get<Abdeckung>(); set => Set(value); }
        public Aufbau Aufbau { get => Get<Aufbau>(); set => Set(value); }
        public UntereSchachtzone UntereSchachtzone { get => Get<UntereSchachtzone>(); set => Set(value); }
        public Unterteil Unterteil { get => Get<Unterteil>(); set => Set(value); }
    }

    /// <summary>
    /// Other variant of Knoten.Auswahlelement, with the same Knoten parent type as Schacht.
    /// </summary>
    public class Bauwerk : IsybauObject<Knoten> {
        public Bauwerk(Knoten parent) : base(parent) { }
        public int Bauwerkstyp { get => Get<int>(); set => Set(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts {
    /// <summary>
    /// Only the two cover dimensions carry IsSet flags. The ring count and height do not.
    /// </summary>
    public class Abdeckung : IsybauObject<Schacht> {
        public Abdeckung(Schacht parent) : base(parent) { }
        public string Deckelform { get => Get<string>(); set => Set(value); }
        public int Deckeltyp { get => Get<int>(); set => Set(value); }
        public string DeckeltypComboBoxValue => ComboBoxValue();
        public string Abdeckungsklasse { get => Get<string>(); set => Set(value); }
        public string MaterialAbdeckung { get => Get<string>(); set => Set(value); }
        public double LaengeDeckel { get => Get<double>(); set => Set(value); }
        public bool LaengeDeckelIsSet { get => IsSet(); set => SetIsSet(value); }
        public string LaengeDeckelFormatted => Formatted();
        public double BreiteDeckel { get => Get<double>(); set => Set(value); }
        public bool BreiteDeckelIsSet { get => IsSet(); set => SetIsSet(value); }
        public string BreiteDeckelFormatted => Formatted();
        public int AnzahlAuflageringe { get => Get<int>(); set => Set(value); }
        public string AnzahlAuflageringeFormatted => Formatted();
        public double HoeheAuflageringe { get => Get<double>(); set => Set(value); }
        public string HoeheAuflageringeFormatted => Formatted();
        public bool Schmutzfaenger { get => Get<bool>(); set => Set(value); }
        public string SchmutzfaengerFormatted => Formatted();
    }

    /// <summary>
    /// Material and all three dimensions carry IsSet flags, so each can be absent on its own.
    /// </summary>
    public class Aufbau : IsybauObject<Schacht> {
        public Aufbau(Schacht parent) : base(parent) { }
        public string Aufbauform { get => Get<string>(); set => Set(value); }
        public string MaterialAufbau { get => Get<string>(); set => Set(value); }
        public bool MaterialAufbauIsSet { get => IsSet(); set => SetIsSet(value); }
        public double LaengeAufbau { get => Get<double>(); set => Set(value); }
        public bool LaengeAufbauIsSet { get => IsSet(); set => SetIsSet(value); }
        public string LaengeAufbauFormatted => Formatted();
        public double BreiteAufbau { get => Get<double>(); set => Set(value); }
        public bool BreiteAufbauIsSet { get => IsSet(); set => SetIsSet(value); }
        public string BreiteAufbauFormatted => Formatted();
        public double HoeheAufbau { get => Get<double>(); set => Set(value); }
        public bool HoeheAufbauIsSet { get => IsSet(); set => SetIsSet(value); }
        public string HoeheAufbauFormatted => Formatted();
        public bool Abdeckplatte { get => Get<bool>(); set => Set(value); }
        public string AbdeckplatteFormatted => Formatted();
        public bool Konus { get => Get<bool>(); set => Set(value); }
        public string KonusFormatted => Formatted();
    }

    /// <summary>
    /// Unlike Aufbau and Unterteil, none of the dimensions here carry an IsSet flag.
    /// </summary>
    public class UntereSchachtzone : IsybauObject<Schacht> {
        public UntereSchachtzone(Schacht parent) : base(parent) { }
        public string UntereSchachtzoneForm { get => Get<string>(); set => Set(value); }
        public string MaterialUnten { get => Get<string>(); set => Set(value); }
        public double LaengeUnten { get => Get<double>(); set => Set(value); }
        public string LaengeUntenFormatted => Formatted();
        public double BreiteUnten { get => Get<double>(); set => Set(value); }
        public string BreiteUntenFormatted => Formatted();
        public double HoeheUnten { get => Get<double>(); set => Set(value); }
        public string HoeheUntenFormatted => Formatted();
        public bool Konus { get => Get<bool>(); set => Set(value); }
        public string KonusFormatted => Formatted();
        public bool Podest { get => Get<bool>(); set => Set(value); }
        public string PodestFormatted => Formatted();
        public bool Uebergangsplatte { get => Get<bool>(); set => Set(value); }
        public string UebergangsplatteFormatted => Formatted();
    }

    /// <summary>
    /// Gerinneform also has a Formatted view, while MaterialGerinne is a bare string.
    /// </summary>
    public class Unterteil : IsybauObject<Schacht> {
        public Unterteil(Schacht parent) : base(parent) { }
        public string Unterteilform { get => Get<string>(); set => Set(value); }
        public string MaterialUnterteil { get => Get<string>(); set => Set(value); }
        public bool MaterialUnterteilIsSet { get => IsSet(); set => SetIsSet(value); }
        public double LaengeUnterteil { get => Get<double>(); set => Set(value); }
        public bool LaengeUnterteilIsSet { get => IsSet(); set => SetIsSet(value); }
        public string LaengeUnterteilFormatted => Formatted();
        public double BreiteUnterteil { get => Get<double>(); set => Set(value); }
        public bool BreiteUnterteilIsSet { get => IsSet(); set => SetIsSet(value); }
        public string BreiteUnterteilFormatted => Formatted();
        public double HoeheUnterteil { get => Get<double>(); set => Set(value); }
        public bool HoeheUnterteilIsSet { get => IsSet(); set => SetIsSet(value); }
        public string HoeheUnterteilFormatted => Formatted();
        public string Gerinneform { get => Get<string>(); set => Set(value); }
        public string GerinneformFormatted => Formatted();
        public string MaterialGerinne { get => Get<string>(); set => Set(value); }
    }
}
