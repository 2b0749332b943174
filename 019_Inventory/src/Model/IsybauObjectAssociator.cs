using System.Collections.Generic;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;

namespace Inventory.Model
{
    /// <summary>
    /// Finds the master-data object of an inspected object: same name, an edge for a pipe
    /// inspection (Anlagentyp 1, 2), a node for a shaft inspection.
    /// </summary>
    public class IsybauObjectAssociator
    {
        readonly Dictionary<string, AbwassertechnischeAnlagen> edges = new Dictionary<string, AbwassertechnischeAnlagen>();
        readonly Dictionary<string, AbwassertechnischeAnlagen> nodes = new Dictionary<string, AbwassertechnischeAnlagen>();

        /// <summary> Takes the master data to look in (null: none); the first object of a name counts. </summary>
        public void Refresh(IEnumerable<AbwassertechnischeAnlagen> main, IEnumerable<InspizierteAbwassertechnischeAnlagen> status)
        {
            edges.Clear();
            nodes.Clear();
            if (main == null) return;
            foreach (var a in main)
            {
                var target = a.Objektart == (int)Anlagenklasse.KANTE ? edges : nodes;
                if (a.Objektbezeichnung != null && !target.ContainsKey(a.Objektbezeichnung))
                    target.Add(a.Objektbezeichnung, a);
            }
        }

        /// <summary> The master-data object, null when there is none. </summary>
        public AbwassertechnischeAnlagen GetAbwasser(InspizierteAbwassertechnischeAnlagen iab)
        {
            var source = iab.Anlagentyp == 1 || iab.Anlagentyp == 2 ? edges : nodes;
            return iab.Objektbezeichnung != null && source.TryGetValue(iab.Objektbezeichnung, out var a) ? a : null;
        }
    }
}
