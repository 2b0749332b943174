using System;
using System.Collections.Generic;
using Isybau2015.Identifikations.Datenkollektives;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.Filmes.Films;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;

namespace Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs {
    public class Film : IsybauObject<Zustandsdatenkollektiv> {
        public Film(Zustandsdatenkollektiv parent) : base(parent) { }
        public string Filmname { get => Get<string>(); set => Set(value); }
        public string Videoablagereferenz { get => Get<string>(); set => Set(value); }
        public List<FilmObjekt> Filmobjekts { get; } = new List<FilmObjekt>();
    }

    public class InspizierteAbwassertechnischeAnlagen : IsybauObject<Zustandsdatenkollektiv> {
        public InspizierteAbwassertechnischeAnlagen(Zustandsdatenkollektiv parent) : base(parent) { }
        public string Objektbezeichnung { get => Get<string>(); set => Set(value); }
        public int Anlagentyp { get => Get<int>(); set => Set(value); }
        public string AnlagentypFormatted => Formatted();
        public Lage Lage { get => Get<Lage>(); set => Set(value); }
        public OptischeInspektion OptischeInspektion { get => Get<OptischeInspektion>(); set => Set(value); }
        /// <summary> Inspection direction of a pipe inspection, else null. </summary>
        public string GetInspektionDirection() => (OptischeInspektion?.Auswahlelement as Rohrleitung)?.Inspektionsrichtung;
        /// <summary> True when the inspected object is a pipe: Haltung (Anlagentyp 1) or Leitung (2), as 014 and 019 read it. </summary>
        public bool IsObjectPipe() => Anlagentyp == 1 || Anlagentyp == 2;
        /// <summary> True when the inspected object is a shaft (Anlagentyp 3) or a structure (4). </summary>
        public bool IsObjectShaft() => Anlagentyp == 3 || Anlagentyp == 4;
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.Filmes.Films {
    public class FilmObjekt : IsybauObject<Film> {
        public FilmObjekt(Film parent) : base(parent) { }
        public string Objektbezeichnung { get => Get<string>(); set => Set(value); }
        public int Typ { get => Get<int>(); set => Set(value); }
        public string Inspektionsrichtung { get => Get<string>(); set => Set(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens {
    public class Lage : IsybauObject<InspizierteAbwassertechnischeAnlagen> {
        public Lage(InspizierteAbwassertechnischeAnlagen parent) : base(parent) { }
        public string Strassenname { get => Get<string>(); set => Set(value); }
        public string Ortsteilname { get => Get<string>(); set => Set(value); }
    }

    public class OptischeInspektion : IsybauObject<InspizierteAbwassertechnischeAnlagen> {
        public OptischeInspektion(InspizierteAbwassertechnischeAnlagen parent) : base(parent) { }
        public DateTime Inspektionsdatum { get => Get<DateTime>(); set => Set(value); }
        public bool InspektionsdatumIsSet { get => IsSet(); set => SetIsSet(value); }
        public string InspektionsdatumFormatted => Formatted();
        [IsybauElement(Format = "HH:mm:ss")]
        public DateTime Uhrzeit { get => Get<DateTime>(); set => Set(value); }
        public bool UhrzeitIsSet { get => IsSet(); set => SetIsSet(value); }
        public string NameUntersucher { get => Get<string>(); set => Set(value); }
        public int Wetter { get => Get<int>(); set => Set(value); }
        public string WetterFormatted => Formatted();
        public double Temperatur { get => Get<double>(); set => Set(value); }
        public int Wasserhaltung { get => Get<int>(); set => Set(value); }
        public string WasserhaltungFormatted => Formatted();
        public bool Reinigung { get => Get<bool>(); set => Set(value); }
        public int Auftragskennung { get => Get<int>(); set => Set(value); }
        public string AuftragskennungFormatted => Formatted();
        public int Inspektionsverfahren { get => Get<int>(); set => Set(value); }
        public string InspektionsverfahrenFormatted => Formatted();
        public string VideoSpeichermedium { get => Get<string>(); set => Set(value); }
        public string VideoSpeichermediumFormatted => Formatted();
        public string Videoablagereferenz { get => Get<string>(); set => Set(value); }
        public string Bemerkung { get => Get<string>(); set => Set(value); }
        public object Auswahlelement { get => Get<object>(); set => Set(value); }
    }
}
