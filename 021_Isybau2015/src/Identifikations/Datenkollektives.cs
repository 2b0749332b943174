using System;
using System.Collections.Generic;
using Isybau2015.Identifikations.Datenkollektives.Kennungens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;

namespace Isybau2015.Identifikations.Datenkollektives {
    public class Kennungen : IsybauObject<Datenkollektive> {
        public Kennungen(Datenkollektive parent) : base(parent) { }
        public List<Kollektiv> Kollektiv { get; } = new List<Kollektiv>();
    }

    public class Stammdatenkollektiv : IsybauObject<Datenkollektive> {
        public Stammdatenkollektiv(Datenkollektive parent) : base(parent) { }
        /// <summary>
        /// Orders.FileManager.Save uses this Kennung to find the matching collective in a file.
        /// With duplicate Kennungen, only the first collective is written.
        /// </summary>
        public string Kennung { get => Get<string>(); set => Set(value); }
        public string Beschreibung { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// The file names each element in singular, while the property is a plural list. The
        /// attribute gives the XML element name.
        /// </summary>
        [IsybauElement("AbwassertechnischeAnlage")]
        public List<AbwassertechnischeAnlagen> AbwassertechnischeAnlagen { get; } = new List<AbwassertechnischeAnlagen>();
        public List<Auftrag> Auftrags { get; } = new List<Auftrag>();
    }

    public class Zustandsdatenkollektiv : IsybauObject<Datenkollektive> {
        public Zustandsdatenkollektiv(Datenkollektive parent) : base(parent) { }
        public string Kennung { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Same mapping as in Stammdatenkollektiv: a singular element name for a plural list.
        /// </summary>
        [IsybauElement("InspizierteAbwassertechnischeAnlage")]
        public List<InspizierteAbwassertechnischeAnlagen> InspizierteAbwassertechnischeAnlagens { get; } = new List<InspizierteAbwassertechnischeAnlagen>();
        public List<Film> Films { get; } = new List<Film>();
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Kennungens {
    public class Kollektiv : IsybauObject<Kennungen> {
        public Kollektiv(Kennungen parent) : base(parent) { }
        public string Kennung { get => Get<string>(); set => Set(value); }
        /// <summary> 1 master data, 2 condition data. </summary>
        public int Kollektivart { get => Get<int>(); set => Set(value); }
        public object Auswahlelement { get => Get<object>(); set => Set(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Kennungens.Kollektivs {
    /// <summary>
    /// Stammdaten and Zustandsdaten take a Kollektiv as parent. They sit under the Kollektiv that
    /// matches its Kollektivart.
    /// </summary>
    public class Stammdaten : IsybauObject<Kollektiv> {
        public Stammdaten(Kollektiv parent) : base(parent) { }
        public bool Bautechnik { get => Get<bool>(); set => Set(value); }
        public bool Geometrie { get => Get<bool>(); set => Set(value); }
        public bool Sanierung { get => Get<bool>(); set => Set(value); }
        public bool Umfeld { get => Get<bool>(); set => Set(value); }
    }

    public class Zustandsdaten : IsybauObject<Kollektiv> {
        public Zustandsdaten(Kollektiv parent) : base(parent) { }
        public bool Dichtheit { get => Get<bool>(); set => Set(value); }
        public bool Film { get => Get<bool>(); set => Set(value); }
    }
}
