using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Inventory.CAD;
using Inventory.View.Orders.Models;
using Inventory.View.Orders.ObjectsSelection;
using Isybau2015.Identifikations.Datenkollektives;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Sanierungs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Sanierungs.Massnahmens;

namespace Inventory.View.Orders
{
    /// <summary>
    /// An order for chosen objects: the objects and the order (new or existing) are chosen first,
    /// then the order and the measure's location data and material values are edited. On OK a new
    /// order joins the master-data collective, and every chosen object's measure (a new one for a
    /// new order, else its last one) takes the set values.
    /// </summary>
    class OrderEditController
    {
        readonly OrderEditView view = new OrderEditView();
        /// <summary>
        /// Filled by Field and run only after OK, so a cancelled dialog leaves the order and the
        /// objects untouched.
        /// </summary>
        readonly List<Action> writes = new List<Action>();

        /// <summary> False when the user cancelled one of the two dialogs. </summary>
        public static bool EditOrder(Stammdatenkollektiv stamm, IEnumerable<SingleObject> selectedObjects)
        {
            // A null selection means the first dialog was cancelled.
            var selection = ObjectSelectionController.SelectObjectsForOrder(stamm, selectedObjects);
            if (selection == null)
                return false;
            return new OrderEditController().Edit(stamm, selection);
        }

        bool Edit(Stammdatenkollektiv stamm, OrderSelectionResult selection)
        {
            var order = selection.SelectedOrder;
            if (selection.CreateNewOrder)
            {
                order = new Auftrag(stamm) { Auftragsdatum = DateTime.Today };
                // The new order takes the next identifier after the highest in use: identifiers 3
                // and 7 give 8, and no orders give 0 + 1 = 1.
                order.Auftragskennung = stamm.Auftrags.Select(a => a.Auftragskennung).DefaultIfEmpty(0).Max() + 1;
            }

            // The measure's values are edited on a template; for an existing order it starts
            // with the values of the first object's last measure.
            var template = new Massnahme(null);
            // The template has no parent. The facades edit it, and on OK its values are copied
            // into each object's measure.
            var lage = new LagedatenFacade(new Lagedaten(template));
            var material = new MaterialkennwerteFacade(new Materialkennwerte(template));
            // This is the last measure of the first object that has one; objects without a
            // Sanierung are skipped. For a new order it is null, so the template stays blank.
            var existing = selection.CreateNewOrder ? null : selection.Objects.Select(o => o.Abwasser.Sanierung?.Massnahmes.LastOrDefault()).FirstOrDefault(m => m != null);
            if (existing?.Lagedaten != null)
                new LagedatenFacade(existing.Lagedaten).CopyValuesTo(lage.source);
            if (existing?.Materialkennwerte != null)
                new MaterialkennwerteFacade(existing.Materialkennwerte).CopyValuesTo(material.source);

            var auftrag = new AuftragFacade(order);
            view.Objects.Text = string.Join(", ", selection.Objects.Select(o => o.Abwasser.Objektbezeichnung));
            Field(view.Auftragsbezeichnung, () => auftrag.Auftragsbezeichnung, v => auftrag.Auftragsbezeichnung = v);
            Field(view.Auftragsnummer, () => auftrag.Auftragsnummer, v => auftrag.Auftragsnummer = v);
            Field(view.Auftragskennung, () => auftrag.Auftragskennung, v => auftrag.Auftragskennung = v);
            // An unset date shows as today instead of the DateTime minimum.
            view.Auftragsdatum.Value = auftrag.Auftragsdatum == default(DateTime) ? DateTime.Today : auftrag.Auftragsdatum;
            // .Date drops any time of day the picker holds.
            writes.Add(() => auftrag.Auftragsdatum = view.Auftragsdatum.Value.Date);
            Field(view.Auftragsart, () => auftrag.Auftragsart, v => auftrag.Auftragsart = v);
            Field(view.Auftragnehmer, () => auftrag.Auftragnehmer, v => auftrag.Auftragnehmer = v);
            Field(view.Bauueberwachung, () => auftrag.Bauueberwachung, v => auftrag.Bauueberwachung = v);
            Field(view.Qualitaetsueberwachung, () => auftrag.Qualitaetsueberwachung, v => auftrag.Qualitaetsueberwachung = v);
            Field(view.Objektbetreuung, () => auftrag.Objektbetreuung, v => auftrag.Objektbetreuung = v);
            Field(view.StationierungAnfang, () => lage.LagedatenStationierungAnfang, v => lage.LagedatenStationierungAnfang = v);
            Field(view.StationierungEnde, () => lage.LagedatenStationierungEnde, v => lage.LagedatenStationierungEnde = v);
            Field(view.Dokumentationsrichtung, () => lage.LagedatenDokumentationrichtung, v => lage.LagedatenDokumentationrichtung = v);
            Field(view.PositionVon, () => lage.LagedatenPositionVon, v => lage.LagedatenPositionVon = v);
            Field(view.PositionBis, () => lage.LagedatenPositionBis, v => lage.LagedatenPositionBis = v);
            Field(view.Kommentar, () => lage.LagedatenKommentar, v => lage.LagedatenKommentar = v);
            Field(view.MaterialPrimaer, () => material.MaterialPrimaer, v => material.MaterialPrimaer = v);
            Field(view.MaterialVerbund1, () => material.MaterialVerbund1, v => material.MaterialVerbund1 = v);
            Field(view.MaterialVerbund2, () => material.MaterialVerbund2, v => material.MaterialVerbund2 = v);

            using (view)
            {
                // On cancel nothing is written, and a new order is never added.
                if (view.ShowDialog() != DialogResult.OK)
                    return false;
            }
            // The writes run first, so auftrag, lage and material hold the edited values before
            // they are copied and the order is added.
            foreach (var write in writes)
                write();

            if (selection.CreateNewOrder)
                stamm.Auftrags.Add(order);
            foreach (var o in selection.Objects)
            {
                var abwasser = o.Abwasser;
                if (abwasser.Sanierung == null)
                    abwasser.Sanierung = new Sanierung(abwasser);
                // For an existing order the object's last measure is overwritten. A new order, or
                // an object without measures, gets a new measure appended.
                var massnahme = selection.CreateNewOrder ? null : abwasser.Sanierung.Massnahmes.LastOrDefault();
                if (massnahme == null)
                {
                    massnahme = new Massnahme(abwasser.Sanierung);
                    abwasser.Sanierung.Massnahmes.Add(massnahme);
                }
                // Missing location data and material values are created, so CopyValuesTo always
                // has a target.
                if (massnahme.Lagedaten == null)
                    massnahme.Lagedaten = new Lagedaten(massnahme);
                if (massnahme.Materialkennwerte == null)
                    massnahme.Materialkennwerte = new Materialkennwerte(massnahme);
                lage.CopyValuesTo(massnahme.Lagedaten);
                material.CopyValuesTo(massnahme.Materialkennwerte);
            }
            return true;
        }

        /// <summary> Shows the facade's text in the box; OK writes the box's text back. </summary>
        void Field(TextBox box, Func<string> get, Action<string> set)
        {
            // A null value shows as empty. On OK the box's text is written back, so that null
            // becomes "".
            box.Text = get() ?? "";
            writes.Add(() => set(box.Text));
        }
    }
}
