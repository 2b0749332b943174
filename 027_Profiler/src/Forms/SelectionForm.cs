using System;
using System.Windows.Forms;

using Profiler.Select;
using Profiler.Controllers;

namespace Profiler.Forms
{
    /// <summary>
    /// Klasa okna wyboru.
    /// </summary>
    public partial class SelectionForm : Form
    {
        /// <summary>
        /// Wybór użytkownika.
        /// </summary>
        static SingleSelection returnData;

        /// <summary>
        /// Kontroler okna wyboru.
        /// </summary>
        static ControllerSelection controller;

        /// <summary>
        /// Metoda wywołująca okno wyboru.
        /// </summary>
        /// <param name="controller"> Kontroler.</param>
        /// <returns>Zwraca wybrany zakres profilu podłużnego.</returns>
        internal static SingleSelection GetSelection(ControllerSelection controller)
        {
            // The controller must be stored before the form is constructed, because the
            // constructor calls PopulateData, which reads this static field.
            SelectionForm.controller = controller;
            SelectionForm selectionForm = new SelectionForm();
            selectionForm.ShowDialog(MainForm.Instance);

            // ShowDialog blocks until the dialog closes. Every close path sets returnData first:
            // Select stores the choice, while Cancel and any other close set it to null. So a null
            // result means no selection was made.
            return returnData;
        }

        public static SelectionForm Instance { get; private set; }

        /// <summary>
        /// Обертка внутренних контрола TreeView
        /// </summary>
        internal MyControl.TreeViewMultiselect TreeViewStations { get { return treeViewMultiselectStations; } }

        public virtual ControllerSelection ControllerSelection { get; set; }

        /// <summary>
        /// Оболочка внутреннего элемента управления DataGridView
        /// </summary>
        internal DataGridView DataGridViewStationRanges { get { return dataGridViewStationRanges; } }

        /// <summary>
        /// Оболочка внутреннего элемента управления ListBox
        /// </summary>
        internal ListBox ListBoxSelectionHistory { get { return listBoxStationHistory; } }

        /// <summary>
        /// Оболочка внутреннего элемента управления DataGridView
        /// </summary>
        internal DataGridView DataGridViewConditions { get { return dataGridViewConditions; } }

        /// <summary>
        /// Оболочка внутреннего элемента управления DataGridView
        /// </summary>
        internal DataGridView DataGridViewIntersectionPoints { get { return dataGridViewIntersectionPoints; } }

        /// <summary>
        /// Значение флага 'Stations'.
        /// </summary>
        internal bool LoadStations { get { return checkBoxLoadStations.Checked; } }

        /// <summary>
        /// Значение флага 'Conditions'.
        /// </summary>
        internal bool LoadConditions { get { return checkBoxLoadConditions.Checked; } }

        /// <summary>
        /// Значение флага 'IntersectionPoints'.
        /// </summary>
        internal bool LoadIntersection { get { return checkBoxLoadIntersectionPoints.Checked; } }

        /// <summary>
        /// Оболочка внутреннего элемента управления comboBox
        /// </summary>
        internal ComboBox ComboBoxSelectionHistory { get { return comboBoxSelectionHistory; } }


        /// <summary>
        /// Значение флага 'UseExistingSelection'.
        /// </summary>
        internal bool UseExistingSelection { get { return checkBoxUseExistingSelection.Checked; } }

        /// <summary>
        /// Flaga ustawiana przy zamykaniu okna przyciskiem; gdy nie jest ustawiona,
        /// zamknięcie okna kasuje wybór użytkownika.
        /// </summary>
        private bool forceClose;

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        private SelectionForm()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the labels and grid columns renamed
            // here.
            SetText();
            // Set before PopulateData, so the form can already be reached through Instance while
            // the controller fills it.
            Instance = this;
            PopulateData();
        }

