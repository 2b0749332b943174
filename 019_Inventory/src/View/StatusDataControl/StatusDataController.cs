/*
 * Drives the status view: the left grid lists inspected objects from the ZUS entry picked in
 * ComboBoxDataSelection, and selecting one fills the pipe or shaft station grid on the right. The
 * constructor subscribes every view event. A DataFilter change runs _manager_FileLoaded, which
 * refills the ZUS, year and month combo boxes and then calls loadData to rebuild the left grid,
 * the film-name lookup and the autocomplete counts. The pauseEvents field blocks combo-driven
 * reloads while the code itself changes those combos. Photo and video cell clicks hand a file
 * name, a start position and a caption to the MediaManager singleton, and selections are exchanged
 * with other tabs through the mediator.
 */
using Inventory.Filters;
using Inventory.View.MediaDisplayControl;
using Inventory.View.StatusDataControl;
using Inventory.View.StatusDataControl.MediaDisplay;
using Isybau2015;
using Isybau2015.Identifikations;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using Isybau2015.Ownerships;
using MyLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using FirstPreview.View.StatusDataControl;
using ZustandsDataLoad;

namespace Inventory.View.StatusDataControl
{
    public class StatusDataController : IStatusData
    {
        /// <summary>
        /// Owner filter handed to leftManager.PopulateData. DisplayAll with a null filter shows
        /// every object, and DisplayNoOwners asks for objects without an owner. Otherwise filter
        /// lists the owner types to show. GetSelectedOwners builds a fresh instance for each reload
        /// from the owners combo box.
        /// </summary>
        public class OwnerSelection
        {
            public bool DisplayAll { get; private set; }
            public bool DisplayNoOwners { get; private set; }
            public IEnumerable<OwnershipType> filter { get; private set; }

            public OwnerSelection()
            {
                DisplayAll = true;
                DisplayNoOwners = false;
                this.filter = null;
            }

            public void ShowAll()
            {
                this.DisplayAll = true;
                this.DisplayNoOwners = false;
                filter = null;
            }

            /// <summary>
            /// Does not touch filter, so a group set earlier on the same instance would stay in
            /// place. GetSelectedOwners calls this only on a new instance, where filter is still
            /// null.
            /// </summary>
            public void DisplayWithoutOwners()
            {
                this.DisplayAll = false;
                this.DisplayNoOwners = true;
            }

            public void DisplayFromGroup(IEnumerable<OwnershipType> group)
            {
                this.DisplayAll = false;
                this.DisplayNoOwners = false;
                // ToList copies the sequence when the call is made, so later changes to the passed
                // group do not alter the filter. A null group makes ToList throw.
                this.filter = group.ToList();
            }
        }

        // Manager
        private readonly Manager _manager;
        private readonly IStatusDataView view;
        private readonly MainStatusMediator mediator;
        private readonly SelectedTabController tabController;

        // Managers
        private readonly SlidingHandler slider;
        private readonly LeftDGVManager leftManager;
        private readonly RightDGVPipeManager rightPipeManager;
        private readonly RightDGVShaftManager rightShaftManager;
        private readonly DGVColumnCalculator textBoxColumnCalculator;
        // Models
        private FilmNameManager filmManager;
        /// <summary>
        /// Read-only pass-through to the state held by the slider, which owns it.
        /// </summary>
        private FirstPreview.View.StatusDataControl.SliderState currentSliderState { get { return slider.CurrentSliderState; } }

        /// <summary>
        /// Maps each object name in the left grid to the number of rows carrying it. loadData
        /// rebuilds it and the autocomplete TextChanged handler reads it.
        /// </summary>
        private Dictionary<string, int> autocompleteObjectNames = new Dictionary<string, int>();

