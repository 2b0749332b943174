/*
 * A dialog that shows the counts of each object kind for the current selection and for all
 * objects, lets the user choose which kinds to include, and returns the choice through a
 * SelectionData. Initialize or InitializeGeometryAssignment must run before the form is shown,
 * because it stores the data object the Select handlers write to and wires every binding. The two
 * Select buttons set DialogResult to OK and record Selected or All in the data; Cancel or closing
 * the window leaves DialogResult at Cancel.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Inventory.View.DataForDisplaySelection {
  public partial class ObjectsSelection : Form, IObjectSelection {
    private SelectionData data;
    public ObjectsSelection() {
      InitializeComponent();
      // Closing the form any other way than through a Select button therefore reports Cancel to
      // the caller.
      DialogResult = DialogResult.Cancel;
    }

    public void Initialize(SelectionData data, IList<string> selectedObjects) {
      this.data = data;
      // These handlers are attached before the Checked bindings, so a false flag pushed in from
      // the data also dims that kind's four labels in both groups.
      this.checkBoxIncludeMainPipes.CheckedChanged += (_, __) => {
        var enabled = this.checkBoxIncludeMainPipes.Checked;
        this.labelCountMainPipesSelected.Enabled = enabled;
        this.labelCountMainPipesAll.Enabled = enabled;
        this.labelMainPipesSelected.Enabled = enabled;
        this.labelMainPipesAll.Enabled = enabled;
      };
      this.checkBoxIncludeMainShafts.CheckedChanged += (_, __) => {
        var enabled = this.checkBoxIncludeMainShafts.Checked;
        this.labelCountMainShaftsSelected.Enabled = enabled;
        this.labelCountMainShaftsAll.Enabled = enabled;
        this.labelMainShaftsSelected.Enabled = enabled;
        this.labelMainShaftsAll.Enabled = enabled;
      };
      this.checkBoxIncludeStatusPipes.CheckedChanged += (_, __) => {
        var enabled = this.checkBoxIncludeStatusPipes.Checked;
        this.labelCountStatusPipesSelected.Enabled = enabled;
        this.labelCountStatusPipesAll.Enabled = enabled;
        this.labelStatusPipesSelected.Enabled = enabled;
        this.labelStatusPipesAll.Enabled = enabled;
      };
      this.checkBoxIncludeStatusShafts.CheckedChanged += (_, __) => {
        var enabled = this.checkBoxIncludeStatusShafts.Checked;
        this.labelCountStatusShaftsSelected.Enabled = enabled;
        this.labelCountStatusShaftsAll.Enabled = enabled;
        this.labelStatusShaftsSelected.Enabled = enabled;
        this.labelStatusShaftsAll.Enabled = enabled;
      };

      // ObjectsCounters raises no change notification, so these labels keep the counts they had
      // when bound.
      this.labelCountMainPipesSelected.DataBindings.Add(new Binding("Text", data.SelectedObjects, nameof(data.SelectedObjects.MainPipes)));
      this.labelCountMainShaftsSelected.DataBindings.Add(new Binding("Text", data.SelectedObjects, nameof(data.SelectedObjects.MainShafts)));
      this.labelCountStatusPipesSelected.DataBindings.Add(new Binding("Text", data.SelectedObjects, nameof(data.SelectedObjects.StatusPipes)));
      this.labelCountStatusShaftsSelected.DataBindings.Add(new Binding("Text", data.SelectedObjects, nameof(data.SelectedObjects.StatusShafts)));
      this.labelCountMainPipesAll.DataBindings.Add(new Binding("Text", data.AllObjects, nameof(data.AllObjects.MainPipes)));
      this.labelCountMainShaftsAll.DataBindings.Add(new Binding("Text", data.AllObjects, nameof(data.AllObjects.MainShafts)));
      this.labelCountStatusPipesAll.DataBindings.Add(new Binding("Text", data.AllObjects, nameof(data.AllObjects.StatusPipes)));
      this.labelCountStatusShaftsAll.DataBindings.Add(new Binding("Text", data.AllObjects, nameof(data.AllObjects.StatusShafts)));

      // These bindings are two-way: toggling a box writes the matching Include flag, and the
      // flag's PropertyChanged event refreshes the box.
      this.checkBoxIncludeMainPipes.DataBindings.Add(new Binding("Checked", data, nameof(data.IncludeMainPipes)));
      this.checkBoxIncludeMainShafts.DataBindings.Add(new Binding("Checked", data, nameof(data.IncludeMainShafts)));
      this.checkBoxIncludeStatusPipes.DataBindings.Add(new Binding("Checked", data, nameof(data.IncludeStatusPipes)));
      this.checkBoxIncludeStatusShafts.DataBindings.Add(new Binding("Checked", data, nameof(data.IncludeStatusShafts)));

      // The list box is display only; nothing in this form reads its selection.
      this.listBoxObjects.DataSource = selectedObjects;
    }

    /// <summary>
    /// Same setup, but the include boxes are locked, so the Include flags keep the values the
    /// caller put in the data.
    /// </summary>
    public void InitializeGeometryAssignment(SelectionData data, IList<string> selectedObjects) {
      Initialize(data, selectedObjects);
      this.checkBoxIncludeMainPipes.Enabled = false;
      this.checkBoxIncludeMainShafts.Enabled = false;
      this.checkBoxIncludeStatusPipes.Enabled = false;
      this.checkBoxIncludeStatusShafts.Enabled = false;
    }

    private void buttonCancel_Click(object sender, EventArgs e) {
      Close();
    }

    private void buttonSelectedObjects_Click(object sender, EventArgs e) {
      // Selection is written before Close, so the caller sees the choice in the data once the
      // dialog has returned.
      DialogResult = DialogResult.OK;
      data.Selection = ChosenObjects.Selected;
      Close();
    }

    private void buttonAllObjects_Click(object sender, EventArgs e) {
      DialogResult = DialogResult.OK;
      // Same as the Selected button, except the whole set of objects is chosen.
      data.Selection = ChosenObjects.All;
      Close();
    }
  }
}