        /// <summary>
        /// Metoda nadająca tekst formy.
        /// </summary>
        private void SetText()
        {
            // Layout stays suspended while all texts change and is recalculated once at the end.
            SuspendLayout();

            Text = Language.SelectionFormText.FormName;
            groupBoxNewSelection.Text = Language.SelectionFormText.NewSelection;
            labelLoad.Text = Language.SelectionFormText.Load;
            labelStartId.Text = Language.SelectionFormText.StartId;
            labelEndId.Text = Language.SelectionFormText.EndId;
            checkBoxLoadConditions.Text = Language.SelectionFormText.Conditions;
            checkBoxLoadIntersectionPoints.Text = Language.SelectionFormText.IntersectionPoints;
            // Column indexes follow the order in which the designer adds the columns; reordering
            // them there shifts these headers.
            dataGridViewStationRanges.Columns[0].HeaderText = Language.SelectionFormText.FromStation;
            dataGridViewStationRanges.Columns[1].HeaderText = Language.SelectionFormText.ToStation;
            labelConditions.Text = Language.SelectionFormText.Conditions;
            labelIntersectionPoints.Text = Language.SelectionFormText.IntersectionPoints;
            dataGridViewConditions.Columns[0].HeaderText = Language.SelectionFormText.Use;
            dataGridViewConditions.Columns[1].HeaderText = Language.SelectionFormText.Condition;
            dataGridViewConditions.Columns[2].HeaderText = Language.SelectionFormText.Side;
            dataGridViewConditions.Columns[3].HeaderText = Language.SelectionFormText.Value;
            dataGridViewIntersectionPoints.Columns[0].HeaderText = Language.SelectionFormText.Use;
            dataGridViewIntersectionPoints.Columns[1].HeaderText = Language.SelectionFormText.IntersectionPoint;
            dataGridViewIntersectionPoints.Columns[2].HeaderText = Language.SelectionFormText.Side;
            dataGridViewIntersectionPoints.Columns[3].HeaderText = Language.SelectionFormText.Exists;
            labelSelectionName.Text = Language.SelectionFormText.Name;
            checkBoxUseExistingSelection.Text = Language.SelectionFormText.ExistingSelection;
            buttonPreview.Text = Language.SelectionFormText.Preview;
            buttonSelect.Text = Language.SelectionFormText.Select;
            buttonCancel.Text = Language.SelectionFormText.Cancel;

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Metoda wypełniająca select okna.
        /// </summary>
        private void PopulateData()
        {
            // Layout stays suspended while the controller fills the controls and is recalculated
            // once afterwards.
            SuspendLayout();

            controller.PopulateData();

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Metoda zdarzeniowa, wywołująca metodę <code>"addRange()"</code> .
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void buttonAddRange_Click(object sender, EventArgs e)
        {
            addRange();
        }

        /// <summary>
        /// Metoda zdarzeniowa, wywołująca metodę <code>"addRange()"</code> po wciśnięciu klawisza Enter.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void textBoxIDRange_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter adds a range. Marking it handled keeps the key from reaching the text
            // box.
            if (e.KeyChar != (char)Keys.Enter) return;
            e.Handled = true;
            addRange();
        }

        /// <summary>
        /// Metoda dodająca zakres nowego wyboru.
        /// </summary>
        private void addRange()
        {
            // An invalid range leaves both boxes filled so the user can correct them.
            if (!controller.CheckStationRange(textBoxStartID.Text, textBoxEndID.Text)) return;
            controller.AddRange(textBoxStartID.Text, textBoxEndID.Text);
            // Both boxes are cleared and focus returns to the start box, ready for the next range.
            textBoxStartID.Text = textBoxEndID.Text = "";
            textBoxStartID.Focus();
        }

        /// <summary>
        /// Metoda zdarzeniowa powodująca usunięcie wyboru zakresu z historii.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void buttonDeleteSelection_Click(object sender, EventArgs e)
        {
            controller.DeleteSelectionFromHistory();
        }

        /// <summary>
        /// Metoda zdarzeniowa usuwająca wybrany zakres stacjowania.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void buttonRemoveSelectedStations_Click(object sender, EventArgs e)
        {
            var dataGridView = dataGridViewStationRanges;
            // Nothing to remove when the grid has no current row.
            if (dataGridView.CurrentCell == null || dataGridView.CurrentCell.RowIndex < 0) return;
            string startStation = (string)dataGridView.CurrentRow.Cells[0].Value;
            string endStation = (string)dataGridView.CurrentRow.Cells[1].Value;
            // A row for a single station has an empty end cell and is removed as a range of one,
            // e.g. "12" and "" become RemoveRange("12", "12").
            if (endStation == "") endStation = startStation;
            controller.RemoveRange(startStation, endStation);
        }

        /// <summary>
        /// Metoda zdarzeniowa usuwająca wszystkie wybrane zakresy stacjowania.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void buttonRemoveAllStations_Click(object sender, EventArgs e)
        {
            controller.ClearSelectedStations();
        }

        /// <summary>
        /// Metoda powodująca załadowanie domyślnych warunków.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void buttonResetConditions_Click(object sender, EventArgs e)
        {
            controller.ResetConditionValues();
        }

        /// <summary>
        /// Metoda powodująca załadowanie domyślnych punktów przecięcia.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void buttonResetIntersectionPoints_Click(object sender, EventArgs e)
        {
            controller.ResetIntersectionPointsValues();
        }

        /// <summary>
        /// Metoda zdarzeniowa przywracająca ustawienia nowego wyboru i aktywująca comboBox z historią, gdy checkbox istniejącego wyboru jest zaznaczony.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void checkBoxUseExistingSelection_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxUseExistingSelection.Checked)
            {
                // Disabling the group box also disables every control inside it, so a new
                // selection cannot be edited while an existing one is used.
                groupBoxNewSelection.Enabled = false;
                comboBoxSelectionHistory.Enabled = true;
            }
            else
            {
                groupBoxNewSelection.Enabled = true;
                comboBoxSelectionHistory.Enabled = false;
            }
        }

