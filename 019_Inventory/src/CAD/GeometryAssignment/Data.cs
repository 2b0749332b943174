using System;
using System.Collections.Generic;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;

namespace Inventory.CAD.GeometryAssignment.Data
{
    /// <summary> A pipe whose geometry the CAD side assigns (its master data object). </summary>
    public class Pipe
    {
        public Pipe(AbwassertechnischeAnlagen abwasser)
        {
            Abwasser = abwasser;
        }

        public AbwassertechnischeAnlagen Abwasser { get; private set; }
        public string Name => Abwasser.Objektbezeichnung;
    }

    /// <summary> A shaft whose geometry the CAD side assigns. </summary>
    public class Shaft
    {
        public Shaft(AbwassertechnischeAnlagen abwasser)
        {
            Abwasser = abwasser;
        }

        public AbwassertechnischeAnlagen Abwasser { get; private set; }
        public string Name => Abwasser.Objektbezeichnung;
    }

    /// <summary> The objects the inventory asks the CAD side to assign geometry to (FormMain.AssignGeometry). </summary>
    public class DataManagerEventArgs : EventArgs
    {
        public IEnumerable<Pipe> Pipes { get; set; } = new List<Pipe>();
        public IEnumerable<Shaft> Shafts { get; set; } = new List<Shaft>();
    }
}
