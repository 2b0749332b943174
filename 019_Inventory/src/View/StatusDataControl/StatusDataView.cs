using System;
using System.Windows.Forms;
using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using System.Collections.Generic;

namespace Inventory.View.StatusDataControl
{
    /// <summary> The status-data tab as the main window holds it. </summary>
    public interface IStatusData
    {
        InspizierteAbwassertechnischeAnlagen GetSelectedStatus();
        IEnumerable<InspizierteAbwassertechnischeAnlagen> GetSelectedStatuses();
        void LoadData(Identifikation id);
        void StartColumnSelectionObjects();
        void StartColumnSelectionStationsPipes();
        void StartColumnSelectionStationsShafts();
    }

    public interface IStatusDataView
    {
        event Action ButtonChangeFolderClick;
        event Action ButtonDamageCalculationClick;
        /// <summary> The inspected objects; beside them the states of a pipe or of a shaft. </summary>
        DataGridView DGVLeft { get; }
        DataGridView DGVRightPipe { get; }
        DataGridView DGVRightShaft { get; }
        /// <summary> Status-data collective (Kennung), inspection year and month, owner. </summary>
        ComboBox ComboBoxDataSelection { get; }
        ComboBox ComboBoxYears { get; }
        ComboBox ComboBoxMonths { get; }
        ComboBox ComboBoxOwners { get; }
        CheckBox InProgressOnly { get; }
        TextBox TextBoxAutocomplete { get; }
        Button ButtonToggleSlide { get; }
        string FolderPath { set; }
        string LabelCount { set; }
        string LabelFilmName { set; }
    }

    /// <summary> The status-data tab: filters on top, the objects grid and the states grid. </summary>
    public class StatusDataView : UserControl, IStatusDataView
    {
        public event Action ButtonChangeFolderClick;
        public event Action ButtonDamageCalculationClick;

        public DataGridView DGVLeft { get; } = NewGrid();
        public DataGridView DGVRightPipe { get; } = NewGrid();
        public DataGridView DGVRightShaft { get; } = NewGrid();
        public ComboBox ComboBoxDataSelection { get; } = NewCombo();
        public ComboBox ComboBoxYears { get; } = NewCombo();
        public ComboBox ComboBoxMonths { get; } = NewCombo();
        public ComboBox ComboBoxOwners { get; } = NewCombo();
        public CheckBox InProgressOnly { get; } = new CheckBox { Text = "Nur in Bearbeitung", AutoSize = true };
        /// <summary>
        /// Suggestions come only from AutoCompleteCustomSource. Until that collection is filled,
        /// the box suggests nothing.
        /// </summary>
        public TextBox TextBoxAutocomplete { get; } = new TextBox
        {
            Width = 150,
            AutoCompleteMode = AutoCompleteMode.SuggestAppend,
            AutoCompleteSource = AutoCompleteSource.CustomSource,
        };
        public Button ButtonToggleSlide { get; } = new Button { Text = "<>", Width = 30, Dock = DockStyle.Left };
        public Button ButtonDamageCalculation { get; } = new Button { Text = "Zustandsklassifizierung", AutoSize = true };
        public Button ButtonChangeFolder { get; } = new Button { Text = "Medienordner...", AutoSize = true };

        readonly Label labelFolder = new Label { AutoSize = true };
        readonly Label labelCount = new Label { AutoSize = true };
        readonly Label labelFilmName = new Label { AutoSize = true };

        public string FolderPath { set => labelFolder.Text = value; }
        public string LabelCount { set => labelCount.Text = value; }
        public string LabelFilmName { set => labelFilmName.Text = value; }

        public StatusDataView()
        {
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[]
            {
                new Label { Text = "Zustandsdaten", AutoSize = true }, ComboBoxDataSelection,
                new Label { Text = "Jahr", AutoSize = true }, ComboBoxYears,
                new Label { Text = "Monat", AutoSize = true }, ComboBoxMonths,
                new Label { Text = "Eigentümer", AutoSize = true }, ComboBoxOwners,
                InProgressOnly, TextBoxAutocomplete, labelCount, ButtonDamageCalculation, ButtonChangeFolder, labelFolder, labelFilmName,
            });

            // Both state grids fill the same panel and overlap. Which one is seen depends on their
            // Visible and z-order, not on the layout.
            var right = new Panel { Dock = DockStyle.Fill };
            DGVRightPipe.Dock = DockStyle.Fill;
            DGVRightShaft.Dock = DockStyle.Fill;
            right.Controls.Add(DGVRightPipe);
            right.Controls.Add(DGVRightShaft);

            // Docking runs from the last added control to the first. So the top filter bar spans
            // the full width, DGVLeft docks left under it at 500 px, and the toggle button docks
            // right of DGVLeft. The right panel is added first so that it fills the remainder.
            DGVLeft.Dock = DockStyle.Left;
            DGVLeft.Width = 500;
            Controls.Add(right);
            Controls.Add(ButtonToggleSlide);
            Controls.Add(DGVLeft);
            Controls.Add(top);

            // The buttons stay public, but the presenter is meant to listen to these view events.
            ButtonDamageCalculation.Click += (_, __) => ButtonDamageCalculationClick?.Invoke();
            ButtonChangeFolder.Click += (_, __) => ButtonChangeFolderClick?.Invoke();
        }

        static DataGridView NewGrid()
        {
            // The grid managers fill the grids in virtual mode (CellValueNeeded).
            return new DataGridView { AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, VirtualMode = true };
        }

        static ComboBox NewCombo()
        {
            // DropDownList allows only the listed items to be picked. Free text cannot be typed
            // in.
            return new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 110 };
        }
    }
}
