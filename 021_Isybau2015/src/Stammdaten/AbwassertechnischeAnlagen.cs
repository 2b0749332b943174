using System;
using System.Collections.Generic;
using System.Linq;
using Isybau2015.Identifikations.Datenkollektives;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;
using Isybau2015.ReferenceTables.G;

namespace Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs {
    public class AbwassertechnischeAnlagen : IsybauObject<Stammdatenkollektiv> {
        public AbwassertechnischeAnlagen(Stammdatenkollektiv parent) : base(parent) { }
        public string Objektbezeichnung { get => Get<string>(); set => Set(value); }
        public int Objektart { get => Get<int>(); set => Set(value); }
        /// <summary>
        /// Objektart is an int and cannot be null, so the flag carries whether a value is present.
        /// The same pattern is used in Auftrag.
        /// </summary>
        public bool ObjektartIsSet { get => IsSet(); set => SetIsSet(value); }
        public string ObjektartComboBoxValue => ComboBoxValue();
        public string AlteObjektbezeichnung { get => Get<string>(); set => Set(value); }
        public string LISA_GUID { get => Get<string>(); set => Set(value); }
        public int ReihenfolgeID { get => Get<int>(); set => Set(value); }
        public string ReihenfolgeIDFormatted => Formatted();
        public int Status { get => Get<int>(); set => Set(value); }
        public string StatusComboBoxValue => ComboBoxValue();
        public int Baujahr { get => Get<int>(); set => Set(value); }
        public string BaujahrFormatted => Formatted();
        public string Entwaesserungsart { get => Get<string>(); set => Set(value); }
        public string Kommentar { get => Get<string>(); set => Set(value); }
        public Lage Lage { get => Get<Lage>(); set => Set(value); }
        public Umweltparameter Umweltparameter { get => Get<Umweltparameter>(); set => Set(value); }
        /// <summary>
        /// Holds an edge (Kante) or a node (Knoten). GetSchacht and GetSubtypeString branch on this
        /// type.
        /// </summary>
        public IObjektChild Auswahlelement { get => Get<IObjektChild>(); set => Set(value); }
        public Geometrie Geometrie { get => Get<Geometrie>(); set => Set(value); }
        public Sanierung Sanierung { get => Get<Sanierung>(); set => Set(value); }
        /// <summary>
        /// Get-only, created with the object. Documents are appended here.
        /// </summary>
        public List<Dokument> Dokuments { get; } = new List<Dokument>();
        /// <summary> The shaft of a node object, else null. </summary>
        public Schacht GetSchacht() => (Auswahlelement as Knoten)?.Auswahlelement as Schacht;
        /// <summary> The first geometry point with the given point attribute, else null. </summary>
        public Punkt GetPunktByAttribut(string attribut) => Geometrie?.GeometrieDaten?.Punkts.FirstOrDefault(p => p.PunktattributAbwasser == attribut);
    }

    /// <summary> Kind of an object (AbwassertechnischeAnlagen.Objektart). </summary>
    public enum Anlagenklasse { KANTE = 1, KNOTEN = 2 }

    public static class AbwasserExtensions {
        /// <summary> Name of the edge type (G200) or node type (G300) of the object, "" when it has none. </summary>
        public static string GetSubtypeString(this AbwassertechnischeAnlagen ab) {
            // The type code is looked up by its string form. A null from the table becomes "", so
            // callers never get null.
            if (ab.Auswahlelement is Kante k) return G200.Instance.GetValue(k.KantenTyp.ToString()) ?? "";
            if (ab.Auswahlelement is Knoten n) return G300.Instance.GetValue(n.KnotenTyp.ToString()) ?? "";
            // Reached when Auswahlelement is null or is neither an edge nor a node.
            return "";
        }
    }

