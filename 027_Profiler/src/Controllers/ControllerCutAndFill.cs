/*
 * Feeds the cut-and-fill dialog and reads its results. PopulateData fills the form from
 * AppSettings and the loaded conditions, ValidateData checks the entered paths and selections, and
 * the recent-file handlers act on the selected grid row. SelectCutAndFill opens the form and
 * stores the chosen file paths back into AppSettings. It returns a string array of four
 * construction paths followed by the left and right condition names. The form is always reached
 * through the CutAndFillForm singleton, so all of these methods act on the same instance.
 */
namespace Profiler.Controllers
{
    using Profiler.Forms;
    using Profiler.Condition;
    using Profiler.Enums;
    using Profiler.Settings;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Profiler.Construction;
    using System.IO;
    using System.Diagnostics;

    public class ControllerCutAndFill
    {
        /// <summary>
        /// Every access goes to the shared singleton rather than a stored reference.
        /// </summary>
        private CutAndFillForm form
        {
            get
            {
                return CutAndFillForm.Instance;
            }
        }

        /// <summary>
        /// Returns null when the form returns null. Slots 0-3 hold the fill-fill, fill-cut,
        /// cut-fill and cut-cut paths. Slots 4 and 5 are overwritten with the selected condition
        /// names, so the form's array must have at least six entries.
        /// </summary>
        public string[] SelectCutAndFill()
        {
            string[] files = CutAndFillForm.GetCutAndFill(this);
            if (files == null)
                return null;
            // Only non-empty paths are remembered as the last path and added to the recent
            // constructions, so an empty slot keeps the previous setting.
            if (files[3] != "")
            {
                AppSettings.LastCutCut = files[3];
                AppSettings.AddConstructionFileLoaded(files[3]);
            }

            if (files[2] != "")
            {
                AppSettings.LastCutFill = files[2];
                AppSettings.AddConstructionFileLoaded(files[2]);
            }

            if (files[1] != "")
            {
                AppSettings.LastFillCut = files[1];
                AppSettings.AddConstructionFileLoaded(files[1]);
            }

            if (files[0] != "")
            {
                AppSettings.LastFillFill = files[0];
                AppSettings.AddConstructionFileLoaded(files[0]);
            }

            files[4] = (string)this.form.ListBoxLeftCondition.SelectedItem;
            files[5] = (string)this.form.ListBoxRightCondition.SelectedItem;
            return files;
        }

        /// <summary>
        /// Fills the text boxes with the last used paths and the condition lists, then adds one
        /// grid row per recent construction file.
        /// </summary>
        internal void PopulateData()
        {
            string ff = AppSettings.LastFillFill;
            string fc = AppSettings.LastFillCut;
            string cf = AppSettings.LastCutFill;
            string cc = AppSettings.LastCutCut;

            this.form.TextBoxFF.Text = ff;
            this.form.TextBoxFC.Text = fc;
            this.form.TextBoxCF.Text = cf;
            this.form.TextBoxCC.Text = cc;

            List<IConditionData> cLoaded = Conditions.Instance.GetConditions();
            List<string> left = new List<string>();
            List<string> right = new List<string>();

            // Default is always placed at index 0 of both lists. ValidateData relies on that
            // index.
            left.Add(BasicObjectsNames.Default);
            right.Add(BasicObjectsNames.Default);

            foreach (IConditionData c in cLoaded)
            {
                // Each condition goes to the list for its own side. A condition on any other side
                // throws NotSupportedException.
                if (c.Side == DisplaySide.LEFT)
                    left.Add(c.Name);
                else if (c.Side == DisplaySide.RIGHT)
                    right.Add(c.Name);
                else
                    throw new System.NotSupportedException();
            }

            // Layout is suspended while the lists and grid are filled, then resumed and laid out
            // once at the end.
            this.form.SuspendLayout();
            this.form.ListBoxLeftCondition.Items.Clear();
            this.form.ListBoxLeftCondition.Items.AddRange(left.ToArray());

            this.form.ListBoxRightCondition.Items.Clear();
            this.form.ListBoxRightCondition.Items.AddRange(right.ToArray());

            this.form.DataGridViewRecentConstructions.SuspendLayout();
            foreach (string file in AppSettings.RecentConstructionLoad)
            {
                DataGridViewRow row = new DataGridViewRow();
                string s = file;
                // Up to three separators are stepped back so the grid shows the last three path
                // parts. For example, C:\a\b\c\f.dat is shown as b\c\f.dat.
                int lastSlash = s.LastIndexOf(Path.DirectorySeparatorChar);
                lastSlash = s.LastIndexOf(Path.DirectorySeparatorChar, lastSlash - 1);
                if (lastSlash != -1)
                    lastSlash = s.LastIndexOf(Path.DirectorySeparatorChar, lastSlash - 1);
                string displayPath = s.Substring(lastSlash + 1);
                // The Tag keeps the full path, which UseRecentConstruction and OpenFolder read
                // back. The tooltips also show the full path.
                row.Tag = s;
                row.CreateCells(this.form.DataGridViewRecentConstructions, "...", displayPath);
                this.form.DataGridViewRecentConstructions.Rows.Add(row);
                int index = this.form.DataGridViewRecentConstructions.Rows.Count - 1;
                this.form.DataGridViewRecentConstructions.Rows[index].Cells[0].ToolTipText = s;
                this.form.DataGridViewRecentConstructions.Rows[index].Cells[1].ToolTipText = s;
            }

            this.form.DataGridViewRecentConstructions.ResumeLayout(false);
            this.form.DataGridViewRecentConstructions.PerformLayout();

            this.form.ResumeLayout(false);
            this.form.PerformLayout();
        }

        /// <summary>
        /// Copies the full path of the current grid row into the given text box.
        /// </summary>
        internal void UseRecentConstruction(TextBox dest)
        {
            string text = (string)this.form.DataGridViewRecentConstructions.CurrentRow.Tag;
            dest.Text = text;
        }

        internal void OpenFolder()
        {
            string text = (string)this.form.DataGridViewRecentConstructions.CurrentRow.Tag;
            // Quotes are removed from the path so it can be wrapped in quotes after /Select, which
            // makes Explorer open the folder with the file highlighted. A null tag is treated as
            // an empty string.
            Process.Start("Explorer.exe", "/Select, \"" + (text ?? "").Replace("\"", "") + "\"");
        }

        /// <summary>
        /// An empty path means the slot is not used and passes. A non-empty path must name an
        /// existing file.
        /// </summary>
        public bool ValidateData(string ff, string fc, string cf, string cc)
        {
            string temp = ff;
            if (temp != "" && !File.Exists(temp))
            {
                return false;
            }

            temp = fc;
            if (temp != "" && !File.Exists(temp))
            {
                return false;
            }

            temp = cf;
            if (temp != "" && !File.Exists(temp))
            {
                return false;
            }

            temp = cc;
            if (temp != "" && !File.Exists(temp))
            {
                return false;
            }

            if (this.form.ListBoxLeftCondition.SelectedIndex == -1)
            {
                return false;
            }

            if (this.form.ListBoxRightCondition.SelectedIndex == -1)
            {
                return false;
            }

            // Index 0 is the Default entry added by PopulateData. Choosing it on either side
            // requires the ground level to be set.
            if (this.form.ListBoxLeftCondition.SelectedIndex == 0 || this.form.ListBoxRightCondition.SelectedIndex == 0)
            {
                if (!Level.IsGroundLevelSet)
                    return false;
            }

            return true;
        }
    }
}
