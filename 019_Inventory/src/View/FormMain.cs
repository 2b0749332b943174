using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Inventory.CAD;
using Inventory.CAD.GeometryAssignment.Data;
using Inventory.Filters;
using Inventory.Model;
using Inventory.View;
using Inventory.View.ColumnNameHelp;
using Inventory.View.DataForDisplaySelection;
using Inventory.View.FileControl;
using Inventory.View.FileExportManager;
using Inventory.View.GlobalDataControl;
using Inventory.View.GlobalFilter;
using Inventory.View.MainDataControl;
using Inventory.View.ShaftInspectionStatus;
using Inventory.View.StatusDataControl;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;

namespace Inventory
{
    /// <summary>
    /// The inventory window: the global filter, the tabs for the files, the master data, the
    /// status data and the global (administrative) data, and the actions on the chosen objects
    /// (export, draw in CAD, assign geometry, shaft inspection status).
    /// </summary>
    public class FormMain : Form
    {
        readonly Manager manager = Manager.Instance;
        readonly SelectedTabController tabController = new SelectedTabController();
        readonly MainStatusMediator mediator = new MainStatusMediator();
        readonly MainFormStatusText statusText;
        readonly FileController fileController;
        readonly MainTabDGVManager mainTab;
        readonly GlobalTabDGVManager globalTab;
        readonly StatusDataController statusController;
        readonly ColumnNameHelpManager columnHelp;

        public StatusStrip StatusStrip { get; } = new StatusStrip();
        public GlobalFilterView GlobalFilter { get; } = new GlobalFilterView { Dock = DockStyle.Top };
        public TabControl Tabs { get; } = new TabControl { Dock = DockStyle.Fill };
        public TabPage TabFiles { get; } = new TabPage("Dateien") { Name = "tabPageFiles" };
        public TabPage TabMain { get; } = new TabPage("Stammdaten") { Name = "tabPageMain" };
        public TabPage TabStatus { get; } = new TabPage("Zustandsdaten") { Name = "tabPageStatus" };
        public TabPage TabGlobal { get; } = new TabPage("Admin") { Name = "tabPageGlobal" };
        public FileView FileView { get; } = new FileView { Dock = DockStyle.Fill };
        public DataGridView DGVMain { get; } = NewGrid();
        public DataGridView DGVGlobal { get; } = NewGrid();
        public StatusDataView StatusDataView { get; } = new StatusDataView { Dock = DockStyle.Fill };
        /// <summary> Master-data collective shown in the master-data tab. </summary>
        public ComboBox ComboBoxStamm { get; } = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 150 };

        /// <summary> Raised with the chosen objects when the user asks to assign their geometry in CAD. </summary>
        public event Action<DataManagerEventArgs> AssignGeometry;

