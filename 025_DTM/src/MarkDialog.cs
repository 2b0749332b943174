/*
 * Shows the current labeling settings held in static DtmObject and Draw.IsolinesDraw fields so the
 * user can edit them. Each action button validates only its own group of fields and writes them
 * back. It then stores an action code in Operation and closes the form, and the caller reads that
 * code afterwards. Validation writes each value as soon as it parses. If a later field fails, the
 * earlier ones in that group are already changed, and the dialog stays open with Operation
 * unchanged.
 */
using System;
using System.Windows.Forms;

namespace DTM
{
    public partial class MarkDialog : Form
    {
        /// <summary>
        /// Set only by the button handlers, right before Close, so the caller should read it after
        /// the dialog has closed.
        /// </summary>
        public int Operation; // 0-Cancel, 1-DtmPointNumbering, 2-DtmFaceNumbering, 3-MarkLabels, 4-MarkLabelsAlongLine, 
                              // 5-DtmTriangleSideLength, 6-DtmTriangleArea

        public MarkDialog(string mainDtm)
        {
            // Must run first, because every statement below writes into controls that this call
            // creates.
            InitializeComponent();

            dtmNameLbl.Text = "Horizont: " + mainDtm;

            // Doubles are formatted with the invariant writer, matching the invariant parser used
            // in the Check methods. A value such as 2.5 therefore shows as text that parses back
            // to the same number.
            pointNumTextSizeTB.Text = DtmObject.PointNumberingTextSize.ToStringInvariant();
            faceNumTextSizeTB.Text = DtmObject.FaceNumberingTextSize.ToStringInvariant();

            isolineTextSizeTB.Text = Draw.IsolinesDraw.TextSize.ToStringInvariant();
            // Integers and strings are turned into text by concatenating with an empty string, so
            // a null prefix or suffix shows as an empty box.
            isolineDecimalsNumberTB.Text = Draw.IsolinesDraw.NumberOfDecimals + "";

            faceNumberingOffsetXTB.Text = DtmObject.FaceNumberingOffsetX.ToStringInvariant();
            faceNumberingOffsetYTB.Text = DtmObject.FaceNumberingOffsetY.ToStringInvariant();

            trianglePrefixTB.Text = DtmObject.TriangleMarkingPrefix + "";
            triangleSufixTB.Text = DtmObject.TriangleMarkingSufix + "";

            triangleTextSizeTB.Text = DtmObject.TriangleMarkingTextSize.ToStringInvariant();
            triangleDecimalsNumberTB.Text = DtmObject.TriangleMarkingDecimalNumber + "";

            triangleOffsetXTB.Text = DtmObject.TriangleOffsetX.ToStringInvariant();
            triangleOffsetYTB.Text = DtmObject.TriangleOffsetY.ToStringInvariant();

            // Exactly one of the two radio buttons is set from the stored flag.
            // CheckTriangleMarkingFields later reads back only triangle3dRB.
            if (DtmObject.IsTriangleMarking3D) triangle3dRB.Checked = true;
            else triangle2dRB.Checked = true;

            // Closing the window by its title bar skips every handler, so this default makes that
            // path count as cancel.
            Operation = 0;  
        }

        private void pointNumberingBtn_Click(object sender, EventArgs e)
        {
            // Validation comes before the code is set, so a rejected field keeps the dialog open
            // for correction.
            if (!CheckDtmMarkingFields()) return;

            Operation = 1;
            Close();
        }

        private void faceNumberingBtn_Click(object sender, EventArgs e)
        {
            if (!CheckDtmMarkingFields()) return;

            Operation = 2;
            Close();
        }

        private void markPointBtn_Click(object sender, EventArgs e)
        {
            if (!CheckIsolineFields()) return;

            Operation = 3;
            Close();
        }

        private void markLineBtn_Click(object sender, EventArgs e)
        {
            if (!CheckIsolineFields()) return;

            Operation = 4;
            Close();
        }

        /// <summary>
        /// Parses text size, then decimal count, and stops at the first failure. A valid size is
        /// stored even when the decimal count then fails.
        /// </summary>
        private bool CheckIsolineFields()
        {
            double v;

            if (!DoubleHelper.TryParseDoubleInvariant(isolineTextSizeTB.Text, out v))
            {
                MessageBox.Show("Wert ist keine Zahl - Isoline Text size!");
                return false;
            }
            else
            {
                Draw.IsolinesDraw.TextSize = v;
            }

            int i;

            if (!int.TryParse(isolineDecimalsNumberTB.Text, out i))
            {
                MessageBox.Show("Wert ist keine Zahl - Decimals number!");
                return false;
            }
            else
            {
                // Inclusive range check: "8" is accepted, while "9" or "-1" is rejected after
                // parsing succeeded.
                if(i < 0 || i > 8)
                {
                    MessageBox.Show("Decimals number must be between 0 and 8!");
                    return false;
                }

                Draw.IsolinesDraw.NumberOfDecimals = i;
            }

            return true;
        }