    /// <summary>
    /// Orders of a master-data collective. Orders.FileManager.Save writes these into the file
    /// through IsybauXml.Write.
    /// </summary>
    public class Auftrag : IsybauObject<Stammdatenkollektiv> {
        public Auftrag(Stammdatenkollektiv parent) : base(parent) { }
        public string Auftragsbezeichnung { get => Get<string>(); set => Set(value); }
        public bool AuftragsbezeichnungIsSet { get => IsSet(); set => SetIsSet(value); }
        public string Auftragsnummer { get => Get<string>(); set => Set(value); }
        public bool AuftragsnummerIsSet { get => IsSet(); set => SetIsSet(value); }
        public int Auftragskennung { get => Get<int>(); set => Set(value); }
        public bool AuftragskennungIsSet { get => IsSet(); set => SetIsSet(value); }
        public DateTime Auftragsdatum { get => Get<DateTime>(); set => Set(value); }
        public int Auftragsart { get => Get<int>(); set => Set(value); }
        public bool AuftragsartIsSet { get => IsSet(); set => SetIsSet(value); }
        public string Auftragnehmer { get => Get<string>(); set => Set(value); }
        public bool AuftragnehmerIsSet { get => IsSet(); set => SetIsSet(value); }
        public string Objektbetreuung { get => Get<string>(); set => Set(value); }
        public bool ObjektbetreuungIsSet { get => IsSet(); set => SetIsSet(value); }
        public string Bauueberwachung { get => Get<string>(); set => Set(value); }
        public bool BauueberwachungIsSet { get => IsSet(); set => SetIsSet(value); }
        public string Qualitaetsueberwachung { get => Get<string>(); set => Set(value); }
        public bool QualitaetsueberwachungIsSet { get => IsSet(); set => SetIsSet(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens {
    using global::Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries;
    using global::Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Sanierungs;
    public class Lage : IsybauObject<AbwassertechnischeAnlagen> {
        public Lage(AbwassertechnischeAnlagen parent) : base(parent) { }
        public string Strassenschluessel { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// The *Formatted and *ComboBoxValue members are read-only display strings derived from the
        /// value above them. Setting the value is enough; there is nothing to keep in sync.
        /// </summary>
        public string StrassenschluesselFormatted => Formatted();
        public string Strassenname { get => Get<string>(); set => Set(value); }
        public string Ortsteilschluessel { get => Get<string>(); set => Set(value); }
        public string OrtsteilschluesselFormatted => Formatted();
        public string Ortsteilname { get => Get<string>(); set => Set(value); }
        public int LageOberflaeche { get => Get<int>(); set => Set(value); }
        public string LageOberflaecheComboBoxValue => ComboBoxValue();
        public bool Ueberschwemmungsgebiet { get => Get<bool>(); set => Set(value); }
        public string UeberschwemmungsgebietFormatted => Formatted();
        public string KommentarLage { get => Get<string>(); set => Set(value); }
    }

    public class Umweltparameter : IsybauObject<AbwassertechnischeAnlagen> {
        public Umweltparameter(AbwassertechnischeAnlagen parent) : base(parent) { }
        public int Abwasserart { get => Get<int>(); set => Set(value); }
        public string AbwasserartFormatted => Formatted();
        public int Bodenart { get => Get<int>(); set => Set(value); }
        public string BodenartFormatted => Formatted();
        public int GWabstand { get => Get<int>(); set => Set(value); }
        public string GWabstandFormatted => Formatted();
        public int Wasserschutzzone { get => Get<int>(); set => Set(value); }
        public string WasserschutzzoneFormatted => Formatted();
    }

    public class Dokument : IsybauObject<AbwassertechnischeAnlagen> {
        public Dokument(AbwassertechnischeAnlagen parent) : base(parent) { }
        public string Dateiname { get => Get<string>(); set => Set(value); }
    }

    public class Geometrie : IsybauObject<AbwassertechnischeAnlagen> {
        public Geometrie(AbwassertechnischeAnlagen parent) : base(parent) { }
        public int GeoObjektart { get => Get<int>(); set => Set(value); }
        public int GeoObjekttyp { get => Get<int>(); set => Set(value); }
        public string CRSLage { get => Get<string>(); set => Set(value); }
        public int Lagegenauigkeitsklasse { get => Get<int>(); set => Set(value); }
        public int Hoehengenauigkeitsklasse { get => Get<int>(); set => Set(value); }
        public string Datenherkunft { get => Get<string>(); set => Set(value); }
        public string VorlaeufigeBezeichnung { get => Get<string>(); set => Set(value); }
        public string Kommentar { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// The property name's casing differs from the element name. XML names are case-sensitive,
        /// so without the attribute the element would not match.
        /// </summary>
        [IsybauElement("Geometriedaten")]
        public Geometriedaten GeometrieDaten { get => Get<Geometriedaten>(); set => Set(value); }
    }

    public class Sanierung : IsybauObject<AbwassertechnischeAnlagen> {
        public Sanierung(AbwassertechnischeAnlagen parent) : base(parent) { }
        public int ArtMassnahme { get => Get<int>(); set => Set(value); }
        /// <summary>
        /// Created with the object, so it is never null. Entries are added to it rather than the
        /// list being assigned.
        /// </summary>
        public List<Massnahme> Massnahmes { get; } = new List<Massnahme>();
    }
}
