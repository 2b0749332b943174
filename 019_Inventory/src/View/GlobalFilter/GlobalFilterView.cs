using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Inventory.Filters;
using Isybau2015;

namespace Inventory.View.GlobalFilter
{
    /// <summary> The filter the user sets in the global filter bar. </summary>
    public class GlobalFilterData
    {
        public MainObjects Type { get; set; }
        public int Subtype { get; set; }
        public List<string> Towns { get; } = new List<string>();
        public List<string> Streets { get; } = new List<string>();
    }

    /// <summary>
    /// The global filter bar above the grids: object type and subtype, town parts and streets of
    /// the loaded master data (none checked: all). UserChange tells DataFilter of a change the
    /// user made; RefreshSelection shows DataFilter's current state.
    /// </summary>
    public class GlobalFilterView : UserControl
    {
        /// <summary>
        /// The order here is the order of the combo box items, so a combo box index is also an
        /// index into this table. Only "Kanten" and "Knoten" carry AllSubtypesIncluded.
        /// </summary>
        static readonly (string text, MainObjects type, int subtype)[] types =
        {
            ("Kanten", MainObjects.PIPE, DataFilter.AllSubtypesIncluded),
            ("Haltung", MainObjects.PIPE, (int)PipeSubtypes.Haltung),
            ("Leitung", MainObjects.PIPE, (int)PipeSubtypes.Leitung),
            ("Rinne", MainObjects.PIPE, (int)PipeSubtypes.Rinne),
            ("Gerinne", MainObjects.PIPE, (int)PipeSubtypes.Gerinne),
            ("Knoten", MainObjects.SHAFT, DataFilter.AllSubtypesIncluded),
            ("Schacht", MainObjects.SHAFT, (int)ShaftSubtypes.Schacht),
            ("Anschlusspunkt", MainObjects.SHAFT, (int)ShaftSubtypes.Anschlusspunkt),
            ("Bauwerk", MainObjects.SHAFT, (int)ShaftSubtypes.Bauwerk),
        };

        public ComboBox ComboBoxType { get; } = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Left, Width = 140 };
        public CheckedListBox ListTowns { get; } = new CheckedListBox { Dock = DockStyle.Left, Width = 200, CheckOnClick = true };
        public CheckedListBox ListStreets { get; } = new CheckedListBox { Dock = DockStyle.Left, Width = 200, CheckOnClick = true };

        /// <summary>
        /// While set, changes made by code to the selection or the checks do not raise UserChange.
        /// </summary>
        bool refreshing;

        public event Action UserChange;

        public GlobalFilterView()
        {
            Height = 80;
            ComboBoxType.Items.AddRange(types.Select(t => (object)t.text).ToArray());
            // This is set before the handler is attached, so building the control raises no
            // UserChange.
            ComboBoxType.SelectedIndex = 0;
            // Docked controls are laid out from the end of the Controls collection. The combo box,
            // added last, therefore sits leftmost, then the towns and then the streets.
            Controls.Add(ListStreets);
            Controls.Add(ListTowns);
            Controls.Add(ComboBoxType);

            ComboBoxType.SelectedIndexChanged += (_, __) => OnUserChange();
            ListTowns.ItemCheck += (_, __) => BeginInvokeUserChange();
            ListStreets.ItemCheck += (_, __) => BeginInvokeUserChange();
        }

        /// <summary> ItemCheck comes before the check changes: the change is read once it is done. </summary>
        void BeginInvokeUserChange()
        {
            if (refreshing) return;
            // refreshing is tested here and again when the posted call runs.
            if (IsHandleCreated) BeginInvoke(new Action(OnUserChange));
            else OnUserChange();
        }

        void OnUserChange()
        {
            if (!refreshing) UserChange?.Invoke();
        }

        public GlobalFilterData CurrentData
        {
            get
            {
                // SelectedIndex is -1 when nothing is selected; this then falls back to the first
                // entry.
                var t = types[Math.Max(0, ComboBoxType.SelectedIndex)];
                var d = new GlobalFilterData { Type = t.type, Subtype = t.subtype };
                d.Towns.AddRange(ListTowns.CheckedItems.Cast<string>());
                d.Streets.AddRange(ListStreets.CheckedItems.Cast<string>());
                return d;
            }
        }

        /// <summary> Shows the filter as DataFilter holds it. </summary>
        public void RefreshSelection()
        {
            refreshing = true;
            var f = DataFilter.Instance;
            // When DataFilter holds a type and subtype pair that is not in the table, the index is
            // -1 and the combo box keeps its current selection.
            int index = Array.FindIndex(types, t => t.type == f.CurrentMainObject && t.subtype == f.Subtype);
            if (index >= 0) ComboBoxType.SelectedIndex = index;
            for (int i = 0; i < ListTowns.Items.Count; i++)
                ListTowns.SetItemChecked(i, f.SelectedTownParts.Contains((string)ListTowns.Items[i]));
            for (int i = 0; i < ListStreets.Items.Count; i++)
                ListStreets.SetItemChecked(i, f.SelectedStreets.Contains((string)ListStreets.Items[i]));
            refreshing = false;
        }

        /// <summary> Lists the town parts and streets of the master and status data. </summary>
        public void IsybauStructureUpdate(Identifikation id)
        {
            refreshing = true;
            // Sorted sets drop duplicate names and keep both lists in alphabetical order.
            var towns = new SortedSet<string>();
            var streets = new SortedSet<string>();
            // A null id empties both lists.
            if (id != null)
            {
                foreach (var a in id.Datenkollektive.Stammdatenkollektiv.SelectMany(s => s.AbwassertechnischeAnlagen))
                {
                    if (!string.IsNullOrEmpty(a.Lage?.Ortsteilname)) towns.Add(a.Lage.Ortsteilname);
                    if (!string.IsNullOrEmpty(a.Lage?.Strassenname)) streets.Add(a.Lage.Strassenname);
                }
                foreach (var a in id.Datenkollektive.Zustandsdatenkollektiv.SelectMany(s => s.InspizierteAbwassertechnischeAnlagens))
                {
                    if (!string.IsNullOrEmpty(a.Lage?.Ortsteilname)) towns.Add(a.Lage.Ortsteilname);
                    if (!string.IsNullOrEmpty(a.Lage?.Strassenname)) streets.Add(a.Lage.Strassenname);
                }
            }
            // The checks are read before the lists are cleared. Names that are still present stay
            // checked, and names that are gone drop out of the selection.
            var checkedTowns = ListTowns.CheckedItems.Cast<string>().ToList();
            var checkedStreets = ListStreets.CheckedItems.Cast<string>().ToList();
            ListTowns.Items.Clear();
            ListStreets.Items.Clear();
            foreach (var t in towns) ListTowns.Items.Add(t, checkedTowns.Contains(t));
            foreach (var s in streets) ListStreets.Items.Add(s, checkedStreets.Contains(s));
            refreshing = false;
        }
    }
}