        /// <summary>
        /// Checks point text size, face text size, X offset and Y offset in that order. Each value
        /// is written as it passes, so a bad Y offset leaves the other three already stored.
        /// </summary>
        private bool CheckDtmMarkingFields()
        {
            double v;
            string str = pointNumTextSizeTB.Text;

            if (!DoubleHelper.TryParseDoubleInvariant(str, out v))
            {
                MessageBox.Show("Wert ist keine Zahl - Point Text size!");
                return false;
            }
            else
            {
                DtmObject.PointNumberingTextSize = v;
            }

            str = faceNumTextSizeTB.Text;
            if (!DoubleHelper.TryParseDoubleInvariant(str, out v))
            {
                MessageBox.Show("Wert ist keine Zahl - Face Text size!");
                return false;
            }
            else
            {
                DtmObject.FaceNumberingTextSize = v;
            }

            str = faceNumberingOffsetXTB.Text;
            if (!DoubleHelper.TryParseDoubleInvariant(str, out v))
            {
                MessageBox.Show("Wert ist keine Zahl -!");
                return false;
            }
            else
            {
                DtmObject.FaceNumberingOffsetX = v;
            }
            str = faceNumberingOffsetYTB.Text;
            if (!DoubleHelper.TryParseDoubleInvariant(str, out v))
            {
                MessageBox.Show("Wert ist keine Zahl -!");
                return false;
            }
            else
            {
                DtmObject.FaceNumberingOffsetY = v;
            }
            return true;
        }

        /// <summary>
        /// Same pattern as the other checks, with text size, decimals (0 to 8), prefix/suffix and
        /// offsets. It ends with the 2D/3D choice, which is stored only if every numeric field
        /// passed.
        /// </summary>
        private bool CheckTriangleMarkingFields()
        {
            double v;
            string str = triangleTextSizeTB.Text;

            if (!DoubleHelper.TryParseDoubleInvariant(str, out v))
            {
                MessageBox.Show("Wert ist keine Zahl - Point Text size!");
                return false;
            }
            else
            {
                DtmObject.TriangleMarkingTextSize = v;
            }

            int i;

            if (!int.TryParse(triangleDecimalsNumberTB.Text, out i))
            {
                MessageBox.Show("Wert ist keine Zahl - Decimals number!");
                return false;
            }
            else
            {
                if (i < 0 || i > 8)
                {
                    MessageBox.Show("Decimals number must be between 0 and 8!");
                    return false;
                }
                DtmObject.TriangleMarkingDecimalNumber = i;
            }

            // Prefix and suffix take any text, including empty, without checks. They are stored
            // only after size and decimals pass, but before the offsets are tested.
            DtmObject.TriangleMarkingPrefix = trianglePrefixTB.Text;
            DtmObject.TriangleMarkingSufix = triangleSufixTB.Text;

            str = triangleOffsetXTB.Text;
            if (!DoubleHelper.TryParseDoubleInvariant(str, out v))
            {
                MessageBox.Show("Wert ist keine Zahl -!");
                return false;
            }
            else
            {
                DtmObject.TriangleOffsetX = v;
            }

            str = triangleOffsetYTB.Text;
            if (!DoubleHelper.TryParseDoubleInvariant(str, out v))
            {
                MessageBox.Show("Wert ist keine Zahl -!");
                return false;
            }
            else
            {
                DtmObject.TriangleOffsetY = v;
            }

            if (triangle3dRB.Checked) DtmObject.IsTriangleMarking3D = true;
            else DtmObject.IsTriangleMarking3D = false;

            return true;
        }

        /// <summary>
        /// Resets the code explicitly, so the caller sees 0 even though no settings were validated
        /// or saved.
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            Operation = 0;
            Close();
        }

        /// <summary>
        /// Side length and area share one validation, so both apply the same triangle settings
        /// before closing.
        /// </summary>
        private void triangleSideLengthBtn_Click(object sender, EventArgs e)
        {
            if (!CheckTriangleMarkingFields()) return;

            Operation = 5;
            Close();
        }

        private void triangleAreaBtn_Click(object sender, EventArgs e)
        {
            if (!CheckTriangleMarkingFields()) return;

            Operation = 6;
            Close();
        }
    }
}