        // Status
        private bool pauseEvents = false;
        /// <summary>
        /// Builds the grid managers around the view's three grids and subscribes all handlers.
        /// Several lambdas capture locals such as need, rightManagerPopulate and updatingFlag, so
        /// those locals live as long as the subscriptions do.
        /// </summary>
        public StatusDataController(Manager m, SelectedTabController tabController, MainStatusMediator mediator, IStatusDataView view, MainFormStatusText status)
        {
            this._manager = m;
            this.view = view;
            this.mediator = mediator;
            this.tabController = tabController;
            this.textBoxColumnCalculator = new DGVColumnCalculator(view.DGVLeft);
            this.textBoxColumnCalculator = new DGVColumnCalculator(view.DGVRightPipe);
            this.textBoxColumnCalculator = new DGVColumnCalculator(view.DGVRightShaft);
            this.filmManager = new FilmNameManager();

            // The folder label starts from the MediaManager folder, and any open media is closed
            // when the view control is disposed.
            view.FolderPath = MediaManager.Instance.MediaFolder;
            ((Control)view).Disposed += (_, __) => MediaManager.Instance.CloseMedia();

            this.leftManager = new LeftDGVManager(view.DGVLeft, status);
            // The left grid gets film names by id straight from filmManager, which loadData
            // re-initializes for the chosen ZUS.
            leftManager.FilmNameNeeded += (vid) =>
            {
                return filmManager.GetFilmNameById(vid);
            };

            // Shared film-name request for both right grids. It reads the left grid's current
            // selection, so it assumes an object is selected when a right grid asks.
            Func<string> need = () =>
            {
                string rohrName = this.leftManager.SelectedObject.Objektbezeichnung;
                // Shafts have no pipe inspection direction, so the cast yields null and 'O' is
                // passed to GetFilmName; so is a pipe's missing direction.
                string inspDir = (this.leftManager.SelectedObject.OptischeInspektion.Auswahlelement as Rohrleitung)?.Inspektionsrichtung;
                char rohrDir = string.IsNullOrEmpty(inspDir) ? 'O' : inspDir[0];
                string filmName = this.filmManager.GetFilmName(rohrName, rohrDir);
                return filmName;
            };

            this.rightPipeManager = new RightDGVPipeManager(view.DGVRightPipe, status);
            this.rightShaftManager = new RightDGVShaftManager(view.DGVRightShaft, status);
            rightPipeManager.FilmNameNeeded += need;
            rightShaftManager.FilmNameNeeded += need;

            // The slider receives the left grid with its object-name column and column visibility,
            // plus both right grids. loadData and _manager_FileLoaded later tell it to reapply or
            // update its column state.
            this.slider = new SlidingHandler(view.ButtonToggleSlide, view.DGVLeft, leftManager.ObjectNameColumn, leftManager.ColumnVisibility, view.DGVRightPipe, view.DGVRightShaft, true);

            // Hovering a grid gives it focus, and leaving it returns focus to the view itself.
            view.DGVLeft.MouseEnter += (e, __) => FormMain.ControlFocus((Control)e);
            view.DGVLeft.MouseLeave += (e, __) => FormMain.ControlFocus((Control)view);
            view.DGVRightPipe.MouseEnter += (e, __) => FormMain.ControlFocus((Control)e);
            view.DGVRightPipe.MouseLeave += (e, __) => FormMain.ControlFocus((Control)view);
            view.DGVRightShaft.MouseEnter += (e, __) => FormMain.ControlFocus((Control)e);
            view.DGVRightShaft.MouseLeave += (e, __) => FormMain.ControlFocus((Control)view);

            view.ButtonChangeFolderClick += () =>
            {
                // Show chooseFileDialog

                FolderBrowserDialog browser = new FolderBrowserDialog();
                // The dialog opens at the current media folder. Only an OK result updates both the
                // MediaManager folder and the path shown in the view.
                browser.SelectedPath = MediaManager.Instance.MediaFolder;

                bool? selectedChoice = browser.ShowDialog() == System.Windows.Forms.DialogResult.OK;
                if (selectedChoice == true)
                {
                    MediaManager.Instance.MediaFolder = browser.SelectedPath;
                    view.FolderPath = browser.SelectedPath;
                }
            };

            // The left grid reacts to double clicks only, while both right grids react to single
            // and double clicks.
            view.DGVLeft.CellDoubleClick += DGVLeft_CellDoubleClick;
            view.DGVRightPipe.CellDoubleClick += DGVRightPipe_CellDoubleClick;
            view.DGVRightPipe.CellClick += DGVRightPipe_CellClick;
            view.DGVRightShaft.CellDoubleClick += DGVRightShaft_CellDoubleClick;
            view.DGVRightShaft.CellClick += DGVRightShaft_CellClick;

            // Refills the right grids for the current left selection without clearing them first.
            // It runs on repopulate requests from either right manager and after a damage
            // calculation.
            Action rightManagerPopulate = () =>
            {

                if (this.leftManager.SelectedObject != null)
                {
                    // The pipe and shaft checks are separate ifs. The as-cast result is used
                    // without a null check, which relies on IsObjectPipe and IsObjectShaft
                    // agreeing with the element's actual type.
                    if (this.leftManager.SelectedObject.IsObjectPipe())
                    {
                        Rohrleitung rohr1 = this.leftManager.SelectedObject.OptischeInspektion.Auswahlelement as Rohrleitung;
                        this.rightPipeManager.PopulateData(rohr1.RZustands);
                    }

                    if (this.leftManager.SelectedObject.IsObjectShaft())
                    {
                        Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten knoten1 = this.leftManager.SelectedObject.OptischeInspektion.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten;
                        this.rightShaftManager.PopulateData(knoten1.KZustands);
                    }
                }
            };

            // Captured by the selection and TextChanged lambdas. It is true only while the
            // selection handler writes the selected name into the autocomplete box.
            bool updatingFlag = false;
            rightPipeManager.RepopulateDataRequest += rightManagerPopulate;
            rightShaftManager.RepopulateDataRequest += rightManagerPopulate;

            // Both right grids are emptied first, so the grid that does not match the new object's
            // type stays empty, and both stay empty when nothing is selected.
            leftManager.SelectionChanged += () =>
            {
                // Clean right managers
                this.rightPipeManager.PopulateData(null);
                this.rightShaftManager.PopulateData(null);

                // Cleared even when the selection becomes null, so the box never shows a previous
                // object's name.
                view.TextBoxAutocomplete.Text = "";

                if (this.leftManager.SelectedObject != null)
                {
                    if (this.leftManager.SelectedObject.IsObjectPipe())
                    {
                        Rohrleitung rohr1 = this.leftManager.SelectedObject.OptischeInspektion.Auswahlelement as Rohrleitung;
                        this.rightPipeManager.PopulateData(rohr1.RZustands);
                    }

                    if (this.leftManager.SelectedObject.IsObjectShaft())
                    {
                        Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten knoten1 = this.leftManager.SelectedObject.OptischeInspektion.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten;
                        this.rightShaftManager.PopulateData(knoten1.KZustands);
                    }

                    // Raising updatingFlag around the write lets TextChanged show the count
                    // without calling SelectObject again, which would re-enter this selection
                    // handler.
                    updatingFlag = true;
                    view.TextBoxAutocomplete.Text = this.leftManager.SelectedObject.Objektbezeichnung;
                    updatingFlag = false;

                    // A null inspection direction falls back to 'a', and only the direction's
                    // first character reaches GetFilmName.
                    char rohrDir = (this.leftManager.SelectedObject.GetInspektionDirection() ?? "a")[0];
                    string filmName = this.filmManager.GetFilmName(this.leftManager.SelectedObject.Objektbezeichnung, rohrDir);

                    if (string.IsNullOrEmpty(filmName))
                    {
                        // 'Keiner' is shown in the label when no film is found for the object.
                        filmName = "Keiner";
                    }

                    view.LabelFilmName = "Filmname: " + filmName;
                }
            };


            // Looks the typed text up in autocompleteObjectNames. On a hit it shows the row count
            // and, unless the text was set by the selection handler, selects that object in the
            // left grid.
            view.TextBoxAutocomplete.TextChanged += (a, e) =>
            {
                view.LabelCount = "";

                string objName = view.TextBoxAutocomplete.Text;
                string exactMatch = null;

                // Three lookups run in turn: the text as typed, then upper case, then lower case,
                // and a later hit overrides an earlier one. For the text 'ab1' with only 'AB1'
                // stored, the upper-case check finds it.
                if (autocompleteObjectNames.ContainsKey(objName)) exactMatch = objName;

                objName = objName.ToUpper();
                if (autocompleteObjectNames.ContainsKey(objName)) exactMatch = objName;

                objName = objName.ToLower();
                if (autocompleteObjectNames.ContainsKey(objName)) exactMatch = objName;

                if (!string.IsNullOrEmpty(exactMatch))
                {
                    view.LabelCount = " Zählen: " + autocompleteObjectNames[exactMatch];
                    if (!updatingFlag) leftManager.SelectObject(exactMatch);
                }
            };


            // The owner selection is read before UpdateOwnersComboBox because that method rebinds
            // the combo's items, which would lose the current choice.
            Action repopulate = () =>
            {
                if (_manager.IsybauManager.Identifikation != null)
                {
                    var owners = GetSelectedOwners();
                    UpdateOwnersComboBox();

                    string zusName = view.ComboBoxDataSelection.SelectedItem as string;

                    leftManager.PopulateData(_manager.IsybauManager.Identifikation, zusName, owners);
                }
            };

            leftManager.RepopulateDataRequest += repopulate;

            // Data


            view.ComboBoxDataSelection.SelectedIndexChanged += (a, _) => { if (!pauseEvents) loadData(); };

            // The year filter on StatusFilter is updated even while pauseEvents is set, so
            // _manager_FileLoaded setting index 0 resets the filter to all years without a reload.
            // Index 0 is the 'Alle' entry, and any other item is parsed as an int year.
            view.ComboBoxYears.SelectedIndexChanged += (a, _) =>
            {
                if (view.ComboBoxYears.SelectedIndex == 0)
                    StatusFilter.Instance.SetAllYears();
                else
                    StatusFilter.Instance.SetYears(new int[] { int.Parse(view.ComboBoxYears.SelectedItem.ToString()) });

                if (!pauseEvents)
                {

                    loadData();
                }
            };
            // Same scheme for months: index 0 ('Alle') clears the month filter, any other entry
            // filters to that one month.
            view.ComboBoxMonths.SelectedIndexChanged += (a, _) =>
            {
                if (view.ComboBoxMonths.SelectedIndex == 0)
                    StatusFilter.Instance.SetAllMonths();
                else
                    StatusFilter.Instance.SetMonths(new int[] { int.Parse(view.ComboBoxMonths.SelectedItem.ToString()) });

                if (!pauseEvents)
                {

                    loadData();
                }
            };

            // Changing the owner only reloads, and GetSelectedOwners reads the new choice inside
            // loadData.
            view.ComboBoxOwners.SelectedIndexChanged += (a, _) => { if (!pauseEvents) loadData(); };
            // Runs the damage calculation on the objects selected in the left grid, using the ZUS
            // chosen in the data selection combo.
            view.ButtonDamageCalculationClick += () =>
            {
                if (_manager.IsybauManager.Identifikation != null)
                {

                    var selections = leftManager.SelectedObjects;
                    string zusName = view.ComboBoxDataSelection.SelectedItem as string;
                    // Collects every ZUS whose Kennung equals the combo text, and only the first
                    // one is used below.
                    var zus = _manager.IsybauManager.Identifikation.Datenkollektive.Zustandsdatenkollektiv.Select(s => s).Where(q => q.Kennung == zusName).ToArray();

                    // With no match the calculation is not started: the name is logged and shown
                    // to the user in a message box.
                    if (zus == null || zus.Length == 0)
                    {
                        MyTraceSource.Verbose("Selected ZUS name can't be found in ZUS collection. Cancel starting DC");
                        MyTraceSource.Warning("ZUS <" + zusName + "> can't be found!");
                        System.Windows.Forms.MessageBox.Show("Unable to find ZUS <" + zusName + ">");
                        return;
                    }

                    DamageCalculatorFacadeData data = DamageCalculatorManagers.DamageCalculatorDataManager.PrepareData(zus[0], leftManager.SelectedObjects);

                    // PrepareData may return null, in which case no calculation runs, but both
                    // grids are still refreshed below.
                    if (data != null)
                        DamageCalculatorFacade.RunCalculationsModal(_manager.IsybauManager.Identifikation, data);

                    // Refreshing after the modal run makes both grids show the data as it stands
                    // once the calculation dialog has closed.
                    leftManager.RefreshDisplayedData();
                    rightManagerPopulate();
                }
            };
            // The in-progress flag is written to StatusFilter even while paused, and the data is
            // reloaded only when events are active.
            view.InProgressOnly.CheckedChanged += (a, _) =>
            {
                StatusFilter.Instance.ShowInProgressOnly = view.InProgressOnly.Checked;
                if (!pauseEvents) loadData();
            };

            // Each DataFilter change runs _manager_FileLoaded, which rebuilds the combos and
            // reloads the grids.
            Inventory.Filters.DataFilter.Instance.FilterChanged += _manager_FileLoaded;

            // On activation, objects chosen elsewhere are read from the mediator, cleared there so
            // they are applied once, and then selected here by Objektbezeichnung.
            tabController.ActivatedStatus += () =>
            {
                var objects = mediator.SelectedMainObjects;
                mediator.ClearStatus();
                if (objects == null) return;

                leftManager.SelectObjects(objects.Select(x => x.Objektbezeichnung).ToList());
            };

            // Second SelectionChanged handler. Delegates run in subscription order, so the right
            // grids and the textbox are updated before the selection is published to the mediator.
            leftManager.SelectionChanged += () =>
            {
                mediator.SetStatusObjects(leftManager.SelectedObjects);
            };


        }