        /// <summary>
        /// Metoda zdarzeniowa zmiany flagi stacjowania.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void checkBoxLoadStations_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Metoda zdarzeniowa requestująca załadowanie warunków.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void checkBoxConditions_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on both checking and unchecking, so the controller must read the current state
            // itself.
            controller.LoadConditions();
        }

        /// <summary>
        /// Metoda zdarzeniowa requestująca załadowanie punktów przecięcia.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void checkBoxLoadIntersectionPoints_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on both checking and unchecking, so the controller must read the current state
            // itself.
            controller.LoadIntersectionPoints();
        }

        /// <summary>
        /// Metoda zdarzeniowa zatwierdzająca stworzenie nowego wyboru.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void buttonSelect_Click(object sender, EventArgs e)
        {
            // The trimmed name is both validated and used to create the selection. A failed check
            // keeps the dialog open.
            if (!controller.CheckData(textBoxSelectionName.Text.Trim())) return;

            returnData = controller.CreateData(textBoxSelectionName.Text.Trim());

            // Set before Close, because Close raises FormClosing, and without this flag that
            // handler would discard the data just stored.
            forceClose = true;
            Close();
        }


        /// <summary>
        /// Metoda zdarzeniowa anulująca wybór i zamykająca okno.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Cleared here because forceClose stops FormClosing from clearing it.
            returnData = null;

            forceClose = true;
            Close();
        }

        /// <summary>
        /// Metoda zdarzeniowa reagująca na zmianę wyboru w historii.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametr zdarzenia.</param>
        private void listBoxStationHistory_SelectedIndexChanged(object sender, EventArgs e)
        {
            controller.HistorySelectionChanged();
        }

        private void treeViewMultiselectStations_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only leaf nodes stand for stations; selecting a node that has children changes
            // nothing.
            if (e.Node.Nodes.Count != 0) return;

            // The tree raises AfterSelect for both selecting and deselecting a node, so whether
            // the station is added or removed depends on its selection state after the event.
            if (treeViewMultiselectStations.IsNodeSelected(e.Node))
                controller.AddStation(e.Node);
            else
                controller.RemoveStation(e.Node);
        }

        private void SelectionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing by any route other than Select or Cancel, such as the title-bar button,
            // counts as cancelling.
            if (!forceClose)
                returnData = null;
        }
    }
}
