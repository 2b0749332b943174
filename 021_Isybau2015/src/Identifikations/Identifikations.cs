using System;
using System.Collections.Generic;
using Isybau2015.Identifikations.Admindatens;
using Isybau2015.Identifikations.Datenkollektives;

namespace Isybau2015.Identifikations {
    /// <summary>
    /// Administrative part of an Identifikation.
    /// </summary>
    public class Admindaten : IsybauObject<Identifikation> {
        public Admindaten(Identifikation parent) : base(parent) { }
        public Liegenschaft Liegenschaft { get => Get<Liegenschaft>(); set => Set(value); }
        public Verwaltung Verwaltung { get => Get<Verwaltung>(); set => Set(value); }
    }

    public class Datenkollektive : IsybauObject<Identifikation> {
        public Datenkollektive(Identifikation parent) : base(parent) { }
        public int Datenstatus { get => Get<int>(); set => Set(value); }
        public DateTime Erstellungsdatum { get => Get<DateTime>(); set => Set(value); }
        public string Kommentar { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Unlike the lists, this goes through Get/Set and can be unset.
        /// </summary>
        public Kennungen Kennungen { get => Get<Kennungen>(); set => Set(value); }
        /// <summary>
        /// Created with the object, so it is empty rather than null when a file has no collectives.
        /// Orders.FileManager.Save reads Stammdatenkollektiv without a null check.
        /// </summary>
        public List<Stammdatenkollektiv> Stammdatenkollektiv { get; } = new List<Stammdatenkollektiv>();
        public List<Zustandsdatenkollektiv> Zustandsdatenkollektiv { get; } = new List<Zustandsdatenkollektiv>();
    }
}

namespace Isybau2015.Identifikations.Admindatens {
    public class Liegenschaft : IsybauObject<Admindaten> {
        public Liegenschaft(Admindaten parent) : base(parent) { }
        public string Liegenschaftsnummer { get => Get<string>(); set => Set(value); }
        public string Liegenschaftsbezeichnung { get => Get<string>(); set => Set(value); }
        public string LiegenschaftsPLZ { get => Get<string>(); set => Set(value); }
        public string Liegenschaftsort { get => Get<string>(); set => Set(value); }
        public string Objektnummer { get => Get<string>(); set => Set(value); }
    }

    public class Verwaltung : IsybauObject<Admindaten> {
        public Verwaltung(Admindaten parent) : base(parent) { }
        public int Zustaendigkeit { get => Get<int>(); set => Set(value); }
    }
}
