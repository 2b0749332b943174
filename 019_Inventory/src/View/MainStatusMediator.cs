/*
 * Shared holder through which tabs publish the master-data and inspection objects selected in
 * their grids. The setters copy the given sequence into an array. Null, or a Clear call, leaves
 * the selection as null, not empty, so readers must check for null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Inventory.View
{
    /// <summary>
    /// For transfer of information between tabs and along with the main form.
    /// </summary>
    public class MainStatusMediator
    {
        [Obsolete("Switched to multiple selected objects")]
        public Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen CurrentlySelectedMain { get; set; }

        [Obsolete("Switched to multiple selected objects")]
        public Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen CurrentlySelectedStatus { get; set; }

        /// <summary>
        /// The value of selected objects in DataInspectionControl
        /// </summary>
        public IEnumerable<Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen> SelectedMainObjects { get; private set; }

        /// <summary>
        /// The value of selected objects in ExaminationStatusControl
        /// </summary>
        public IEnumerable<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen> SelectedStatusObjects { get; private set; }

        /// <summary>
        /// ToArray takes a snapshot, so a lazy query over a grid's selection cannot change after it
        /// is stored; null stays null.
        /// </summary>
        public void SetMainObjects(IEnumerable<Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen> objects)
        {
            SelectedMainObjects = objects?.ToArray();
        }

        public void SetStatusObjects(IEnumerable<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen> objects)
        {
            SelectedStatusObjects = objects?.ToArray();
        }

        /// <summary>
        /// Sets null rather than an empty sequence.
        /// </summary>
        public void ClearMain() => SelectedMainObjects = null;

        public void ClearStatus() => SelectedStatusObjects = null;
    }
}