        /// <summary>
        /// Single current selection of the left grid; may be null when nothing is selected.
        /// </summary>
        public Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen GetSelectedStatus()
        {
            return leftManager.SelectedObject;
        }

        /// <summary>
        /// All objects currently selected in the left grid.
        /// </summary>
        public IEnumerable<Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen> GetSelectedStatuses()
        {
            return leftManager.SelectedObjects;
        }

        /// <summary>
        /// Rebuilds the ZUS, year, month and owner choices from the current Identifikation, then
        /// reloads the grids once.
        /// </summary>
        private void _manager_FileLoaded()
        {
            // pauseEvents suppresses the reloads that clearing and refilling the combos would
            // trigger, so a single loadData runs at the end.
            pauseEvents = true;

            view.ComboBoxDataSelection.Items.Clear();
            view.ComboBoxYears.Items.Clear();
            view.ComboBoxMonths.Items.Clear();

            Identifikation id = _manager.IsybauManager.Identifikation;
            if (id != null && id.Datenkollektive != null && id.Datenkollektive.Zustandsdatenkollektiv != null)
            {
                // ComboBoxDataSelection gets every ZUS Kennung. Its selected index stays -1 until
                // loadData picks the first entry.
                var availableZusNames = view.ComboBoxDataSelection.Items;
                availableZusNames.AddRange(id.Datenkollektive.Zustandsdatenkollektiv.Select(x => x.Kennung).ToArray());

                HashSet<int> availableYears = new HashSet<int>();
                HashSet<int> availableMonth = new HashSet<int>();
                foreach (var zus in id.Datenkollektive.Zustandsdatenkollektiv)
                {
                    foreach (var inspected in zus.InspizierteAbwassertechnischeAnlagens)
                    {
                        // Entries without an inspection, an inspection date text or a type text
                        // add no year or month.
                        if (inspected.OptischeInspektion == null || inspected.OptischeInspektion.InspektionsdatumFormatted == "") continue;
                        if (inspected.AnlagentypFormatted == "") continue;

                        // Only types matching the current main object count: 1 or 2 for PIPE, and
                        // 3 otherwise.
                        if (DataFilter.Instance.CurrentMainObject == MainObjects.PIPE)
                        {
                            if (inspected.Anlagentyp != 1 && inspected.Anlagentyp != 2) continue;
                        }
                        else
                        {
                            if (inspected.Anlagentyp != 3) continue;
                        }

                        // Years and months are gathered independently. Inspections in March of one
                        // year and July of another yield months 7 and 3, each offered with either
                        // year.
                        if (!availableYears.Contains(inspected.OptischeInspektion.Inspektionsdatum.Year)) availableYears.Add(inspected.OptischeInspektion.Inspektionsdatum.Year);
                        if (!availableMonth.Contains(inspected.OptischeInspektion.Inspektionsdatum.Month)) availableMonth.Add(inspected.OptischeInspektion.Inspektionsdatum.Month);
                    }
                }

                // 'Alle' sits at index 0, which the year handler maps to all years, and the years
                // follow newest first. Setting index 0 here updates the filter but loads nothing
                // while paused.
                view.ComboBoxYears.Items.Add("Alle");
                view.ComboBoxYears.Items.AddRange(availableYears.OrderByDescending(t => t).Select(t1 => (object)t1).ToArray());
                view.ComboBoxYears.SelectedIndex = 0;

                view.ComboBoxMonths.Items.Add("Alle");
                view.ComboBoxMonths.Items.AddRange(availableMonth.OrderByDescending(t => t).Select(t1 => (object)t1).ToArray());
                view.ComboBoxMonths.SelectedIndex = 0;
            }

            // The owners combo is rebuilt whether or not an Identifikation exists.
            UpdateOwnersComboBox();

            slider.FilterChanged();
            pauseEvents = false;

            // Events are re-enabled before the final loadData, which pauses them again for its own
            // duration.
            loadData();
        }

