/*
 * Collects the blocks used to build a sewer shaft, in one of two modes chosen by the tab page: the
 * first tab pairs a cover with inlet, outlet and building blocks, the second pairs a cover with an
 * SMP block and a diameter from a list. Every combo box keeps a CombobBoxAttributeManager in its
 * Tag, and choosing an item builds fresh ShaftBlockSettings from that box's attribute cache loaded
 * through DataStore. The constructor wires the boxes first, then initialize binds the lists and
 * restores earlier choices from the passed shaft or the registry. OK validates the active mode's
 * boxes; closing with OK reads ShaftBlocks and saves each chosen block's attributes and name, plus
 * tab, size and building checkbox state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SewageCommands.CreateShaftBlock
{
    public partial class ShaftForm : Form
    {
        /// <summary>
        /// Registry value names under which SaveBlockData stores the last chosen block name per
        /// role and initialize reads it back; both cover boxes share pipeCoverText.
        /// </summary>
        String pipeInText = "SelectedPipeInBlock";
        String pipeOutext = "SelectedPipeOutBlock";
        String shaftText = "SelectedShaftBlock";
        String pipeCoverText = "SelectedCoverBlock";
        String bauwerkText = "BauwerkBlock";
        /// <summary>
        /// formSize holds the form size as "width,height"; checkBauwerk holds the building checkbox
        /// state as bool text.
        /// </summary>
        String formSize = "FormSize";
        String checkBauwerk = "BauwerkChecked";
        String smpText = "SelectedSMPBlock";

        /// <summary>
        /// Cached blocks names and attributes for each combobox
        /// </summary>
        String ShaftCoverCache = "ShaftCover_cache";
        String SMPShaftCache = "SMPShaft_cache";
        String ShaftCache = "Shaft_cache";
        String PipeInCache = "PipeIn_cache";
        String PipeOutCache = "PipeOut_cache";
        String BauwerkCache = "Bauwerk_cache";

        /// <summary>
        /// Runs once before the first form is built; Upgrade pulls values from a previous
        /// application version's settings, if any, before SelectedTab is read.
        /// </summary>
        static ShaftForm()
        {
            Properties.CreateShaftSettings.Default.Upgrade();
        }

        /// <summary>
        /// The DMP alignment button asks this drawer to select an alignment polyline; callers read
        /// it after the dialog closes.
        /// </summary>
        public ShaftCoverDrawer CoverDrawer { get; } = new ShaftCoverDrawer();

        /// <summary>
        /// Starts as Triangulation and is resynced with the restored tab at the end of initialize.
        /// </summary>
        public DiameterSource DiameterCalculation { get; private set; } = DiameterSource.Triangulation;

        private void OnButtonOkClick()
        {
        }

        public ShaftForm(ShaftBlocksNames shaft, ExistingBlocks blocks)
        {
            // All controls are null until InitializeComponent runs, so it must come first.
            InitializeComponent();

            this.shaft = shaft;
            this.blocks = blocks;

            // Each box gets its display/value members and a manager in Tag before initialize sets
            // DataSource, so SelectedValueChanged fired during binding already finds a manager.
            // Both cover boxes load the same cache name but get separate managers.
            InitializeCBox(comboBoxCoverT, this.ShaftCoverCache);
            InitializeCBox(comboBoxPipeIn, this.PipeInCache);
            InitializeCBox(comboBoxPipeOut, this.PipeOutCache);
            InitializeCBox(comboBoxShaftT, this.ShaftCache);
            InitializeCBox(comboBoxBauwerk, this.BauwerkCache);
            InitializeCBox(comboBoxCoverS, this.ShaftCoverCache);
            InitializeCBox(comboBoxSmp, this.SMPShaftCache);


            String tip = "Wählen Sie RAP-E/RAP-A Blöcke für Schacht-Block, oder Bauwerks-Block";
            var tt = new ToolTip();
            tt.SetToolTip(checkBoxPipeIn, tip);
            tt.SetToolTip(checkBoxPipeOut, tip);
            tt.SetToolTip(checkBoxBauwerk, tip);

            // Building and pipe checkboxes stay opposite: checking the building box unchecks both
            // pipe boxes. The pipe boxes are disabled in the designer, so only this handler
            // changes them.
            checkBoxBauwerk.CheckedChanged += (_, __) =>
            {
                var chk = checkBoxBauwerk.Checked;
                checkBoxPipeIn.Checked = !chk;
                checkBoxPipeOut.Checked = !chk;
            };

            try
            {
                // The index is saved on close; the range check ignores a value that no longer fits
                // the tab count.
                var id = Properties.CreateShaftSettings.Default.SelectedTab;
                if (id >= 0 && id < tabControl1.TabCount)
                    tabControl1.SelectTab(id);
            }
            finally { }

            // Must follow InitializeCBox, since it binds the lists the managers react to.
            initialize();

            // Failing validation leaves the form open with error icons; DialogResult is set to OK
            // before Close so the FormClosing handler saves.
            buttonOk.Click += (_, __) =>
            {
                Debug.WriteLine("checking");
                if (!areFieldsValid())
                    return;
                Debug.WriteLine("passed");

                OnButtonOkClick();
                DialogResult = DialogResult.OK;
                Close();
            };

            // Saves only when closed through OK; Escape or the window's close button skip it.
            // SaveBlockData skips any role whose settings are null, such as a box left at None, so
            // its earlier stored data stays.
            this.FormClosing += (_, __) =>
            {
                if (DialogResult == DialogResult.OK)
                {
                    var selectedBlocks = ShaftBlocks;
                    SaveBlockData(this.PipeInCache, this.pipeInText, selectedBlocks.PipeIn);
                    SaveBlockData(this.PipeOutCache, this.pipeOutext, selectedBlocks.PipeOut);
                    SaveBlockData(this.ShaftCache, this.shaftText, selectedBlocks.ShaftBlock);
                    SaveBlockData(this.ShaftCoverCache, this.pipeCoverText, selectedBlocks.Cover);
                    SaveBlockData(this.BauwerkCache, this.bauwerkText, selectedBlocks.Bauwerk);
                    SaveBlockData(this.SMPShaftCache, this.smpText, selectedBlocks.SMP);

                    Properties.CreateShaftSettings.Default.SelectedTab = tabControl1.SelectedIndex;
                    Properties.CreateShaftSettings.Default.Save();
                    // Written as "width,height" so initialize can split it on the comma.
                    RegistryManager.SetValue(formSize, this.Size.Width.ToString() + "," + this.Size.Height.ToString());
                    RegistryManager.SetValue(checkBauwerk, selectedBlocks.UseBauwerk.ToString());
                }
            };

            // Runs last so the German captions replace the designer texts.
            setLanguage();
        }

        private void setLanguage()
        {
            Text = "Schachtblock erstellen";
            this.tabPage1.Text = "mit RAP";
            this.tabPage2.Text = "nur SMP";
            this.labelCover.Text = "Deckel (DMP)";
            this.labelPipeIn.Text = "Einlauf";
            this.labelPipeOut.Text = "Auslauf";
            this.labelShaftCover.Text = "Deckel";
            var pAtt = "Attribute";
            this.buttonPAttributesCover.Text = pAtt;
            this.buttonPAttributesShaft.Text = pAtt;
            this.buttonPAttributesSMP.Text = pAtt;
            this.labelDiameter.Text = "Durchmesser (mm)";
            this.labelSMP.Text = "Sohle (SMP)";
            this.labelSchacht.Text = "Schacht-Block";
            this.buttonDmpAlignment.Text = "Achse";
        }

        private void ComboBoxBlockRelated_SelectedValueChanged(object sender, EventArgs e)
        {
            // A null key or index 0 (the "None" entry) clears the manager. Otherwise the key is
            // looked up in AllBlocks for its attribute names, so names offered from
            // SelectedBlockNames must also be keys there.
            var cBox = (ComboBox)sender;
            var manager = (CombobBoxAttributeManager)cBox.Tag;
            string key = cBox.SelectedValue as string;
            bool isValid = !string.IsNullOrEmpty(key) && cBox.SelectedIndex != 0;

            if (!isValid)
                manager.ClearBlock();
            else
                manager.SetNewBlock(key, this.blocks.AllBlocks[key]);
        }

        /// <summary>
        /// Escape closes with Cancel, so FormClosing saves nothing; the key is still passed on to
        /// the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void ComboBox_SelectedValueChanged(object sender, EventArgs e)
        {

        }

        void initialize()
        {
            // The shaft box lists every block, the other boxes only SelectedBlockNames. Each list
            // starts with "None" mapped to null, so index 0 means no block; display and value are
            // both the block name.
            var blockList = new List<KeyValuePair<string, string>>();
            blockList.Add(new KeyValuePair<string, string>("None", null));
            blockList.AddRange(blocks.AllBlocks.Select(x => new KeyValuePair<string, string>(x.Key, x.Key)).ToArray());

            var coverList = new List<KeyValuePair<string, string>>();
            coverList.Add(new KeyValuePair<string, string>("None", null));
            coverList.AddRange(blocks.SelectedBlockNames.Select(x => new KeyValuePair<string, string>(x, x)).ToArray());

            comboBoxCoverT.DataSource = coverList;
            // Each box gets its own list copy; boxes bound to one list object would share a
            // position and move together.
            comboBoxPipeIn.DataSource = coverList.ToList();
            comboBoxPipeOut.DataSource = coverList.ToList();
            comboBoxBauwerk.DataSource = coverList.ToList();

            comboBoxCoverS.DataSource = coverList.ToList();
            comboBoxSmp.DataSource = coverList.ToList();

            comboBoxShaftT.DataSource = blockList;

            // Diameters are scaled by 1000 to the whole millimetres shown, e.g. 1.5 becomes 1500;
            // a selected diameter not in the list falls back to the first entry.
            var diameters = shaft.Diameters.Select(x => (int)(x * 1000)).ToList();
            var selectedDiameter = (int)(shaft.SelectedDiameter * 1000);

            listBoxDiameters.DataSource = diameters;
            int id = diameters.IndexOf(selectedDiameter);
            if (id == -1)
                id = 0;
            listBoxDiameters.SelectedIndex = id;

            // A block given in the passed shaft wins; otherwise the last saved name is written to
            // Text, which on a drop-down list selects the entry with that text if one exists.
            if (shaft.Cover == null)
                comboBoxCoverT.Text = RegistryManager.GetValue(this.pipeCoverText);
            else
                comboBoxCoverT.SelectedValue = shaft.Cover;

            if (shaft.PipeIn == null)
                comboBoxPipeIn.Text = RegistryManager.GetValue(this.pipeInText);
            else
                comboBoxPipeIn.SelectedValue = shaft.PipeIn;

            if (shaft.PipeOut == null)
                comboBoxPipeOut.Text = RegistryManager.GetValue(this.pipeOutext);
            else
                comboBoxPipeOut.SelectedValue = shaft.PipeOut;

            if (shaft.ShaftBlock == null)
                comboBoxShaftT.Text = RegistryManager.GetValue(this.shaftText);
            else
                comboBoxShaftT.SelectedValue = shaft.ShaftBlock;

            if (shaft.Bauwerk == null)
                comboBoxBauwerk.Text = RegistryManager.GetValue(this.bauwerkText);
            else
                comboBoxBauwerk.SelectedValue = shaft.Bauwerk;

            // The same cover from the shaft or registry also seeds the second tab's cover box.
            if (shaft.Cover == null)
                comboBoxCoverS.Text = RegistryManager.GetValue(this.pipeCoverText);
            else
                comboBoxCoverS.SelectedValue = shaft.Cover;

            if (shaft.SMP == null)
                comboBoxSmp.Text = RegistryManager.GetValue(this.smpText);
            else
                comboBoxSmp.SelectedValue = shaft.SMP;

            // A value without a comma or with bad numbers throws and is ignored, leaving the
            // designer size.
            var registryInfo = RegistryManager.GetValue(this.formSize);
            if (!string.IsNullOrEmpty(registryInfo ))
            {
                try
                {
                    var strWidth = registryInfo.Substring(0, registryInfo.IndexOf(","));
                    var strHeight = registryInfo.Substring(registryInfo.IndexOf(",") + 1);

                    var width = int.Parse(strWidth);
                    var height = int.Parse(strHeight);
                    Size = new Size(width, height);
                }
                catch { }
            }

            // No stored value means checked; setting Checked runs the handler, which unchecks both
            // pipe boxes.
            var bauWerkCheck = RegistryManager.GetValue(this.checkBauwerk) ?? "true";
            try
            {
                var status = bool.Parse(bauWerkCheck);
                checkBoxBauwerk.Checked = status;
            }
            catch { }

            tabControl1.SelectedIndexChanged += this.TabControl1_SelectedIndexChanged;
            // Called once by hand so DiameterCalculation matches the tab restored in the
            // constructor.
            this.TabControl1_SelectedIndexChanged(null, null);
        }

        private void TabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tab 0 gives Triangulation, tab 1 Selected; any other index leaves the mode
            // unchanged.
            switch (tabControl1.SelectedIndex)
            {
                case 0:
                    DiameterCalculation = DiameterSource.Triangulation;
                    break;

                case 1:
                    DiameterCalculation = DiameterSource.Selected;
                    break;
            }
        }

        /// <summary>
        /// Checks only the active mode's boxes. Only Selected mode rejects None; in both modes two
        /// boxes with the same block fail. Example: on the second tab, cover and shaft both set to
        /// block A mark both boxes with the "different blocks" message.
        /// </summary>
        private bool areFieldsValid()
        {
            var areValid = true;
            var mustBeNotNone = true;

            var triangulationBoxes = new ComboBox[4] { comboBoxCoverT, comboBoxPipeIn, comboBoxPipeOut, comboBoxShaftT };
            var selectedBoxes = new ComboBox[3] { comboBoxCoverS, comboBoxSmp, comboBoxShaftT };
            ComboBox[] boxes = null;
            switch (DiameterCalculation)
            {
                case DiameterSource.Triangulation:
                    boxes = triangulationBoxes;
                    mustBeNotNone = false;
                    break;

                case DiameterSource.Selected:
                    boxes = selectedBoxes;
                    mustBeNotNone = true;
                    break;
            }

            var isInvalidBoxes = new bool[boxes.Length];

            // Errors are cleared on every box of both modes, so icons left from the other tab
            // disappear.
            foreach (var item in triangulationBoxes.Concat(selectedBoxes))
                errorProvider1.SetError(item, null);

            for (int i = 0; i < boxes.Length; i++)
            {
                var firstBox = boxes[i];

                // First control box values
                if (mustBeNotNone && (firstBox.SelectedValue == null || (firstBox.SelectedValue as string)?.ToLower() == "none"))
                {
                    errorProvider1.SetError(firstBox, "Blöcke wurden nicht gewählt!");
                    isInvalidBoxes[i] = true;
                    areValid = false;
                    continue;
                }

                // Second control box values
                if (firstBox.SelectedValue == null) continue;
                // Only later boxes are compared, so each pair is checked once; a box already
                // marked keeps its first message. A None first box is skipped, so two Nones never
                // count as duplicates.
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    var secondBox = boxes[j];

                    if (string.Equals(firstBox.SelectedValue as string, secondBox.SelectedValue as string))
                    {
                        var msg = "Bitte unterschiedliche Blöcke verwenden!";
                        if (!isInvalidBoxes[i])
                        {
                            errorProvider1.SetError(firstBox, msg);
                            isInvalidBoxes[i] = true;
                        }
                        if (!isInvalidBoxes[j])
                        {
                            errorProvider1.SetError(secondBox, msg);
                            isInvalidBoxes[j] = true;
                        }
                        areValid = false;
                    }
                }
            }

            return areValid;
        }

        /// <summary>
        /// Reads each box's current manager settings, filling only the roles of the active mode;
        /// the building block is read in both modes. SelectedDiameter turns millimetres back, e.g.
        /// 1500 becomes 1.5.
        /// </summary>
        public ShaftBlocksNames ShaftBlocks
        {
            get
            {
                var ret = new ShaftBlocksNames();
                switch (DiameterCalculation)
                {
                    case DiameterSource.Triangulation:
                        ret.PipeIn = GetBlockSettings(comboBoxPipeIn);
                        ret.PipeOut = GetBlockSettings(comboBoxPipeOut);
                        ret.Cover = GetBlockSettings(this.comboBoxCoverT);
                        ret.ShaftBlock = GetBlockSettings(comboBoxShaftT);
                        ret.Bauwerk = GetBlockSettings(comboBoxBauwerk);
                        ret.UseBauwerk = checkBoxBauwerk.Checked;
                        break;

                    case DiameterSource.Selected:
                        ret.SMP = GetBlockSettings(comboBoxSmp);
                        ret.Cover = GetBlockSettings(comboBoxCoverS);
                        ret.ShaftBlock = GetBlockSettings(comboBoxShaftT);
                        ret.Bauwerk = GetBlockSettings(comboBoxBauwerk);
                        ret.SelectedDiameter = (int)listBoxDiameters.SelectedItem / 1000d;
                        break;

                    default:
                        break;
                }
                return ret;
            }
        }

        /// <summary>
        /// shaft holds the caller's initial blocks and diameters; blocks supplies block names and
        /// their attribute names.
        /// </summary>
        ShaftBlocksNames shaft { get; set; }

        ExistingBlocks blocks { get; set; }

        /// <summary>
        /// Maps the clicked button to its box. Without a chosen block it only shows a prompt; after
        /// the attribute form edits the settings, they are copied into the box's cache so the next
        /// choice of that block starts from them.
        /// </summary>
        private void buttonAttributes_Click(object sender, EventArgs e)
        {
            ComboBox box = null;
            if (sender == this.buttonPAttributesCover)
                box = this.comboBoxCoverS;
            else if (sender == this.buttonPAttributesSMP)
                box = this.comboBoxSmp;
            else if(sender == this.buttonPAttributesShaft)
                box = this.comboBoxShaftT;

            var manager = (CombobBoxAttributeManager)box.Tag;
            if (manager.CurrentBlockSettings == null)
            {
                MessageBox.Show("Bitte zunächst Schacht-Block wählen!");
                return;
            }
            AttributeForm.AttributeController.StartForm(manager.CurrentBlockSettings);
            manager.UpdateBlockData(manager.CurrentBlockSettings);
        }

        private void buttondmpAlignment_Click(object sender, EventArgs e)
        {
            this.CoverDrawer.SelectAlignmentPolyline();
        }

        /// <summary>
        /// Null when the box shows None or its block was cleared.
        /// </summary>
        internal static ShaftBlockSettings GetBlockSettings(ComboBox box)
        {
            return ((CombobBoxAttributeManager)box.Tag).CurrentBlockSettings;
        }

        /// <summary>
        /// Must run before DataSource is set; seeds the manager's cache from the attributes stored
        /// under cacheName.
        /// </summary>
        void InitializeCBox(ComboBox cb, String cacheName)
        {
            cb.DisplayMember = "Key";
            cb.ValueMember = "Value";
            cb.SelectedValueChanged += this.ComboBoxBlockRelated_SelectedValueChanged;

            var cbManager = new CombobBoxAttributeManager();
            cb.Tag = cbManager;
            cbManager.Cache.Initialize(DataStore.LoadAttributes(cacheName));
        }

        /// <summary>
        /// Stores the attribute values under the cache name and the block name under the registry
        /// name; null data leaves both untouched.
        /// </summary>
        internal static void SaveBlockData(String cache, String registry, ShaftBlockSettings data)
        {
            if (data != null)
            {
                DataStore.SaveAttributes(cache, data.Attributes.Values);
                RegistryManager.SetValue(registry, data.BlockName);
            }
        }

        public enum DiameterSource
            { Triangulation, Selected }

        /// <summary>
        /// Per combo box: the settings of the chosen block plus a cache of attribute settings by
        /// name.
        /// </summary>
        public class CombobBoxAttributeManager
        {
            public ShaftBlockSettings CurrentBlockSettings { get; private set; }

            public ComboBoxAttributeCache Cache { get; } = new ComboBoxAttributeCache();

            public void ClearBlock()
            {
                this.CurrentBlockSettings = null;
            }

            /// <summary>
            /// Each attribute gets a clone of its cached settings, so edits to CurrentBlockSettings
            /// leave the cache alone until UpdateBlockData.
            /// </summary>
            public void SetNewBlock(String blockName, IEnumerable<String> attributes)
            {
                this.CurrentBlockSettings = new ShaftBlockSettings(blockName);
                foreach (var att in attributes)
                {
                    this.CurrentBlockSettings.Attributes.Add(att, this.Cache[att].Clone());
                }
            }

            /// <summary>
            /// Writes clones back so cache and current settings never share objects.
            /// </summary>
            public void UpdateBlockData(ShaftBlockSettings shaftSettings)
            {
                foreach (KeyValuePair<String, ShaftBlockAttributeSettings> att in shaftSettings.Attributes)
                {
                    Cache.SetAttribute(att.Value.Clone());
                }
            }
        }

        /// <summary>
        /// Attribute settings keyed by name; a name never seen gets a default entry on first read.
        /// </summary>
        public class ComboBoxAttributeCache
        {
            /// <summary>
            /// Null data keeps the existing dictionary; duplicate names make ToDictionary throw an
            /// ArgumentException.
            /// </summary>
            public void Initialize(IEnumerable<ShaftBlockAttributeSettings> data)
            {
                if(data != null)
                    attributes = data.ToDictionary(x => x.Name, y => y);
            }

            public ShaftBlockAttributeSettings this[String attributeName]
            {
                get 
                {
                    // The default entry is stored, so later reads of the same name return the same
                    // object.
                    if (!attributes.ContainsKey(attributeName))
                        SetAttribute(new ShaftBlockAttributeSettings(attributeName));
                    return attributes[attributeName]; 
                }
            }

            public void SetAttribute(ShaftBlockAttributeSettings att)
            {
                attributes[att.Name] = att;
            }

            Dictionary<String, ShaftBlockAttributeSettings> attributes = new Dictionary<string, ShaftBlockAttributeSettings>();
        }
    }
}