        public FormMain()
        {
            Text = "Inventar";
            Size = new Size(1280, 800);
            StartPosition = FormStartPosition.CenterScreen;
            // The form receives key events before the focused control.
            KeyPreview = true;

            StatusStrip.Items.Add(new ToolStripStatusLabel { Name = "toolStripStatusLabel" });
            statusText = new MainFormStatusText(StatusStrip);

            var actions = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            actions.Controls.Add(Button("ISYBAU-96 laden...", LoadIsybau96));
            actions.Controls.Add(Button("DWA-M 150 laden...", LoadDwa));
            // The predicates are checked on click and do not disable the buttons. Without loaded
            // data, Export, Draw and Schachtinspektion do nothing and show no message.
            actions.Controls.Add(Button("Export...", () => FileExportController.Export(manager.IsybauManager.Identifikation), () => manager.IsybauManager.Identifikation != null));
            actions.Controls.Add(Button("Zeichnen", DrawSelected, () => manager.IsybauManager.Identifikation != null));
            // This also needs a subscriber to AssignGeometry.
            actions.Controls.Add(Button("Geometrie zuweisen", AssignSelectedGeometry, () => AssignGeometry != null && manager.IsybauManager.Identifikation != null));
            actions.Controls.Add(Button("Auftrag...", EditOrder, () => mainTab.GetSelectedObjects().Any()));
            // Only the first selected object's documents are shown.
            actions.Controls.Add(Button("Dokumente...", () => View.DocumentsForms.DocumentsController.ShowDialog(mainTab.GetSelectedObjects().First()),
                () => mainTab.GetSelectedObjects().Any()));
            // Only selected shafts (KNOTEN) are passed; with only pipes selected the list is
            // empty.
            actions.Controls.Add(Button("Schachtinspektion", () =>
                ShaftInspectionStatusController.CreateStatusForObjects(mainTab.GetSelectedObjects().Where(o => o.Objektart == (int)Anlagenklasse.KNOTEN).ToList(), manager.IsybauManager),
                () => manager.IsybauManager.Identifikation != null));

            TabFiles.Controls.Add(FileView);
            var mainTop = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            mainTop.Controls.Add(new Label { Text = "Stammdaten", AutoSize = true });
            mainTop.Controls.Add(ComboBoxStamm);
            mainTop.Controls.Add(Button("Spalten...", () => mainTab.StartColumnReorderingForm()));
            TabMain.Controls.Add(DGVMain);
            TabMain.Controls.Add(mainTop);
            TabStatus.Controls.Add(StatusDataView);
            var globalTop = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            globalTop.Controls.Add(Button("Spalten...", () => globalTab.StartColumnReorderingForm()));
            TabGlobal.Controls.Add(DGVGlobal);
            TabGlobal.Controls.Add(globalTop);
            Tabs.TabPages.AddRange(new[] { TabFiles, TabMain, TabStatus, TabGlobal });

            // Docking runs from the last added: the status strip goes to the bottom, the action
            // buttons to the top with the global filter below them, and the tabs fill the rest.
            Controls.Add(Tabs);
            Controls.Add(GlobalFilter);
            Controls.Add(actions);
            Controls.Add(StatusStrip);

            DataFilter.Instance.Initialize(GlobalFilter);
            fileController = new FileController(manager, FileView);
            mainTab = new MainTabDGVManager(DGVMain, statusText);
            globalTab = new GlobalTabDGVManager(DGVGlobal, statusText);
            statusController = new StatusDataController(manager, tabController, mediator, StatusDataView, statusText);
            columnHelp = new ColumnNameHelpManager(this);

            // The handlers are attached only after every manager exists, so LoadMainData never
            // runs with mainTab unset.
            fileController.FilesLoaded += RefreshData;
            DataFilter.Instance.FilterChanged += LoadMainData;
            // Setting SelectedIndex in RefreshData also reloads the master data through this
            // handler.
            ComboBoxStamm.SelectedIndexChanged += (_, __) => LoadMainData();
            mainTab.RepopulateDataRequest += LoadMainData;
            globalTab.RepopulateDataRequest += () => globalTab.LoadData(manager.IsybauManager.Identifikation);
            mainTab.SelectedObjectChanged += () => mediator.SetMainObjects(mainTab.GetSelectedObjects());

            Tabs.SelectedIndexChanged += (_, __) => SelectTab();
            // The autosave check waits until the window is shown, not during construction.
            Shown += (_, __) => fileController.CheckAutosave();
        }

