/*
 * Collects the input for one of three junction islands (small island, big island, roundabout) and
 * builds it through IslandFactory, storing the result in `island` before closing. On each tab the
 * user first picks geometry in the drawing: the form hides while IslandFactory selects a line or
 * circle, then shows again. For the two island tabs, the angle between the picked axes is then
 * recomputed and shown. enableControls_* unlocks the width, hatch and OK controls only after both
 * picks on that tab have produced a non-null result. The OK handlers validate and parse the text
 * boxes, write the widths into the static fields, and only then call the matching factory method.
 */
using Alvolor.Islands;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Alvolor {
    public partial class RoadWidthDialog : Form {
        /// <summary>
        /// These widths are static, so they are shared by every dialog instance and outlive the
        /// form. The OK handlers write each one as soon as its box parses, so a later validation
        /// failure leaves the earlier fields already updated.
        /// </summary>
        public static double SmallRoadWidth;
        public static double BigOffroadTop;
        public static double BigOffroadBot;
        public static double BigRoadTop;
        public static double BigRoadMid;
        public static double BigRoadBot;
        public bool IsConfirmed = false;
        /// <summary>
        /// Assigned only by a successful OK handler. It stays null when the form is closed through
        /// a cancel button or when validation stops the OK handler.
        /// </summary>
        public Alvolor.Islands.Island island;
        /// <summary>
        /// Picked geometry for each tab. Each field is null until a pick returns a value, and a
        /// later pick that returns null clears it again.
        /// </summary>
        private LineInfo mainLine_BI;
        private LineInfo secondaryLine_BI;
        private LineInfo mainLine_SI;
        private LineInfo secondaryLine_SI;
        private LineInfo secondaryLine_CI;
        private CircleInfo circle_CI;
        /// <summary>
        /// Radian angles between the main and secondary axis, from CalculatePointsAndAngle. The
        /// small and big island values are also passed by ref into the factory.
        /// </summary>
        private double angle_SI;
        private double angle_BI;
        private double angle_CI;
        /// <summary>
        /// Hatch settings from the hatch dialog. hatches_BI is created with defaults on OK if the
        /// user never edited it; hatches_CI is applied only when set.
        /// </summary>
        private Alvolor.Hatches.LargeCustomHatches hatches_SI;
        private Alvolor.Hatches.LargeCustomHatches hatches_BI;
        private Alvolor.Hatches.LargeCustomHatches hatches_CI;
        /// <summary>
        /// Each flag records that a pick on its tab once returned a non-null result. The flags are
        /// never reset, so a tab stays unlocked after both are set.
        /// </summary>
        private bool isMrButtonPressed_SI;
        private bool isSrButtonPressed_SI;
        private bool isMrButtonPressed_BI;
        private bool isSrButtonPressed_BI;
        private bool isSrButtonPressed_CI;
        private bool isCirButtonPressed_CI;

        /// <summary>
        /// Selecting index 0 (Gon) raises SelectedIndexChanged, but UpdateAngle_* returns at once
        /// because no lines are picked yet. Everything except the pick buttons starts disabled
        /// until both picks on a tab succeed.
        /// </summary>
        public RoadWidthDialog() {
            InitializeComponent();
            this.angleCB_BI.SelectedIndex = 0;
            this.angleCB_SI.SelectedIndex = 0;
            this.roadWidthGB_SI.Enabled = false;
            this.okBTN_SI.Enabled = false;
            this.angleCB_SI.Enabled = false;
            this.roadWidthGB_BI.Enabled = false;
            this.hatchesGB_BI.Enabled = false;
            this.okBTN_BI.Enabled = false;
            this.angleCB_BI.Enabled = false;
            this.triangleIslandGB_BI.Enabled = false;
            this.hatchesGB_CI.Enabled = false;
            this.okBTN_CI.Enabled = false;
        }

        private void okBTN_SI_Click(object sender, EventArgs e) {
            this.SmallIslandGetValue();
        }

        /// <summary>
        /// Checks run in order: empty text, then number format, then picked axes. Each failure
        /// shows a message and leaves the form open.
        /// </summary>
        private void SmallIslandGetValue() {
            if(this.textbSmallRoad.Text == "") {
                MessageBox.Show("Bitte die Textfelder ausfüllen!");
            }
            else {
                double result;
                // Commas become dots before invariant parsing, so "3,5" and "3.5" both give 3.5
                // whatever the current culture is.
                if(!double.TryParse(this.textbSmallRoad.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out result)) {
                    MessageBox.Show("Bitte eine “Zahl” eingeben!");
                }
                else {
                    // Stored before the axis check, so the width survives even when the axes are
                    // still missing.
                    RoadWidthDialog.SmallRoadWidth = result;
                    if(this.mainLine_SI == null || this.secondaryLine_SI == null) {
                        MessageBox.Show("Bitte Haupt und Nebenachse anwählen!");
                    }
                    else {
                        // Closing only after the factory returns means a throwing factory call
                        // leaves the dialog open with island unset.
                        this.island = IslandFactory.CreateSmallIsland(this.mainLine_SI, this.secondaryLine_SI, ref this.angle_SI);
                        this.Close();
                    }
                }
            }
        }

        /// <summary>
        /// All five boxes are checked for emptiness first, then parsed in the same order: top
        /// offset, top road, middle road, bottom road, bottom offset. If the middle value fails,
        /// BigOffroadTop and BigRoadTop have already been overwritten.
        /// </summary>
        private void BigIslandGetValue() {
            if(this.textbBigOffTop.Text == "") {
                MessageBox.Show("Bitte die Textfelder ausfüllen!");
            }
            else if(this.textbBigRoadTop.Text == "") {
                MessageBox.Show("Bitte die Textfelder ausfüllen!");
            }
            else if(this.textbBigRoadMid.Text == "") {
                MessageBox.Show("Bitte die Textfelder ausfüllen!");
            }
            else if(this.textbBigRoadBot.Text == "") {
                MessageBox.Show("Bitte die Textfelder ausfüllen!");
            }
            else if(this.textbBigOffBot.Text == "") {
                MessageBox.Show("Bitte die Textfelder ausfüllen!");
            }
            else {
                double result;
                if(!double.TryParse(this.textbBigOffTop.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out result)) {
                    MessageBox.Show("Bitte eine “Zahl” eingeben!");
                }
                else {
                    RoadWidthDialog.BigOffroadTop = result;
                    if(!double.TryParse(this.textbBigRoadTop.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out result)) {
                        MessageBox.Show("Bitte eine “Zahl” eingeben!");
                    }
                    else {
                        RoadWidthDialog.BigRoadTop = result;
                        if(!double.TryParse(this.textbBigRoadMid.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out result)) {
                            MessageBox.Show("Bitte eine “Zahl” eingeben!");
                        }
                        else {
                            RoadWidthDialog.BigRoadMid = result;
                            if(!double.TryParse(this.textbBigRoadBot.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out result)) {
                                MessageBox.Show("Bitte eine “Zahl” eingeben!");
                            }
                            else {
                                RoadWidthDialog.BigRoadBot = result;
                                if(!double.TryParse(this.textbBigOffBot.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out result)) {
                                    MessageBox.Show("Bitte eine “Zahl” eingeben!");
                                }
                                else {
                                    RoadWidthDialog.BigOffroadBot = result;
                                    if(this.mainLine_BI == null || this.secondaryLine_BI == null) {
                                        MessageBox.Show("Bitte Haupt und Nebenachse anwählen!");
                                    }
                                    else {
                                        // fixedTriangle stays 0 unless the triangle group is
                                        // enabled (axis angle 80 to 120 gon). It becomes 2 with
                                        // the parsed edge length for "Fixe Kantenlänge", or 1 for
                                        // "Berechnen". The two radio buttons share a group, so at
                                        // most one applies.
                                        int fixedTriangle = 0;
                                        double triangleWidth = 0.0;
                                        bool createHatches = false;
                                        if(this.hatchesGB_BI.Enabled) {
                                            if(this.triangleIslandGB_BI.Enabled && this.fixedTriangleRB_BI.Checked) {
                                                // These returns leave the dialog open with the
                                                // static widths above already written but island
                                                // still unchanged.
                                                if(this.fixedTriangleTB_BI.Text == "") {
                                                    MessageBox.Show("Bitte die Textfelder ausfüllen!");
                                                    return;
                                                }
                                                if(!double.TryParse(this.fixedTriangleTB_BI.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out result)) {
                                                    MessageBox.Show("Bitte eine “Zahl” eingeben!");
                                                    return;
                                                }
                                                fixedTriangle = 2;
                                                triangleWidth = result;
                                            }
                                            if(this.triangleIslandGB_BI.Enabled && this.calculateTriangleRB_BI.Checked)
                                                fixedTriangle = 1;
                                            // The checkbox counts here only while the hatch group
                                            // is enabled; otherwise createHatches stays false.
                                            createHatches = this.displayHatchesCB_BI.Checked;
                                        }
                                        this.island = IslandFactory.CreateBigIsland(this.mainLine_BI, this.secondaryLine_BI, ref this.angle_BI, createHatches, fixedTriangle, triangleWidth);
                                        // Overwrites the flag with the raw checkbox state,
                                        // whatever the enabled check above decided.
                                        this.island.CreateHatches = this.displayHatchesCB_BI.Checked;
                                        // Without an edited hatch setup, a default
                                        // LargeCustomHatches on Helper.database is attached, so
                                        // the big island always gets a hatch object.
                                        if(this.hatches_BI == null)
                                            this.hatches_BI = new Alvolor.Hatches.LargeCustomHatches(Helper.database);
                                        this.island.Hatches = this.hatches_BI;
                                        this.Close();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void okBTN_BI_Click(object sender, EventArgs e) {
            this.BigIslandGetValue();
        }

        private void cancelBTN_SI_Click(object sender, EventArgs e) {
            this.Close();
        }

        private void cancelBTN_BI_Click(object sender, EventArgs e) {
            this.Close();
        }

        private void cancelBTN_CI_Click(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// The form is hidden during selection so the drawing can be picked in. The angle is
        /// refreshed before enableControls_SI, and it only changes once both axes exist.
        /// </summary>
        private void mainRoadBTN_SI_Click(object sender, EventArgs e) {
            this.Visible = false;
            string prompt = "Hauptachse";
            this.mainLine_SI = IslandFactory.SelectLine(prompt);
            this.Visible = true;
            this.UpdateAngle_SI();
            this.enableControls_SI("MR");
        }

        private void secundaryRoadBTN_SI_Click(object sender, EventArgs e) {
            this.Visible = false;
            string prompt = "Nebenachse";
            this.secondaryLine_SI = IslandFactory.SelectLine(prompt);
            this.Visible = true;
            this.UpdateAngle_SI();
            this.enableControls_SI("SR");
        }

        private void mainRoadBTN_BI_Click(object sender, EventArgs e) {
            this.Visible = false;
            string prompt = "Hauptachse";
            this.mainLine_BI = IslandFactory.SelectLine(prompt);
            this.Visible = true;
            this.UpdateAngle_BI();
            this.enableControls_BI("MR");
        }

        private void secondaryRoadBTN_BI_Click(object sender, EventArgs e) {
            this.Visible = false;
            string prompt = "Nebenachse";
            this.secondaryLine_BI = IslandFactory.SelectLine(prompt);
            this.Visible = true;
            this.UpdateAngle_BI();
            this.enableControls_BI("SR");
        }

        private void secondaryRoadBTN_CI_Click(object sender, EventArgs e) {
            this.Visible = false;
            string prompt = "Nebenachse";
            this.secondaryLine_CI = IslandFactory.SelectLine(prompt);
            this.Visible = true;
            this.enableControls_CI("SR");
        }

        /// <summary>
        /// Unlike the line pickers, this prompt carries a leading newline and a trailing "oder: "
        /// for the selection prompt text.
        /// </summary>
        private void circleBTN_CI_Click(object sender, EventArgs e) {
            this.Visible = false;
            string prompt = "\nKreis wählen oder: ";
            this.circle_CI = IslandFactory.SelectCircle(prompt);
            this.Visible = true;
            this.enableControls_CI("CIR");
        }

        /// <summary>
        /// Does nothing until both axes are picked. The combo index chooses the display unit: 0
        /// gon, 1 degree, 2 raw radians. "F2" rounds to two decimals using the current culture's
        /// separator.
        /// </summary>
        private void UpdateAngle_SI() {
            if(this.mainLine_SI == null || this.secondaryLine_SI == null)
                return;
            // The same radian value is kept in angle_SI whichever unit is shown, so switching
            // units only reformats.
            this.angle_SI = IslandFactory.CalculatePointsAndAngle(this.mainLine_SI, this.secondaryLine_SI);
            switch(this.angleCB_SI.SelectedIndex) {
                case 0:
                    this.angleTB_SI.Text = Helper.RadToGon(this.angle_SI).ToString("F2");
                    break;
                case 1:
                    this.angleTB_SI.Text = Helper.RadToDegree(this.angle_SI).ToString("F2");
                    break;
                case 2:
                    this.angleTB_SI.Text = this.angle_SI.ToString("F2");
                    break;
            }
        }

        /// <summary>
        /// Same display logic as UpdateAngle_SI, plus the check below that gates the triangle
        /// island options by angle.
        /// </summary>
        private void UpdateAngle_BI() {
            if(this.mainLine_BI == null || this.secondaryLine_BI == null)
                return;
            this.angle_BI = IslandFactory.CalculatePointsAndAngle(this.mainLine_BI, this.secondaryLine_BI);
            switch(this.angleCB_BI.SelectedIndex) {
                case 0:
                    this.angleTB_BI.Text = Helper.RadToGon(this.angle_BI).ToString("F2");
                    break;
                case 1:
                    this.angleTB_BI.Text = Helper.RadToDegree(this.angle_BI).ToString("F2");
                    break;
                case 2:
                    this.angleTB_BI.Text = this.angle_BI.ToString("F2");
                    break;
            }
            // The window is inclusive and measured in gon, where a right angle is 100. So 100 gon
            // enables the triangle group and 121 gon disables it, whichever display unit is
            // chosen.
            double num = Helper.RadToGon(this.angle_BI);
            if(num >= 80.0 && num <= 120.0)
                this.triangleIslandGB_BI.Enabled = true;
            else
                this.triangleIslandGB_BI.Enabled = false;
        }

        /// <summary>
        /// Reformats the shown angle in the newly chosen unit.
        /// </summary>
        private void angleCB_SI_SelectedIndexChanged(object sender, EventArgs e) {
            this.UpdateAngle_SI();
        }

        private void angleCB_BI_SelectedIndexChanged(object sender, EventArgs e) {
            this.UpdateAngle_BI();
        }

        /// <summary>
        /// Replaces the stored hatch settings only when the hatch dialog was confirmed; a cancelled
        /// dialog keeps the previous setup.
        /// </summary>
        private void editHatchesBTN_SI_Click(object sender, EventArgs e) {
            Alvolor.Hatches.LargeCustomHatches largeCustomHatches = this.OpenHatchesDialog();
            if(largeCustomHatches == null)
                return;
            this.hatches_SI = largeCustomHatches;
        }

        private void editHatchesBTN_BI_Click(object sender, EventArgs e) {
            Alvolor.Hatches.LargeCustomHatches largeCustomHatches = this.OpenHatchesDialog();
            if(largeCustomHatches == null)
                return;
            this.hatches_BI = largeCustomHatches;
        }

        /// <summary>
        /// Hides this form while the modal hatch dialog runs and shows it again afterwards. Returns
        /// null when that dialog was not confirmed. Otherwise it copies the dialog values into a
        /// new LargeCustomHatches on Helper.database, converting the hatch angle from degrees to
        /// radians.
        /// </summary>
        private Alvolor.Hatches.LargeCustomHatches OpenHatchesDialog() {
            this.Visible = false;
            Alvolor.Hatches.HatchesDialog hatchesDialog = new Alvolor.Hatches.HatchesDialog(Helper.editor);
            hatchesDialog.ShowDialog();
            this.Visible = true;
            if(!hatchesDialog.isConfirmed)
                return null;
            Alvolor.Hatches.LargeCustomHatches largeCustomHatches = new Alvolor.Hatches.LargeCustomHatches(Helper.database);
            largeCustomHatches.BoundarySpace = hatchesDialog.BoundarySpace;
            largeCustomHatches.DistanceBetweenLines = hatchesDialog.DistanceBetweenLines;
            largeCustomHatches.LineThickness = hatchesDialog.LineThickness;
            largeCustomHatches.MinimumLineLenght = hatchesDialog.MinimumLineLenght;
            largeCustomHatches.VectorOfDirection = hatchesDialog.ReferenceVector;
            largeCustomHatches.angleOfHatch = Helper.DegreeToRad(hatchesDialog.Angle);
            return largeCustomHatches;
        }

        /// <summary>
        /// A cancelled dialog leaves hatches_CI as it was, so okBTN_CI_Click still applies the last
        /// confirmed setup.
        /// </summary>
        private void editHatchesBTN_CI_Click(object sender, EventArgs e) {
            Alvolor.Hatches.LargeCustomHatches largeCustomHatches = this.OpenHatchesDialog();
            if(largeCustomHatches == null)
                return;
            this.hatches_CI = largeCustomHatches;
        }

        /// <summary>
        /// This button is enabled only after both the circle and the secondary line were picked.
        /// Hatches replace the factory's value only when the user confirmed an edit.
        /// </summary>
        private void okBTN_CI_Click(object sender, EventArgs e) {
            this.island = IslandFactory.CreateCircleIsland(this.secondaryLine_CI, this.circle_CI);
            if(this.hatches_CI != null)
                this.island.Hatches = this.hatches_CI;
            this.Close();
        }

        /// <summary>
        /// Once both flags are set, this returns immediately, so later re-picks change neither
        /// colours nor enabled state. Any name other than "MR" is handled as the secondary axis. A
        /// null pick returns before its flag is set, so the button keeps its blue highlight.
        /// </summary>
        private void enableControls_SI(string btnName) {
            if(this.isMrButtonPressed_SI && this.isSrButtonPressed_SI)
                return;
            if(btnName == "MR") {
                if(this.mainLine_SI == null)
                    return;
                this.isMrButtonPressed_SI = true;
                this.mainRoadBTN_SI.BackColor = System.Drawing.Color.Transparent;
                this.mainRoadBTN_SI.ForeColor = System.Drawing.SystemColors.ControlText;
            }
            else {
                if(this.secondaryLine_SI == null)
                    return;
                this.isSrButtonPressed_SI = true;
                this.secundaryRoadBTN_SI.BackColor = System.Drawing.Color.Transparent;
                this.secundaryRoadBTN_SI.ForeColor = System.Drawing.SystemColors.ControlText;
            }
            // The inputs stay locked until both axes have been picked once, in either order.
            if(!this.isMrButtonPressed_SI || !this.isSrButtonPressed_SI)
                return;
            this.roadWidthGB_SI.Enabled = true;
            this.angleCB_SI.Enabled = true;
            this.okBTN_SI.Enabled = true;
        }

        /// <summary>
        /// Same gating as enableControls_SI, but it also unlocks the hatch group. The triangle
        /// group is left to UpdateAngle_BI, which sets it from the angle.
        /// </summary>
        private void enableControls_BI(string btnName) {
            if(this.isMrButtonPressed_BI && this.isSrButtonPressed_BI)
                return;
            if(btnName == "MR") {
                if(this.mainLine_BI == null)
                    return;
                this.isMrButtonPressed_BI = true;
                this.mainRoadBTN_BI.BackColor = System.Drawing.Color.Transparent;
                this.mainRoadBTN_BI.ForeColor = System.Drawing.SystemColors.ControlText;
            }
            else {
                if(this.secondaryLine_BI == null)
                    return;
                this.isSrButtonPressed_BI = true;
                this.secondaryRoadBTN_BI.BackColor = System.Drawing.Color.Transparent;
                this.secondaryRoadBTN_BI.ForeColor = System.Drawing.SystemColors.ControlText;
            }
            if(!this.isMrButtonPressed_BI || !this.isSrButtonPressed_BI)
                return;
            this.roadWidthGB_BI.Enabled = true;
            this.hatchesGB_BI.Enabled = true;
            this.angleCB_BI.Enabled = true;
            this.okBTN_BI.Enabled = true;
        }

        /// <summary>
        /// Roundabout variant keyed on "CIR" for the circle pick. It has no width inputs, so only
        /// the hatch group and OK are unlocked once both picks exist.
        /// </summary>
        private void enableControls_CI(string btnName) {
            if(this.isCirButtonPressed_CI && this.isSrButtonPressed_CI)
                return;
            if(btnName == "CIR") {
                if(this.circle_CI == null)
                    return;
                this.isCirButtonPressed_CI = true;
                this.circleBTN_CI.BackColor = System.Drawing.Color.Transparent;
                this.circleBTN_CI.ForeColor = System.Drawing.SystemColors.ControlText;
            }
            else {
                if(this.secondaryLine_CI == null)
                    return;
                this.isSrButtonPressed_CI = true;
                this.secondaryRoadBTN_CI.BackColor = System.Drawing.Color.Transparent;
                this.secondaryRoadBTN_CI.ForeColor = System.Drawing.SystemColors.ControlText;
            }
            if(!this.isCirButtonPressed_CI || !this.isSrButtonPressed_CI)
                return;
            this.hatchesGB_CI.Enabled = true;
            this.okBTN_CI.Enabled = true;
        }
    }
}
