using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ZustandsDataLoad.Model;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs;
using ZustandsDataLoad.View.DamageSelectionControl.Databinding;
using ZustandsDataLoad.View.ObjectDamagesDataControl;

namespace ZustandsDataLoad.View.DamageSelectionControl
{
    /// <summary> Object types the selection list shows. </summary>
    public enum SelectedObjectTypes { HALTUNG, LEITUNG, SCHACHT }

    /// <summary>
    /// Left side of the damage calculator: the object type, the objects of that type, and the
    /// stations and damages of the chosen object with their classes; the chosen damage shows its
    /// class table image.
    /// </summary>
    public class DamageSelectionController
    {
        public static SelectedObjectTypes SelectedDisplayType { get; private set; } = SelectedObjectTypes.HALTUNG;

        readonly MainForm view;
        readonly IObjectDamagesData objectDamages;
        readonly DamageSelectionPipes pipes = new DamageSelectionPipes();
        readonly DamageSelectionShafts shafts = new DamageSelectionShafts();
        ZustandsDataManager data;

        public DamageSelectionController(MainForm v, IObjectDamagesData objectDamagesData)
        {
            view = v;
            objectDamages = objectDamagesData;
            view.ComboBoxObjectType.Items.AddRange(new object[] { "Haltung", "Leitung", "Schacht" });
            // Set before the handler is attached, so this first selection does not trigger Fill.
            view.ComboBoxObjectType.SelectedIndex = 0;
            view.ComboBoxObjectType.SelectedIndexChanged += (_, __) =>
            {
                // The cast relies on the item order matching the enum: Haltung 0, Leitung 1,
                // Schacht 2.
                SelectedDisplayType = (SelectedObjectTypes)view.ComboBoxObjectType.SelectedIndex;
                Fill();
            };
            view.DGVObjects.SelectionChanged += (_, __) => ShowObject();
            view.DGVDamages.SelectionChanged += (_, __) => ShowDamage();
            objectDamages.DamageDoubleClick += SelectDamage;
        }

        public void LoadData(ZustandsDataManager d)
        {
            data = d;
            Fill();
        }

        void Fill()
        {
            view.DGVObjects.Rows.Clear();
            // Rows are cleared even with no data loaded, so the list then stays empty.
            if (data == null) return;

            List<SingleObjectData> objects;
            if (SelectedDisplayType == SelectedObjectTypes.SCHACHT)
            {
                objects = shafts.LoadNewData(data).ToList();
                // Shafts get their index name from the designation alone; pipes and lines also use
                // the test direction.
                objects.ForEach(o => o.IndexName = shafts.GetIndexName(o.Object.Bezeichnung));
            }
            else
            {
                objects = pipes.LoadNewData(data, SelectedDisplayType).ToList();
                objects.ForEach(o => o.IndexName = pipes.GetIndexName(o.Object.Bezeichnung, o.Object.TestDirection));
            }

            foreach (var o in objects)
            {
                // A missing inspection direction shows as an empty cell; OZe uses two decimals and
                // invariant culture, e.g. 2.5 shows as "2.50".
                int r = view.DGVObjects.Rows.Add(o.Object.Bezeichnung, o.IndexName,
                    o.Object.InspizierteAbwasser.GetInspektionDirection() ?? "",
                    o.Object.Beurteilung.Objektklasse, o.Object.Beurteilung.endgultige.ToString("0.00", CultureInfo.InvariantCulture));
                // The row keeps its data object; ShowObject reads it back from the current row.
                view.DGVObjects.Rows[r].Tag = o;
            }
            ShowObject();
        }

        void ShowObject()
        {
            view.DGVDamages.Rows.Clear();
            var o = view.DGVObjects.CurrentRow?.Tag as SingleObjectData;
            // Called before the null check, so the assessment view also gets null when no object
            // is current.
            objectDamages.SetData(o?.Object);
            if (o == null) return;

            foreach (var s in o.Stations)
                foreach (var sd in s.Damages)
                {
                    Damage d = sd.ProcessingDamage.DamageObject;
                    // Class cells are filled only for damages counted in the classification; D, S
                    // and B also need their own flag on the damage.
                    bool classified = ClassificationManager.IsDamageForClassification(d);
                    int r = view.DGVDamages.Rows.Add(s.Station, d.Kode, d.Ch1, d.Ch2,
                        d.Q1.ToString(CultureInfo.InvariantCulture), d.Q1MeasureUnit == MeasureUnit.NONE ? "" : d.Q1MeasureUnit.ToString(),
                        classified && d.Dichtheit ? d.Klassifizierung.Dichteit.ToString() : "",
                        classified && d.Standsicherheit ? d.Klassifizierung.Standsicherheit.ToString() : "",
                        classified && d.Betriebssicherheit ? d.Klassifizierung.Betriebssicherheit.ToString() : "",
                        classified ? d.PointsSZe.ToString() : "", classified ? d.KlassSKe.ToString() : "",
                        ClassificationManager.GetCodeDescription(d));
                    // The tag holds the processing damage; SelectDamage finds the row by this
                    // reference.
                    view.DGVDamages.Rows[r].Tag = sd.ProcessingDamage;
                }
            ShowDamage();
        }

        void ShowDamage()
        {
            var pd = view.DGVDamages.CurrentRow?.Tag as Model.Zustandsklassifizierungs.Datas.ProcessingDamages.IProcessingDamage;
            view.PictureBoxCodeTable.Image = pd == null ? null : ClassificationManager.GetCodeTableImage(pd.DamageObject);
            // Inspection-only damages show their table image but are not passed to the assessment
            // view.
            if (pd != null && !(pd is Model.Zustandsklassifizierungs.Datas.ProcessingDamageInspectionOnly)) objectDamages.SelectDamage(pd);
        }

        void SelectDamage(Model.Zustandsklassifizierungs.Datas.ProcessingDamages.IProcessingDamage pd)
        {
            foreach (DataGridViewRow row in view.DGVDamages.Rows)
                if (row.Tag == pd)
                {
                    // Moving the current cell changes the selection, which raises SelectionChanged
                    // and so runs ShowDamage.
                    view.DGVDamages.CurrentCell = row.Cells[0];
                    return;
                }
        }
    }
}
