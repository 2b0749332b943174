/*
 * Applies one terrain line or area operation to many cross sections of the current axis. One of
 * the four Initialize methods must run before the dialog is shown. Each one stores the shared
 * options object, sets the isArea/isAdd flags and fills the list with the axis-filtered sections,
 * all preselected. ButtonOk_Click reads the flags to pick one of four Process methods, and each
 * hands a per-section step to ProcessSelected. Cancel sets a flag that is checked between sections
 * and also asks the application to break its command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace C123GUI
{
    public partial class dlgMultiAdd
    {
        /// <summary>
        /// Backing delegate for AreaCreated, invoked by ProcessAreas once for each section where an
        /// area was actually created.
        /// </summary>
        private Action AreaCreatedEvent;

        public event Action AreaCreated
        {
            add
            {
                Action EventDelegate = AreaCreatedEvent;
                Action CompareEventDelegate;
                do
                {
                    CompareEventDelegate = EventDelegate;
                    Action NewEventDelegate = (Action)Delegate.Combine(CompareEventDelegate, value);
                    // The compare-exchange loop retries when another thread replaced the delegate
                    // between the read and the swap, so no subscription is lost.
                    EventDelegate = System.Threading.Interlocked.CompareExchange(ref AreaCreatedEvent, NewEventDelegate, CompareEventDelegate);
                }
                while (!ReferenceEquals(EventDelegate, CompareEventDelegate));
            }

            remove
            {
                Action EventDelegate = AreaCreatedEvent;
                Action CompareEventDelegate;
                do
                {
                    CompareEventDelegate = EventDelegate;
                    Action NewEventDelegate = (Action)Delegate.Remove(CompareEventDelegate, value);
                    // Same retry loop as in add, so a concurrent add or remove is not overwritten.
                    EventDelegate = System.Threading.Interlocked.CompareExchange(ref AreaCreatedEvent, NewEventDelegate, CompareEventDelegate);
                }
                while (!ReferenceEquals(EventDelegate, CompareEventDelegate));
            }
        }


        /// <summary>
        /// Set by whichever Initialize method ran; every other method dereferences it, so it must
        /// be set before the list is filled or Ok is pressed.
        /// </summary>
        private C123SECTOPT _Opt;
        /// <summary>
        /// Set only by Cancel while processing; ProcessSelected checks it before each section and
        /// ButtonOk_Click turns it into DialogResult.Cancel.
        /// </summary>
        private bool cancelRequested;
        /// <summary>
        /// True while ProcessSelected runs; it decides whether Cancel only closes the dialog or
        /// also stops the running work.
        /// </summary>
        private bool processing = false;
        /// <summary>
        /// isArea and isAdd together choose the Process method. The defaults (false, true) mean
        /// terrain add, which is why InitializeTerrainAdd sets neither.
        /// </summary>
        private bool isArea = false;
        private bool isAdd = true;

        // Creates Areas or Terrains.
        public dlgMultiAdd() : base()
        {
            // This call is required by the designer.
            InitializeComponent();
            LabelCurrentQS.Text = "";
            LabelCurrentQS.Select();
        }

        // Gets all QSects that have the same axis name as the current axis.
        private IEnumerable<dlgSectOpt.ListBoxSectItem> FilterCurrentAxisProfiles(IEnumerable<dlgSectOpt.ListBoxSectItem> sects)
        {
            // Read before the loop, because the loop changes the active section and with it the
            // axis description.
            string currentAxisName = _Opt.ISect.AssociatedAxisDescription;
            var sectsFiltered = new List<dlgSectOpt.ListBoxSectItem>();
            foreach (var sect in sects)
            {
                // A section's axis can only be read by making it active, so after the loop the
                // last listed section stays active. The checked cast throws OverflowException for
                // an index outside the short range.
                _Opt.ISect.SetActiveQSect(checked((short)sect._iIndex));
                // Binary, case-sensitive comparison of the axis names.
                if (Operators.CompareString(currentAxisName, _Opt.ISect.AssociatedAxisDescription, false) == 0)
                    sectsFiltered.Add(sect);
            }
            TextBoxAxis.Text = currentAxisName;
            return sectsFiltered;
        }

        /// <summary>
        /// add terrain to selected qsects
        /// </summary>
        public void InitializeTerrainAdd(ref C123SECTOPT opt, IEnumerable<dlgSectOpt.ListBoxSectItem> sects)
        {
            _Opt = opt;
            this.Text = "Geländelinien";
            string levelline = "10";
            TextBoxName.Text = "NEUGELÄNDE";
            TextBoxName.SelectedText = "";
            string[] knownTerrains = (string[])_Opt.ISect.GetTerrains();
            bool terrainWithNameFound;
            // Each pass checks every known terrain. Any match raises the number by 10 and forces
            // another pass, since the new value may match a terrain already passed. Example: with
            // terrains numbered 20 then 10, pass one gives 20, pass two gives 30, and pass three
            // finds no match, so the result is 30.
            do
            {
                terrainWithNameFound = true;
                foreach (string terrainName in knownTerrains)
                {
                    // Making each terrain active is how its BorderlineNumber is read.
                    _Opt.ITerr.SetTerrain(terrainName);
                    if (Operators.CompareString(opt.ITerr.BorderlineNumber, levelline, false) == 0)
                    {
                        terrainWithNameFound = false;
                        levelline = checked((int.Parse(levelline) + 10).ToString());
                    }
                }
            }
            while (!terrainWithNameFound);
            TextBoxLevelline.Text = levelline;
            // Materialized once so the same filtered sections fill the list and are then all
            // preselected.
            var sectsList = FilterCurrentAxisProfiles(sects).ToList();
            ListBoxProfiles.Items.AddRange(sectsList.ToArray());
            foreach (dlgSectOpt.ListBoxSectItem qs in sectsList)
                ListBoxProfiles.SelectedItems.Add(qs);
            LabelCurrentQS.Select();
        }

        /// <summary>
        /// Remove terrain from selected qsects.
        /// </summary>
        public void InitializeTerrainRemove(ref C123SECTOPT opt, IEnumerable<dlgSectOpt.ListBoxSectItem> sects, string terrainName)
        {
            _Opt = opt;
            isAdd = false;
            this.Text = "Geländelinien";
            LabelCurrentQS.Text = "";
            TextBoxLevelline.Visible = false;
            LabelLevelline.Visible = false;
            TextBoxName.ReadOnly = true;
            // Shows the active terrain's description, while the Tag keeps the internal name that
            // ProcessTerrainsRemove uses.
            TextBoxName.Text = _Opt.ITerr.Description;
            TextBoxName.Tag = terrainName;
            TextBoxName.SelectedText = "";
            var sectsList = FilterCurrentAxisProfiles(sects).ToList();
            ListBoxProfiles.Items.AddRange(sectsList.ToArray());
            foreach (dlgSectOpt.ListBoxSectItem qs in sectsList)
                ListBoxProfiles.SelectedItems.Add(qs);
            LabelCurrentQS.Select();
        }

        public void InitializeArea(string areaName, ref C123SECTOPT opt, IEnumerable<dlgSectOpt.ListBoxSectItem> sects)
        {
            _Opt = opt;
            isArea = true;
            this.Text = "Flächen";
            LabelCurrentQS.Text = "";
            TextBoxLevelline.Visible = false;
            LabelLevelline.Visible = false;
            LabelName.Text = "Name";
            TextBoxName.Text = areaName;
            TextBoxName.ReadOnly = true;
            TextBoxName.SelectedText = "";
            var sectsList = FilterCurrentAxisProfiles(sects).ToList();
            ListBoxProfiles.Items.AddRange(sectsList.ToArray());
            foreach (dlgSectOpt.ListBoxSectItem qs in sectsList)
                ListBoxProfiles.SelectedItems.Add(qs);
            LabelCurrentQS.Select();
        }

        public void InitializeAreaRemove(ref C123SECTOPT opt, IEnumerable<dlgSectOpt.ListBoxSectItem> sects, string areaName)
        {
            _Opt = opt;
            isArea = true;
            isAdd = false;
            this.Text = "Flächen";
            LabelCurrentQS.Text = "";
            TextBoxLevelline.Visible = false;
            LabelLevelline.Visible = false;
            TextBoxName.ReadOnly = true;
            // ProcessAreasRemove matches areas by this shown type text, not by the name kept in
            // Tag.
            TextBoxName.Text = _Opt.IArea.AreaType;
            TextBoxName.Tag = areaName;
            TextBoxName.SelectedText = "";
            var sectsList = FilterCurrentAxisProfiles(sects).ToList();
            ListBoxProfiles.Items.AddRange(sectsList.ToArray());
            foreach (dlgSectOpt.ListBoxSectItem qs in sectsList)
                ListBoxProfiles.SelectedItems.Add(qs);
            LabelCurrentQS.Select();
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            // Processing runs inside this click handler. The DoEvents call in ProcessSelected is
            // what lets Cancel clicks get through meanwhile.
            if (isArea)
            { if (isAdd)ProcessAreas(); else ProcessAreasRemove(); }
            else
            {
                if (isAdd)ProcessTerrainsAdd(); else ProcessTerrainsRemove();
            }
            Information.Err().Clear();
            // A cancelled run still returns Cancel, even though the sections handled before the
            // stop were already changed.
            if (cancelRequested)
                DialogResult = DialogResult.Cancel;
            else
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            if (processing)
            {
                cancelRequested = true;
                // Disabling the button stops a second click from sending another break request.
                ButtonCancel.Enabled = false;
                // The flag is only seen between sections, so the application is also asked to
                // break the command under way for the current section.
                _Opt.IApp.BreakCommand();
            }
            DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Runs the step for each selected cross section in turn (made active, zoomed when automatic
        /// zoom is on), showing which one is worked on; Cancel stops after the current one.
        /// </summary>
        private void ProcessSelected(Action step)
        {
            processing = true;
            ButtonOk.Enabled = false;
            // The selection is copied to a list first, so the loop iterates a fixed snapshot
            // rather than the live SelectedItems collection.
            foreach (dlgSectOpt.ListBoxSectItem qs in ListBoxProfiles.SelectedItems.Cast<dlgSectOpt.ListBoxSectItem>().ToList())
            {
                if (cancelRequested)
                    break;
                LabelCurrentQS.Text = qs._strDescr;
                // Repaints the label and processes pending input such as a Cancel click before the
                // next section starts.
                Application.DoEvents();
                _Opt.ISect.SetActiveQSect(checked((short)qs._iIndex));
                if (dlgSectOpt.AutoZoom)
                    _Opt.ISect.ZoomExtents();
                step();
            }
            // Reset after the loop, including when it ended early because of a cancel.
            processing = false;
            ButtonOk.Enabled = true;
        }

        /// <summary>In each cross section a line picked in the drawing becomes the new terrain, with the name and level-line number given.</summary>
        private void ProcessTerrainsAdd()
        {
            ProcessSelected(() =>
            {
                // The window handle is passed to the pick. A null name leaves this section
                // unchanged and moves on to the next.
                string sName = _Opt.ISect.AddTerrain(Handle);
                if (sName == null)
                    return;
                _Opt.ISect.SetTerrainDescription(sName, TextBoxName.Text);
                // The new terrain is made active so its level-line number can be set from the text
                // box as typed.
                _Opt.ITerr.SetTerrain(sName);
                _Opt.ITerr.BorderlineNumber = TextBoxLevelline.Text;
                _Opt.ISect.Update();
            });
        }

        /// <summary>Removes the terrain of that name (Tag) from each cross section that has it; TERR_0 stays.</summary>
        private void ProcessTerrainsRemove()
        {
            // The terrain name is read once from Tag, before any section is touched.
            string sName = Conversions.ToString(TextBoxName.Tag);
            ProcessSelected(() =>
            {
                // TERR_0 is never removed, and sections that lack the terrain are skipped, so
                // RemoveTerrain is only called for names that exist.
                if (sName == "TERR_0" || !((string[])_Opt.ISect.GetTerrains()).Contains(sName))
                    return;
                _Opt.ISect.RemoveTerrain(sName);
                _Opt.ISect.Update();
            });
        }

        /// <summary>In each cross section a polyline picked in the drawing becomes an area of the chosen area's type.</summary>
        private void ProcessAreas()
        {
            // Read once before the loop, because SetActiveArea inside the step changes the active
            // area whose type would otherwise be read.
            string sType = _Opt.IArea.AreaType;
            ProcessSelected(() =>
            {
                string sName = _Opt.ISect.AddAreaFromDwg(Handle);
                if (sName == null)
                    return;
                _Opt.IArea.SetActiveArea(sName);
                _Opt.IArea.AreaType = sType;
                _Opt.ISect.Update();
                // Raised once per created area, after the section has been updated.
                AreaCreatedEvent?.Invoke();
            });
        }

        /// <summary>Removes the areas of the shown type from each cross section.</summary>
        private void ProcessAreasRemove()
        {
            string sType = TextBoxName.Text;
            ProcessSelected(() =>
            {
                // The name array is taken before any removal starts. Every area of the matching
                // type is removed, not only the first one.
                foreach (string sName in (string[])_Opt.ISect.GetAreas())
                {
                    _Opt.IArea.SetActiveArea(sName);
                    if (_Opt.IArea.AreaType == sType)
                        _Opt.ISect.RemoveArea(sName);
                }
                // Update runs for every section, even when nothing was removed.
                _Opt.ISect.Update();
            });
        }
    }
}
