using System;
using System.Linq;
using Isybau2015.Isybau2015.ReferenceTableEnums;

namespace Isybau2015.ReferenceTables.G {
    /// <summary> Objektart. </summary>
    public class G100 : ReferenceTable<G100> { public G100() { Add("1", "Kante"); Add("2", "Knoten"); } }

    /// <summary> Entwaesserungsart. </summary>
    public class G101 : ReferenceTable<G101> { public G101() { Add("KM", "Mischwasser"); Add("KR", "Regenwasser"); Add("KS", "Schmutzwasser"); } }

    /// <summary> Whether a pipe material is rigid or flexible (chooses the damage tables). </summary>
    public enum PipeBending { Starr, Weich }

    /// <summary> Material, with the bending class of each material. </summary>
    public class G102 : ReferenceTable<G102> {
        static readonly string[] weich = { "PE", "PP", "PVC", "GFK" };

        public G102() {
            Add("B", "Beton"); Add("STB", "Stahlbeton"); Add("STZ", "Steinzeug"); Add("GG", "Grauguss"); Add("MA", "Mauerwerk");
            Add("PE", "Polyethylen"); Add("PP", "Polypropylen"); Add("PVC", "Polyvinylchlorid"); Add("GFK", "Glasfaserverstaerkter Kunststoff");
        }

        /// <summary> Bending class of a material code, null for an unknown or empty code. </summary>
        public PipeBending? GetBending(string material) {
            if (material == null || GetValue(material) == null)
                return null;
            return weich.Contains(material) ? PipeBending.Weich : PipeBending.Starr;
        }
    }

    /// <summary> Innenschutz. </summary>
    public class G103 : ReferenceTable<G103> { }
    /// <summary> Status. </summary>
    public class G105 : ReferenceTable<G105> { public G105() { Add("0", "in Betrieb"); } }
    /// <summary> Lage an der Oberflaeche. </summary>
    public class G106 : ReferenceTable<G106> { }

    /// <summary> Kantentyp. </summary>
    public class G200 : ReferenceTable<G200> {
        public G200() { foreach (G200_Kantentyp t in Enum.GetValues(typeof(G200_Kantentyp))) Add(((int)t).ToString(), t.ToString()); }
    }
    /// <summary> Haltungsfunktion. </summary>
    public class G201 : ReferenceTable<G201> { }
    /// <summary> Leitungsfunktion. </summary>
    public class G202 : ReferenceTable<G202> { }
    /// <summary> Rinnenfunktion. </summary>
    public class G203 : ReferenceTable<G203> { }
    /// <summary> Gerinnefunktion. </summary>
    public class G204 : ReferenceTable<G204> { }

    /// <summary> Profilart. </summary>
    public class G205 : ReferenceTable<G205> {
        public G205() { foreach (G205_Profilart p in Enum.GetValues(typeof(G205_Profilart))) Add(((int)p).ToString(), p.ToString().Replace('_', ' ')); }
    }
    /// <summary> Anschlussart. </summary>
    public class G206 : ReferenceTable<G206> { }

    /// <summary> Knotentyp. </summary>
    public class G300 : ReferenceTable<G300> {
        public G300() { foreach (G300_Knotentyp t in Enum.GetValues(typeof(G300_Knotentyp))) Add(((int)t).ToString(), t.ToString()); }
    }
    /// <summary> Schachtfunktion. </summary>
    public class G301 : ReferenceTable<G301> { }
    /// <summary> Deckelform. </summary>
    public class G302 : ReferenceTable<G302> { }
    /// <summary> Deckeltyp. </summary>
    public class G303 : ReferenceTable<G303> { }
    /// <summary> Abdeckungsklasse. </summary>
    public class G304 : ReferenceTable<G304> { }
    /// <summary> Aufbauform. </summary>
    public class G305 : ReferenceTable<G305> { public G305() { Add("R", "Rund"); Add("E", "Eckig"); } }
    /// <summary> Art der Einstieghilfe. </summary>
    public class G306 : ReferenceTable<G306> { }
    /// <summary> Material der Steighilfen. </summary>
    public class G307 : ReferenceTable<G307> { }
    /// <summary> Form der unteren Schachtzone / des Unterteils. </summary>
    public class G308 : ReferenceTable<G308> { }
    /// <summary> Gerinneform. </summary>
    public class G309 : ReferenceTable<G309> { }
    /// <summary> Bauwerkstyp. </summary>
    public class G400 : ReferenceTable<G400> { }
}
