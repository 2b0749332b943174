using System.Collections.Generic;
using System.Linq;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Sanierungs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;

namespace Inventory.CAD
{
    /// <summary>
    /// What the inventory hands to the CAD side for drawing (004 InventoryManager.DrawData): the
    /// chosen objects and which kinds of data to draw.
    /// </summary>
    public class DisplayData
    {
        public IEnumerable<SingleObject> Objects { get; set; } = new List<SingleObject>();
        public bool DrawGeometry { get; set; }
        public bool DrawDamages { get; set; }
        public bool DrawOrder { get; set; }
        /// <summary> The renovation measures of the objects (drawn when DrawOrder is set). </summary>
        public OrderStammdaten OrderStammdaten { get; set; } = new OrderStammdaten();
    }

    /// <summary>
    /// One object to draw: its master data and its inspections (for a pipe inspected both ways,
    /// the upstream inspection too).
    /// </summary>
    public class SingleObject
    {
        public AbwassertechnischeAnlagen Abwasser { get; private set; }
        public InspizierteAbwassertechnischeAnlagen Inspizierte { get; set; }
        public InspizierteAbwassertechnischeAnlagen PipeInspizierteUpstream { get; set; }

        /// <summary> Objektart 1 is an edge (pipe), 2 a node (shaft). </summary>
        public bool IsObjectPipe => Abwasser != null && Abwasser.Objektart == (int)Anlagenklasse.KANTE;
        public bool IsObjectShaft => Abwasser != null && Abwasser.Objektart == (int)Anlagenklasse.KNOTEN;

        /// <summary> Sets the master data; clearStatus drops the inspections taken for another object. </summary>
        public void UpdateAbwasser(AbwassertechnischeAnlagen abwasser, bool clearStatus)
        {
            Abwasser = abwasser;
            if (clearStatus)
            {
                Inspizierte = null;
                PipeInspizierteUpstream = null;
            }
        }
    }

    /// <summary> The renovation measures of one object. </summary>
    public class ObjectMassnahmes
    {
        public ObjectMassnahmes(SingleObject o, IEnumerable<Massnahme> massnahmes)
        {
            Object = o;
            Massnahmes = massnahmes;
        }

        public SingleObject Object { get; private set; }
        public IEnumerable<Massnahme> Massnahmes { get; private set; }
    }

    /// <summary> Renovation measures of the objects to draw, from their master data (Sanierung). </summary>
    public class OrderStammdaten
    {
        public ObjectMassnahmes GetMassnahmesForOrder(SingleObject o)
        {
            return new ObjectMassnahmes(o, o.Abwasser?.Sanierung?.Massnahmes.ToList() ?? new List<Massnahme>());
        }
    }
}