        /// <summary> Reads an ISYBAU-96 file and takes its pipes and shafts as master data. </summary>
        void LoadIsybau96()
        {
            using (var dialog = new OpenFileDialog { Filter = "ISYBAU-96 *.*|*.*", CheckFileExists = true })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                var items = Model.Isybau96.Isybau96Reader.GetItems(System.IO.File.ReadAllLines(dialog.FileName));
                // Null means the file could not be read; nothing is loaded then.
                if (items == null)
                {
                    MessageBox.Show("Error while reading the ISYBAU-96 file " + dialog.FileName);
                    return;
                }
                manager.IsybauManager.LoadStammData(Model.Isybau96.Isybau96To2013.Convert(items));
            }
            RefreshData();
        }

        /// <summary>
        /// Converts a DWA-M 150 file into an ISYBAU file (chosen by the user; the converter reports
        /// how it went) and loads that into the project.
        /// </summary>
        void LoadDwa()
        {
            string dwaFile, isybauFile;
            using (var dialog = new OpenFileDialog { Filter = "DWA-M 150 XML *.xml|*.xml|*.*|*.*", CheckFileExists = true })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                dwaFile = dialog.FileName;
            }
            using (var dialog = new SaveFileDialog { Filter = "Isybau XML (*.xml)|*.xml", OverwritePrompt = true })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                isybauFile = dialog.FileName;
            }
            // The converter reports a failure itself; then the file is not (re)written.
            var written = System.IO.File.Exists(isybauFile) ? System.IO.File.GetLastWriteTimeUtc(isybauFile) : (DateTime?)null;
            Model.DWA.ConvertManager.ConvertDwaToIsybau(dwaFile, isybauFile);
            // The load happens only if the target exists and its write time changed. A file that
            // already existed and was left untouched counts as a failed conversion.
            if (!System.IO.File.Exists(isybauFile) || System.IO.File.GetLastWriteTimeUtc(isybauFile) == written)
                return;
            // Both master and status data of the converted file are loaded.
            manager.IsybauManager.LoadFile(isybauFile, Isybau2015.IsybauLoader.LoadFromXMLFile(isybauFile),
                new Isybau2015.IsybauStructure.IsybauFileDataGroups { LoadStammData = true, LoadZusData = true });
            RefreshData();
        }

        /// <summary> An order (Auftrag) with its measures for the selected master-data objects. </summary>
        void EditOrder()
        {
            // The button runs this only with at least one selected object, so selected[0] exists.
            // Its Parent is passed for all objects.
            var selected = mainTab.GetSelectedObjects().ToList();
            var objects = selected.Select(a =>
            {
                var o = new SingleObject();
                o.UpdateAbwasser(a, true);
                return o;
            }).ToList();
            if (View.Orders.OrderEditController.EditOrder(selected[0].Parent, objects))
            {
                // The flag is set and the grid reloaded only when the order was confirmed.
                manager.IsybauManager.OrderDataChanged = true;
                LoadMainData();
            }
        }

        /// <summary> After files were loaded: the filter's town and street lists, then every grid. </summary>
        public void RefreshData()
        {
            var id = manager.IsybauManager.Identifikation;
            // The chosen collective is kept by its Kennung. Example: "B" in the new list ["A",
            // "B"] gives index 1; if "B" is gone, IndexOf gives -1 and Math.Max picks 0.
            var stamm = ComboBoxStamm.SelectedItem as string;
            ComboBoxStamm.Items.Clear();
            // Without loaded data the list stays empty and nothing is selected.
            if (id != null)
                ComboBoxStamm.Items.AddRange(id.Datenkollektive.Stammdatenkollektiv.Select(s => (object)s.Kennung).ToArray());
            if (ComboBoxStamm.Items.Count > 0)
                ComboBoxStamm.SelectedIndex = Math.Max(0, ComboBoxStamm.Items.IndexOf(stamm ?? ""));
            DataFilter.Instance.Refresh();
            globalTab.LoadData(id);
        }

        void LoadMainData()
        {
            var id = manager.IsybauManager.Identifikation;
            // Without loaded data the grid keeps its rows.
            if (id != null)
                mainTab.LoadData(id, ComboBoxStamm.SelectedItem as string, new StatusDataController.OwnerSelection());
        }

        void SelectTab()
        {
            var tab = Tabs.SelectedTab;
            // The files tab maps to None, and the column help gets no grid there.
            tabController.Select(tab == TabMain ? SelectedTabController.Tabs.Stamm
                : tab == TabStatus ? SelectedTabController.Tabs.Zustand
                : tab == TabGlobal ? SelectedTabController.Tabs.Admin
                : SelectedTabController.Tabs.None);
            columnHelp.SetSource(tab == TabMain ? DGVMain : tab == TabStatus ? StatusDataView.DGVLeft : tab == TabGlobal ? DGVGlobal : null);
        }

        /// <summary>
        /// Asks which of the chosen objects to draw (the selected master and status objects, or
        /// all) and hands them to the CAD side, which draws them when the window has closed.
        /// </summary>
        void DrawSelected()
        {
            var id = manager.IsybauManager.Identifikation;
            // Reached only with data loaded, as the button checks Identifikation.
            var allMain = id.Datenkollektive.Stammdatenkollektiv.SelectMany(s => s.AbwassertechnischeAnlagen).ToList();
            var allStatus = id.Datenkollektive.Zustandsdatenkollektiv.SelectMany(s => s.InspizierteAbwassertechnischeAnlagens).ToList();
            var selectedMain = mainTab.GetSelectedObjects().ToList();
            // A null result counts as no selected status objects.
            var selectedStatus = (statusController.GetSelectedStatuses() ?? Enumerable.Empty<InspizierteAbwassertechnischeAnlagen>()).ToList();

            var data = new SelectionData(Count(selectedMain, selectedStatus), Count(allMain, allStatus));
            // An object selected in both tabs is listed once.
            var names = selectedMain.Select(a => a.Objektbezeichnung).Concat(selectedStatus.Select(s => s.Objektbezeichnung)).Distinct().ToList();
            if (!ObjectSelectionController.StartRegularForm(data, names))
                return;

            var main = data.Selection == ChosenObjects.All ? allMain : selectedMain;
            var status = data.Selection == ChosenObjects.All ? allStatus : selectedStatus;
            // The objects of the chosen status data are drawn with their master data.
            var statusMain = status.Select(s => allMain.FirstOrDefault(a => a.Objektbezeichnung == s.Objektbezeichnung && IsPipe(a) == IsPipe(s))).Where(a => a != null);
            var objects = new List<SingleObject>();
            // Distinct drops repeats, so an object reached both directly and through its status is
            // drawn once.
            foreach (var a in main.Concat(statusMain).Distinct())
            {
                bool pipe = IsPipe(a);
                // An object kind is skipped when neither its master nor its status option is
                // chosen. With both shaft options off, no shafts are drawn.
                if (pipe ? !data.IncludeMainPipes && !data.IncludeStatusPipes : !data.IncludeMainShafts && !data.IncludeStatusShafts)
                    continue;
                var o = new SingleObject();
                o.UpdateAbwasser(a, true);
                if (pipe ? data.IncludeStatusPipes : data.IncludeStatusShafts)
                {
                    var inspections = status.Where(s => s.Objektbezeichnung == a.Objektbezeichnung && IsPipe(s) == pipe).ToList();
                    // An inspection with a direction other than "U" is preferred; otherwise any
                    // one, a "U" one included.
                    o.Inspizierte = inspections.FirstOrDefault(s => s.GetInspektionDirection() != "U") ?? inspections.FirstOrDefault();
                    // Pipes also get a second, "U", inspection as upstream. It is null when the
                    // only one was already taken. Shafts always get null.
                    o.PipeInspizierteUpstream = pipe ? inspections.FirstOrDefault(s => s != o.Inspizierte && s.GetInspektionDirection() == "U") : null;
                }
                objects.Add(o);
            }

            RunFacade.SetDrawingData(new DisplayData
            {
                Objects = objects,
                DrawGeometry = data.IncludeMainPipes || data.IncludeMainShafts,
                DrawDamages = data.IncludeStatusPipes || data.IncludeStatusShafts,
            });
            // The drawing starts only after this window closes, so Close must stay last.
            Close();
        }

        /// <summary> Hands the selected master-data objects to the CAD side to assign their geometry. </summary>
        void AssignSelectedGeometry()
        {
            var selected = mainTab.GetSelectedObjects().ToList();
            // "Selected" and "all" are the same selection here, with no status objects.
            var data = new SelectionData(Count(selected, new InspizierteAbwassertechnischeAnlagen[0]), Count(selected, new InspizierteAbwassertechnischeAnlagen[0]));
            if (!ObjectSelectionController.StartGeometryAssignmentForm(data, selected.Select(a => a.Objektbezeichnung).ToList()))
                return;
            AssignGeometry?.Invoke(new DataManagerEventArgs
            {
                Pipes = selected.Where(IsPipe).Select(a => new Pipe(a)).ToList(),
                Shafts = selected.Where(a => !IsPipe(a)).Select(a => new Shaft(a)).ToList(),
            });
        }

        static bool IsPipe(AbwassertechnischeAnlagen a) => a.Objektart == (int)Anlagenklasse.KANTE;
        /// <summary>
        /// Anlagentyp 1 or 2 counts as a pipe; any other value counts as a shaft.
        /// </summary>
        static bool IsPipe(InspizierteAbwassertechnischeAnlagen s) => s.Anlagentyp == 1 || s.Anlagentyp == 2;

        static ObjectsCounters Count(IEnumerable<AbwassertechnischeAnlagen> main, IEnumerable<InspizierteAbwassertechnischeAnlagen> status)
        {
            // Counter order: main pipes, main shafts, status pipes, status shafts.
            return new ObjectsCounters(main.Count(IsPipe), main.Count(a => !IsPipe(a)), status.Count(IsPipe), status.Count(s => !IsPipe(s)));
        }

        /// <summary> Gives the control the focus, so the mouse wheel scrolls the grid under the mouse. </summary>
        public static void ControlFocus(Control c)
        {
            // Hidden or disabled controls, and controls that already have the focus, are left
            // alone.
            if (c != null && c.CanFocus && !c.Focused)
                c.Focus();
        }

        /// <summary> The grid managers fill their grids in virtual mode (CellValueNeeded). </summary>
        static DataGridView NewGrid()
        {
            // In virtual mode the grid stores no cell values; each cell is asked for when it is
            // drawn.
            return new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, VirtualMode = true };
        }

        static Button Button(string text, Action click, Func<bool> enabled = null)
        {
            var b = new Button { Text = text, AutoSize = true };
            // The predicate is checked at click time, so the button stays enabled and a refused
            // click does nothing.
            b.Click += (_, __) => { if (enabled == null || enabled()) click(); };
            return b;
        }
    }
}
