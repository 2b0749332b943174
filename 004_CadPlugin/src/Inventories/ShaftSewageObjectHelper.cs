/*
 * Reads data from the Sc object reached through an Aa's Auswahlelement chain. GetSchacht and
 * GetSchachtDepth follow the two casts and give up at the first missing link. Get_SMP_Data fills
 * an SMPData from the Aufbau and Unterteil parts.
 */
using Aa = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen;
using Ak = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knoten;
using Sc = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schacht;
using As = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts.Aufbau;
using Un = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts.Unterteil;

namespace CadPlugin.Inventories
{
    class ShaftSewageObjectHelper
    {
        /// <summary>
        /// Dimenzije SMP (m).
        /// </summary>
        public class SMPData
        {
            /// <summary>
            /// Each property holds its default until a set value from the model is copied in.
            /// </summary>
            public double Laenge { get; set; }
            public double Breite { get; set; }
            public double Hoehe { get; set; }
            public string Material { get; set; }

            public SMPData()
            {
                // Defaults stay in place when neither the Aufbau nor the Unterteil has a value: 1
                // for length and width, 0 for height, an empty material.
                Laenge = 1.0;
                Breite = 1.0;
                Hoehe = 0.0;
                Material = "";
            }
        }

        public static Sc GetSchacht(Aa ab)
        {
            // Returns null at the first missing or mismatched link instead of throwing.
            if (ab == null)
                return null;

            if (ab.Auswahlelement == null)
                return null;

            Ak a = ab.Auswahlelement as Ak;

            if (a == null)
                return null;

            if (a.Auswahlelement == null)
                return null;

            return a.Auswahlelement as Sc;
        }

        /// <summary>
        /// Vraca vrednost dubine SMP ili false.
        /// </summary>
        /// <param name="ab"></param>
        /// <returns></returns>
        public static bool GetSchachtDepth(Aa ab, ref double d)
        {
            if (ab.Auswahlelement == null)
                return false;

            Ak a = ab.Auswahlelement as Ak;

            if (a == null)
                return false;

            Sc b = a.Auswahlelement as Sc;

            if (b == null)
                return false;

            // An Sc without a set depth yields false and leaves d unchanged.
            if (!b.SchachttiefeIsSet)
                return false;

            d = b.Schachttiefe;
            return true;
        }

        /// <summary>
        /// Vraca podatke za SMP.
        /// </summary>
        /// <param name="sc"></param>
        /// <returns></returns>
        public static SMPData Get_SMP_Data(Sc sc, SMPData data = null)
        {
            // A caller's instance can be passed in; any field that neither part sets keeps the
            // caller's value.
            if (data == null)
                data = new SMPData();

            Sc b = sc;
            As a = b.Aufbau;

            if (a != null)
            {
                if (a.LaengeAufbauIsSet) data.Laenge = a.LaengeAufbau;
                if (a.BreiteAufbauIsSet) data.Breite = a.BreiteAufbau;
                if (a.HoeheAufbauIsSet) data.Hoehe = a.HoeheAufbau;
                if (a.MaterialAufbauIsSet) data.Material = a.MaterialAufbau;
            }

            // Unterteil values are applied after Aufbau values and win where both are set; for
            // example, Aufbau length 1.2 and Unterteil length 1.5 give 1.5, and Aufbau height 0.6
            // alone gives 0.6.
            Un c = b.Unterteil;

            if (c != null)
            {
                if (c.LaengeUnterteilIsSet) data.Laenge = c.LaengeUnterteil;
                if (c.BreiteUnterteilIsSet) data.Breite = c.BreiteUnterteil;
                if (c.HoeheUnterteilIsSet) data.Hoehe = c.HoeheUnterteil;
                if (c.MaterialUnterteilIsSet) data.Material = c.MaterialUnterteil;
            }

            return data;
        }
    }
}