        /// <summary>
        /// Rebinds the owners combo to 'all', an optional 'no owners' entry and the owners reported
        /// by leftManager for the current selection.
        /// </summary>
        private void UpdateOwnersComboBox()
        {
            var combo = view.ComboBoxOwners;
            // DataSource is cleared before ValueMember and DisplayMember are set and then rebound.
            // Each KeyValuePair therefore shows its Key and yields its Value as SelectedValue.
            combo.DataSource = null;
            combo.ValueMember = "Value";
            combo.DisplayMember = "Key";

            Dictionary<string, OwnershipType?> ownerDictionary = new Dictionary<string, OwnershipType?>();
            // 'all' and 'no owners' both map to null. GetSelectedOwners tells them apart by index
            // and treats index 0 as all, so 'all' must stay first.
            ownerDictionary.Add("all", null);

            var owners = leftManager.GetOwnersForCurrentSelection();

            // 'no owners' is added at most once, and only when some owner entry has a null value.
            foreach (var owner in owners)
            {
                if (owner.Value == null)
                {
                    ownerDictionary.Add("no owners", null);
                    break;
                }
            }

            foreach (var owner in owners)
            {
                // Named owners follow. A Key that repeats, or one equal to 'all' or 'no owners',
                // makes Add throw ArgumentException.
                if (owner.Value != null) ownerDictionary.Add(owner.Key, owner.Value.Value);
            }

            combo.DataSource = ownerDictionary.ToList();

        }


