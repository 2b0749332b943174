/*
 * Builds the input for the damage calculator from an inspection data collective. With no
 * preselected objects it takes every inspected object of the given collective and shows no dialog.
 * Otherwise it shows a selection dialog and, depending on the answer, takes the preselected
 * objects, the current collective's objects filtered by the chosen object kinds, or the objects of
 * every collective under the same parent. A cancelled dialog yields null, so callers must check
 * the result before use.
 */
using System.Collections.Generic;
using System.Linq;

namespace Inventory.View.StatusDataControl.DamageCalculatorManagers {
    public class DamageCalculatorDataManager {
        /// <summary>
        /// Passing null for selectedObjects (the default) skips the dialog entirely, so the user
        /// only chooses when a preselection exists.
        /// </summary>
        public static ZustandsDataLoad.DamageCalculatorFacadeData PrepareData(
                   Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektiv selectedZus,
                   IEnumerable<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen> selectedObjects=null) {
            ZustandsDataLoad.DamageCalculatorFacadeData data = new ZustandsDataLoad.DamageCalculatorFacadeData();
            MyLog.MyTraceSource.Information("Damage calculator data preparation.");
            // The object list of selectedZus is assigned as it stands, without filtering or
            // copying.
            if (selectedObjects == null) {
                MyLog.MyTraceSource.Current.TraceInformation("Damage calculator using data from ZUS"+ selectedZus.Kennung);
                data.StatusObjects = selectedZus.InspizierteAbwassertechnischeAnlagens;
            } else {
                MyLog.MyTraceSource.Current.TraceInformation("User choosing data for DC");
                DataSelection.ObjectsSelectionController objectsSelectionController = new DataSelection.ObjectsSelectionController();
                // ShowForm blocks until the dialog answers; a false result means the user
                // cancelled.
                if(!objectsSelectionController.ShowForm(selectedObjects,selectedZus)) {
                    MyLog.MyTraceSource.Current.TraceInformation("User canceled Damage starting");
                    data = null;
                }; var selection = objectsSelectionController.Selected;
                // A Cancel selection also yields null; on every other selection the switch fills
                // StatusObjects on the existing data object.
                if (selection == DataSelection.ObjectsSelectionController.Selection.Cancel) data = null;
                else {
                    switch (selection) {                        
                        case DataSelection.ObjectsSelectionController.Selection.SelectedObjects:
                            data.StatusObjects = selectedObjects;
                            break;
                        case DataSelection.ObjectsSelectionController.Selection.CurrentZus: {
                                // The flags come from the dialog's object-kind choice and decide
                                // which Anlagentyp values the loop below keeps.
                                bool edgesOn = (objectsSelectionController.SelectedObjects.HasFlag(DataSelection.ObjectsSelectionController.SelectionObjects.Kante)),
                                     knotenOn = (objectsSelectionController.SelectedObjects.HasFlag(DataSelection.ObjectsSelectionController.SelectionObjects.Knoten));
                                List<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen> list
                                    = new List<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen>();
                                // Anlagentyp 1 or 2 is kept only when the Kante flag is set, and 3
                                // or 4 only when the Knoten flag is set. With only Kante chosen,
                                // an object of type 3 is skipped; objects of any other type are
                                // never kept.
                                foreach (var ias in selectedZus.InspizierteAbwassertechnischeAnlagens)
                                    if ((ias.Anlagentyp == 1 || ias.Anlagentyp == 2) & edgesOn)
                                        list.Add(ias);
                                    else if ((ias.Anlagentyp == 3 || ias.Anlagentyp == 4) & knotenOn)
                                        list.Add(ias);
                                data.StatusObjects = list;
                            }; break;
                        case DataSelection.ObjectsSelectionController.Selection.AllZus: {
                                List<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen> list
                                           = new List<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen>();
                                // Walks every collective of the parent, selectedZus included, and
                                // copies each object list into one flat list.
                                foreach (var Zus in selectedZus.Parent.Zustandsdatenkollektiv)
                                    list.AddRange(Zus.InspizierteAbwassertechnischeAnlagens.ToArray());
                                data.StatusObjects = list;
                            }; break;
                    }
                    // Logged after every non-cancelled choice.
                    MyLog.MyTraceSource.Current.TraceInformation("User selected "+ selection.ToString()+" data for DC");
                }
            }
            // Null means cancelled; otherwise StatusObjects holds the chosen objects.
            return data;
        }
    }
}
