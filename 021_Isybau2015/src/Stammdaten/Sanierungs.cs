using System;
using System.Collections.Generic;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Sanierungs.Massnahmens;

namespace Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Sanierungs {
    /// <summary>
    /// One measure under a Sanierung. Abnahmedatum is a non-nullable DateTime with no IsSet flag,
    /// so it cannot be null or flagged unset.
    /// </summary>
    public class Massnahme : IsybauObject<Sanierung> {
        public Massnahme(Sanierung parent) : base(parent) { }
        public string BezeichnungMassnahme { get => Get<string>(); set => Set(value); }
        public string Verfahrensbezeichnung { get => Get<string>(); set => Set(value); }
        public int Sanierungsumfang { get => Get<int>(); set => Set(value); }
        public DateTime Abnahmedatum { get => Get<DateTime>(); set => Set(value); }
        public string Kommentar { get => Get<string>(); set => Set(value); }
        public Lagedaten Lagedaten { get => Get<Lagedaten>(); set => Set(value); }
        public Materialkennwerte Materialkennwerte { get => Get<Materialkennwerte>(); set => Set(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Sanierungs.Massnahmens {
    /// <summary>
    /// Every field here, strings included, has its own IsSet companion, so each one can be marked
    /// absent independently of the others.
    /// </summary>
    public class Lagedaten : IsybauObject<Massnahme> {
        public Lagedaten(Massnahme parent) : base(parent) { }
        public double StationierungAnfang { get => Get<double>(); set => Set(value); }
        public bool StationierungAnfangIsSet { get => IsSet(); set => SetIsSet(value); }
        public double StationierungEnde { get => Get<double>(); set => Set(value); }
        public bool StationierungEndeIsSet { get => IsSet(); set => SetIsSet(value); }
        public string Dokumentationsrichtung { get => Get<string>(); set => Set(value); }
        public bool DokumentationsrichtungIsSet { get => IsSet(); set => SetIsSet(value); }
        public int PositionVon { get => Get<int>(); set => Set(value); }
        public bool PositionVonIsSet { get => IsSet(); set => SetIsSet(value); }
        public int PositionBis { get => Get<int>(); set => Set(value); }
        public bool PositionBisIsSet { get => IsSet(); set => SetIsSet(value); }
        public string Kommentar { get => Get<string>(); set => Set(value); }
        public bool KommentarIsSet { get => IsSet(); set => SetIsSet(value); }
    }

    /// <summary>
    /// Three material slots, each with its own flag. MaterialVerbund2 can therefore be set while
    /// MaterialVerbund1 is not.
    /// </summary>
    public class Materialkennwerte : IsybauObject<Massnahme> {
        public Materialkennwerte(Massnahme parent) : base(parent) { }
        public string MaterialPrimaer { get => Get<string>(); set => Set(value); }
        public bool MaterialPrimaerIsSet { get => IsSet(); set => SetIsSet(value); }
        public string MaterialVerbund1 { get => Get<string>(); set => Set(value); }
        public bool MaterialVerbund1IsSet { get => IsSet(); set => SetIsSet(value); }
        public string MaterialVerbund2 { get => Get<string>(); set => Set(value); }
        public bool MaterialVerbund2IsSet { get => IsSet(); set => SetIsSet(value); }
    }
}
