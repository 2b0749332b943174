using CadPlugin.Inventories.DataDrawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;

namespace CadPlugin.Inventories.Shafts
{
    /// <summary>
    /// A sewage object of every Objektart but 1 (Knoten: shafts and other points).
    /// </summary>
    public class Shaft : SewageObject
    {
        public Shaft(SewageObjectsCollection owner, AbwassertechnischeAnlagen abwasser,
            InspizierteAbwassertechnischeAnlagen insp, InspizierteAbwassertechnischeAnlagen inspUp)
            : base(owner, abwasser, insp, inspUp)
        {
        }
    }
}
