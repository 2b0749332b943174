using CadPlugin.Inventories.DataDrawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;

namespace CadPlugin.Inventories.Pipes
{
    /// <summary>
    /// A sewage object of Objektart 1 (Kante): its master data, its inspection and the inspection
    /// of the pipe upstream.
    /// </summary>
    public class Pipe : SewageObject
    {
        public Pipe(SewageObjectsCollection owner, AbwassertechnischeAnlagen abwasser,
            InspizierteAbwassertechnischeAnlagen insp, InspizierteAbwassertechnischeAnlagen inspUp)
            : base(owner, abwasser, insp, inspUp)
        {
        }
    }
}