        /// <summary>
        /// Opens the photo or video behind a clicked station cell of the pipe grid.
        /// </summary>
        private void DGVRightPipe_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on a header row or column carry index -1 and are ignored.
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
                return;

            DataGridViewColumn col = view.DGVRightPipe.Columns[e.ColumnIndex];
            string colName = col.Name;
            DataGridView dgv = (sender as DataGridView);

            // Photo cells hold the file name directly, and the photo opens at position 0.
            if (rightPipeManager.IsFotoColumn(colName))
            {
                string filename = view.DGVRightPipe[e.ColumnIndex, e.RowIndex].Value as string;

                // value: video path, leftpos from rohre
                string additionalInformation = createMediaAdditionalInfo();
                MediaManager.Instance.ShowMedia(filename, MediaDisplayType.FOTO, additionalInformation, 0);
            }
            else if (rightPipeManager.IsVideoColumn(colName))
            {
                // Wir berechnen die filme immer auf basis der RohrNamen und InspDir und verlassen uns nicht auf die filmnamen in der schäden file
                string rohrName = this.leftManager.GetSelectedObjectName();
                // The film name is derived from the object name and the first character of its
                // inspection direction, not taken from the damage data. A null or empty direction
                // is passed as 'O', as the film request in need does.
                string rohrDir = this.leftManager.SelectedObject.GetInspektionDirection();

                // getfilmname(rohrname, inspdir)
                string filename = this.filmManager.GetFilmName(rohrName, string.IsNullOrEmpty(rohrDir) ? 'O' : rohrDir[0]);


                // The video cell's text is the start position: empty text becomes 0, and
                // non-integer text makes int.Parse throw FormatException.
                string leftPosOrMetersString = view.DGVRightPipe[e.ColumnIndex, e.RowIndex].Value as string;
                if (string.IsNullOrEmpty(leftPosOrMetersString)) leftPosOrMetersString = "0";

                // No video is shown when no film name is found for the object and direction.
                if (!string.IsNullOrEmpty(filename))
                {
                    int leftposOrMeters = int.Parse(leftPosOrMetersString);

                    // value: video path, leftpos from rohre
                    string additionalInformation = createMediaAdditionalInfo();
                    MediaManager.Instance.ShowMedia(filename, MediaDisplayType.VIDEO, additionalInformation, leftposOrMeters);
                }
            }
        }

