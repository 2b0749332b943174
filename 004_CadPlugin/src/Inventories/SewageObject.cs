/*
 * Wraps one inventory object's master data, inspection data and upstream inspection data, and
 * registers itself with an owning collection when constructed. CreateByType is the entry point
 * from raw objects. It returns null for unusable input and otherwise builds a Pipe or a Shaft.
 */
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Inventories.DataDrawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using IObject = Inventory.CAD.SingleObject;

namespace CadPlugin.Inventories
{
    public class SewageObject
    {
        public SewageObjectsCollection OwningCollection { get; private set; }

        public virtual AbwassertechnischeAnlagen Abwasser { get; private set; }

        public virtual InspizierteAbwassertechnischeAnlagen Inspizierte { get; private set; }

        public virtual InspizierteAbwassertechnischeAnlagen InspizierteUpstream { get; private set; }

        /// <summary>
        /// Chains to the full constructor with no upstream inspection.
        /// </summary>
        protected SewageObject(SewageObjectsCollection owner, AbwassertechnischeAnlagen abwasser,
            InspizierteAbwassertechnischeAnlagen insp) : this(owner, abwasser, insp, null)
        {
        }

        /// <summary>
        /// Registration with the owner happens here, so every object built through either
        /// constructor lands in its collection, and owner must not be null.
        /// </summary>
        protected SewageObject(SewageObjectsCollection owner, AbwassertechnischeAnlagen abwasser,
            InspizierteAbwassertechnischeAnlagen insp, InspizierteAbwassertechnischeAnlagen inspUp)
        {
            OwningCollection = owner;
            Abwasser = abwasser;
            Inspizierte = insp;
            InspizierteUpstream = inspUp;

            owner.AddObject(this);
        }

        /// <summary>
        /// Returns null when Abwasser is missing or its Objektart is not set. Objektart 1 yields a
        /// Pipe, and any other set value yields a Shaft. Both receive PipeInspizierteUpstream, and
        /// construction also adds the new object to owner.
        /// </summary>
        public static SewageObject CreateByType(SewageObjectsCollection owner, IObject obj)
        {
            if (obj.Abwasser == null || !obj.Abwasser.ObjektartIsSet) return null;

            SewageObject so = null;
            if (obj.Abwasser.Objektart == 1)
                so = new Pipes.Pipe(owner, obj.Abwasser, obj.Inspizierte, obj.PipeInspizierteUpstream);
            else
                so = new Shafts.Shaft(owner, obj.Abwasser, obj.Inspizierte, obj.PipeInspizierteUpstream);

            return so;
        }
    }
}
