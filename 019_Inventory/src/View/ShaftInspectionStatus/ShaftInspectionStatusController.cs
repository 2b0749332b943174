/*
 * Walks the user through a modal form one shaft at a time, collecting an inspection date, comment
 * and photo file name for each, and hands the collected entries to the structure manager once the
 * sequence runs out. The static entry point builds the controller, whose constructor indexes
 * existing inspections by object name, wires view events and then blocks in ShowDialog. The form's
 * Shown event makes the first advance, and each later advance checks the date against existing
 * inspections of the same object before recording the current shaft and moving on. Cancel or the
 * end of the sequence disposes the enumerator and closes the form, and a closing flag stops a
 * delayed error-clearing callback from touching the closed form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.ReferenceTables.G;
using Isybau2015.IsybauStructure;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;

namespace Inventory.View.ShaftInspectionStatus
{
    public class ShaftInspectionStatusController
    {
        private int currentElement = 0;
        private int totalElements = 0;
        private IShaftStatusView view;

        private List<ShaftStatusData> selectionsData = new List<ShaftStatusData>();
        private IEnumerable<AbwassertechnischeAnlagen> data;
        private IsybauStructureManager manager;

        private Dictionary<string, List<InspizierteAbwassertechnischeAnlagen>> allStatusObjects
            = new Dictionary<string, List<InspizierteAbwassertechnischeAnlagen>>();

        private IEnumerator<AbwassertechnischeAnlagen> enumerator;

        /// <summary>
        /// Set to 1 through Interlocked when the form closes and read by the delayed callback in
        /// checkDataValid, so that callback does not invoke onto a closed form.
        /// </summary>
        private int formClosed = 0;

        /// <summary>
        /// Returns without showing anything when the manager has no identification or its master
        /// data collective is null or empty. Otherwise the constructor shows the dialog and only
        /// returns after it closes, so the created instance is not needed afterwards.
        /// </summary>
        public static void CreateStatusForObjects(
            IEnumerable<AbwassertechnischeAnlagen> data,
            IsybauStructureManager manager)
        {
            if (manager.Identifikation == null
                || manager.Identifikation.Datenkollektive.Stammdatenkollektiv == null
                || manager.Identifikation.Datenkollektive.Stammdatenkollektiv.Count == 0)
                return;

            var c = new ShaftInspectionStatusController(data, manager);
        }

        private ShaftInspectionStatusController(
            IEnumerable<AbwassertechnischeAnlagen> data,
            IsybauStructureManager manager)
        {
            view = new ShaftStatusView();

            view.Name = "";
            view.Type = "";
            view.Subtype = "";
            view.Date.Value = DateTime.Now;
            view.Comment = "";
            view.Remaining = "0/0";
            view.PhotoFileName = "";

            this.data = data;
            this.manager = manager;

            totalElements = data.Count();
            enumerator = data.GetEnumerator();
            // The index must be built before the dialog is shown, because checkDataValid reads it
            // from the first advance on.
            initialize();

            view.NextElements += View_NextElements;
            view.Cancel += close;
            view.SelectPhoto += View_SelectPhoto;
            ((System.Windows.Forms.Form)view).Shown += (_, __) => View_NextElements();
            ((System.Windows.Forms.Form)view).FormClosing += (_, __) => Interlocked.Exchange(ref formClosed, 1);

            ((System.Windows.Forms.Form)view).ShowDialog();
        }

        /// <summary>
        /// Groups every inspected object of every condition data collective by Objektbezeichnung,
        /// so repeated inspections of one object share a list; with no condition collective the
        /// index stays empty.
        /// </summary>
        private void initialize()
        {
            if (manager.Identifikation.Datenkollektive.Zustandsdatenkollektiv != null)
            {
                foreach (var data in manager.Identifikation.Datenkollektive.Zustandsdatenkollektiv)
                    foreach (var status in data.InspizierteAbwassertechnischeAnlagens)
                    {
                        if (!allStatusObjects.ContainsKey(status.Objektbezeichnung))
                            allStatusObjects.Add(status.Objektbezeichnung, new List<InspizierteAbwassertechnischeAnlagen>());
                        allStatusObjects[status.Objektbezeichnung].Add(status);
                    }
            }
        }

        private void View_SelectPhoto()
        {
            var d = new System.Windows.Forms.OpenFileDialog();
            var res = d.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                view.PhotoFileName = Path.GetFileName(d.FileName);
            }
        }

        private void View_NextElements()
        {

            // currentElement is still 0 only on the first call from Shown, when no shaft is on
            // screen yet whose entry could be recorded.
            if (currentElement != 0)
            {
                // A rejected date keeps the same shaft on screen without advancing (and without
                // an entry).
                if (!checkDataValid())
                    return;
                selectionsData.Add(new ShaftStatusData()
                {
                    Shaft = this.enumerator.Current,
                    Comment = this.view.Comment,
                    PhotoFileName = this.view.PhotoFileName,
                    DateTime = this.view.Date.Value
                });
            }

            // On false the entries have already been saved and the form closed, so the view must
            // not be filled again.
            if (!setNextElement())
                return;

            view.Name = enumerator.Current.Objektbezeichnung;
            view.Type = "Knoten";
            var castShaft = enumerator.Current.Auswahlelement as Knoten;
            // The selected element is cast to Knoten, and the subtype text is looked up in the
            // G300 table by the string form of its node type.
            view.Subtype = G300.Instance.GetValue(castShaft.KnotenTyp.ToString());
            if (!view.SaveComment)
                view.Comment = "";
            // currentElement is incremented before MoveNext, so it is the 1-based position: the
            // third of 10 shafts shows "3/10".
            view.Remaining = currentElement + "/" + totalElements;
            view.PhotoFileName = "";
        }

        private void close()
        {
            enumerator.Dispose();
            ((System.Windows.Forms.Form)view).Close();
        }

        /// <summary>
        /// Counts up even when MoveNext fails; at the end it passes every recorded entry to
        /// CreateShaftStatuses and closes the form.
        /// </summary>
        private bool setNextElement()
        {
            currentElement++;
            bool res = enumerator.MoveNext();
            if (!res)
            {
                manager.CreateShaftStatuses(selectionsData);
                close();
                return false;
            }

            return res;
        }

        /// <summary>
        /// Rejects the date if any stored inspection of the same object with a non-empty formatted
        /// date falls on the same calendar day; the time of day is ignored, so 08:00 and 15:30 on
        /// one day clash.
        /// </summary>
        private bool checkDataValid()
        {
            bool valid = true;
            var current = enumerator.Current;
            var newDate = view.Date.Value;
            DateTime inspected;
            if (allStatusObjects.ContainsKey(current.Objektbezeichnung))
            {
                foreach (var entry in allStatusObjects[current.Objektbezeichnung])
                {
                    if (entry.OptischeInspektion != null &&
                        entry.OptischeInspektion.InspektionsdatumFormatted != "")
                    {
                        inspected = entry.OptischeInspektion.Inspektionsdatum;
                        valid = newDate.Year != inspected.Year || newDate.Month != inspected.Month || newDate.Day != inspected.Day;
                        if (!valid)
                        {
                            break;
                        }
                    }                    
                }
            }

            if(!valid)
            {
                view.ErrorProviderDate.SetError(view.Date, "Date exists!");
                // The error is shown for two seconds. The continuation runs off the UI thread,
                // hence Invoke, and it does nothing if the form has closed by then.
                Task.Delay(2000).ContinueWith(t =>
                {
                    if (formClosed != 0)
                        return;
                    view.Date.Invoke(new Action(() => view.ErrorProviderDate.SetError(view.Date, null)));
                });
            }

            return valid;
        }
    }
}