        /// <summary>
        /// Shaft stations open photos only; a click on any other column does nothing.
        /// </summary>
        private void DGVRightShaft_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
                return;

            DataGridViewColumn col = view.DGVRightShaft.Columns[e.ColumnIndex];
            string colName = col.Name;
            DataGridView dgv = (sender as DataGridView);

            if (rightShaftManager.IsFotoColumn(colName))
            {
                string filename = view.DGVRightShaft[e.ColumnIndex, e.RowIndex].Value as string;

                // value: video path, leftpos from rohre
                string additionalInformation = createMediaAdditionalInfo();
                MediaManager.Instance.ShowMedia(filename, MediaDisplayType.FOTO, additionalInformation, 0);
            }
        }

        /// <summary>
        /// Only the video column reacts. The film name comes from the object name and its
        /// inspection direction, and playback starts at position 0.
        /// </summary>
        private void DGVLeft_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
                return;

            DataGridViewColumn col = view.DGVLeft.Columns[e.ColumnIndex];
            string colName = col.Name;

            if (leftManager.IsVideoColumn(colName))
            {
                // Wir berechnen die filme immer auf basis der RohrNamen und InspDir und verlassen uns nicht auf die filmnamen in der schäden file
                string rohrName = this.leftManager.GetSelectedObjectName();
                string rohrDir = this.leftManager.SelectedObject.GetInspektionDirection();

                // getfilmname(rohrname, inspdir)
                string filename = this.filmManager.GetFilmName(rohrName, string.IsNullOrEmpty(rohrDir) ? 'O' : rohrDir[0]);


                string leftPosString2 = view.DGVLeft[e.ColumnIndex, e.RowIndex].Value as string;
                if (string.IsNullOrEmpty(leftPosString2)) leftPosString2 = "0";


                if (!string.IsNullOrEmpty(filename))
                {
                    int leftpos = int.Parse("0");

                    // value: video path, leftpos from rohre
                    string additionalInformation = createMediaAdditionalInfo();
                    MediaManager.Instance.ShowMedia(filename, MediaDisplayType.VIDEO, additionalInformation, leftpos);
                }
            }
        }

        /// <summary>
        /// Same handling as DGVRightPipe_CellClick, bound to double clicks.
        /// </summary>
        private void DGVRightPipe_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
                return;

            DataGridViewColumn col = view.DGVRightPipe.Columns[e.ColumnIndex];
            string colName = col.Name;

            if (rightPipeManager.IsFotoColumn(colName))
            {
                string filename = view.DGVRightPipe[e.ColumnIndex, e.RowIndex].Value as string;

                // value: video path, leftpos from rohre
                string additionalInformation = createMediaAdditionalInfo();
                MediaManager.Instance.ShowMedia(filename, MediaDisplayType.FOTO, additionalInformation, 0);
            }
            else if (rightPipeManager.IsVideoColumn(colName))
            {
                // Wir berechnen die filme immer auf basis der RohrNamen und InspDir und verlassen uns nicht auf die filmnamen in der schäden file
                string rohrName = this.leftManager.GetSelectedObjectName();
                string rohrDir = this.leftManager.SelectedObject.GetInspektionDirection();

                // getfilmname(rohrname, inspdir)
                string filename = this.filmManager.GetFilmName(rohrName, string.IsNullOrEmpty(rohrDir) ? 'O' : rohrDir[0]);


                string leftPosOrMetersString = view.DGVRightPipe[e.ColumnIndex, e.RowIndex].Value as string;
                if (string.IsNullOrEmpty(leftPosOrMetersString)) leftPosOrMetersString = "0";

                if (!string.IsNullOrEmpty(filename))
                {
                    int leftposOrMeters = int.Parse(leftPosOrMetersString);

                    // value: video path, leftpos from rohre
                    string additionalInformation = createMediaAdditionalInfo();
                    MediaManager.Instance.ShowMedia(filename, MediaDisplayType.VIDEO, additionalInformation, leftposOrMeters);

                }
            }
        }

        /// <summary>
        /// Same handling as DGVRightShaft_CellClick, bound to double clicks.
        /// </summary>
        private void DGVRightShaft_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
                return;

            DataGridViewColumn col = view.DGVRightShaft.Columns[e.ColumnIndex];
            string colName = col.Name;

            if (rightShaftManager.IsFotoColumn(colName))
            {
                string filename = view.DGVRightShaft[e.ColumnIndex, e.RowIndex].Value as string;

                // value: video path, leftpos from rohre
                string additionalInformation = createMediaAdditionalInfo();
                MediaManager.Instance.ShowMedia(filename, MediaDisplayType.FOTO, additionalInformation, 0);
            }

        }

        /// <summary>
        /// Builds the media caption from the selected object name and the pipe grid's selected
        /// station distance and code. Each value is right-aligned and then padded on the right:
        /// 'R1' becomes 8 spaces, 'R1' and 10 more spaces, 20 characters in all. Longer values are
        /// not cut.
        /// </summary>
        private string createMediaAdditionalInfo()
        {
            string rohrName = this.leftManager.GetSelectedObjectName();

            string distance = rightPipeManager.GetSelectedStationDistance();
            string kode = rightPipeManager.GetSelectedStationKode();

            string additionalInformation = "Name: " + rohrName.PadLeft(10).PadRight(20) +
                " | Station distance: " + distance.PadLeft(8).PadRight(12) +
                " | Kode: " + kode.PadLeft(5).PadRight(7);
            return additionalInformation;
        }

        #region IStatusData

        /// <summary>
        /// Public no-op; loading runs through _manager_FileLoaded and loadData instead.
        /// </summary>
        [Obsolete("Parameter is not used anymore!")]
        public void LoadData(Identifikation id)
        {

        }

        /// <summary>
        /// No selection (-1) or index 0 ('all') gives ShowAll. A later entry with a null value is
        /// 'no owners', and any other entry filters to that one OwnershipType.
        /// </summary>
        private OwnerSelection GetSelectedOwners()
        {
            OwnerSelection selection = new OwnerSelection();

            if (view.ComboBoxOwners.SelectedIndex > 0)
            {
                if (view.ComboBoxOwners.SelectedValue == null)
                {
                    selection.DisplayWithoutOwners();
                }
                else
                {
                    selection.DisplayFromGroup(new OwnershipType[] { ((OwnershipType?)view.ComboBoxOwners.SelectedValue).Value });
                }

            }
            else
            {
                selection.ShowAll();
            }

            return selection;
        }


        /// <summary>
        /// Rebuilds the left grid for the chosen ZUS and owner filter, then refreshes the film
        /// lookup and autocomplete data and restores the previous selection.
        /// </summary>
        private void loadData()
        {
            pauseEvents = true;

            // Picks the first ZUS when none is selected. The SelectedIndexChanged this raises
            // finds pauseEvents set and does not start a second load.
            if (view.ComboBoxDataSelection.SelectedIndex == -1)
            {
                if (view.ComboBoxDataSelection.Items.Count > 0)
                    view.ComboBoxDataSelection.SelectedIndex = 0;
            }

            // The selected object's name is saved before the rows are cleared, so the object can
            // be re-selected after the rebuild.
            string selectedStationName = null;
            if (leftManager.SelectedObject != null) selectedStationName = leftManager.SelectedObject.Objektbezeichnung;


            string zusName = view.ComboBoxDataSelection.SelectedItem as string;

            // filmManager is re-initialized for the chosen ZUS even when Identifikation is null.
            filmManager.Initialize(_manager.IsybauManager.Identifikation, zusName);
            view.DGVLeft.Rows.Clear();

            OwnerSelection owners;

            if (this._manager.IsybauManager.Identifikation != null)
            {
                owners = GetSelectedOwners();
                this.leftManager.PopulateData(this._manager.IsybauManager.Identifikation, zusName, owners);
                slider.ApplyCurrentColumnState();
            }

            view.TextBoxAutocomplete.AutoCompleteCustomSource.Clear();
            autocompleteObjectNames.Clear();
            // Counts rows per object name and skips null cells. Two rows named 'S1' give S1 → 2,
            // which TextChanged later shows as ' Zählen: 2'.
            for (int i = 0; i < view.DGVLeft.RowCount; i++)
            {
                string autoSource = view.DGVLeft[this.leftManager.ObjectNameColumn, i].Value as string;
                if (autoSource == null) continue;
                if (!autocompleteObjectNames.ContainsKey(autoSource)) autocompleteObjectNames.Add(autoSource, 0);
                autocompleteObjectNames[autoSource]++;
            }

            view.TextBoxAutocomplete.AutoCompleteCustomSource.AddRange(autocompleteObjectNames.Keys.ToArray());
            // Events are re-enabled before the object is re-selected, and the re-selection goes by
            // name.
            pauseEvents = false;
            if (!string.IsNullOrEmpty(selectedStationName)) leftManager.SelectObject(selectedStationName);

        }

        #endregion IStatusData

        #region IStatusData

        /// <summary>
        /// Opens the column reordering form of the left grid. The next two methods do the same for
        /// the pipe and shaft grids.
        /// </summary>
        public void StartColumnSelectionObjects()
        {
            leftManager.StartColumnReorderingForm();
        }

        public void StartColumnSelectionStationsPipes()
        {
            rightPipeManager.StartColumnReorderingForm();
        }

        public void StartColumnSelectionStationsShafts()
        {
            rightShaftManager.StartColumnReorderingForm();
        }



        #endregion IStatusData
    }
}
