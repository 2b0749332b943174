/*
 * Lets the user pick one labelling action for the DTM named in the heading and set its options.
 * The constructor fills the text boxes from static settings held on DtmObject and IsolinesDraw.
 * Each action button checks its own group of fields and writes each parsed value back to those
 * statics. Only when every field in the group passes does it store the chosen MarkDialogOperation
 * and close the form. The caller reads Operation, and for the middle-height action
 * TriangleMiddleHeightSecondDtm, after the dialog has closed.
 */
using DTM.DTM.Views;
using System;
using System.Windows.Forms;
using DTM.Draw;
using System.Linq;

namespace DTM
{
    public partial class MarkDialog : Form
    {
        /// <summary>
        /// Assigned only by the middle-height button, just before the form closes; every other path
        /// leaves it at its default of null.
        /// </summary>
        public string TriangleMiddleHeightSecondDtm;
        /// <summary>
        /// Result of the dialog for the caller. It stays None when the form is closed by Schliessen
        /// or by the window's own close box, so None means that nothing should be drawn.
        /// </summary>
        public MarkDialogOperation Operation;
        /// <summary>
        /// mainDtm is used only for the heading label.
        /// </summary>
        public MarkDialog( string  mainDtm)
        {
            InitializeComponent();

            dtmNameLbl.Text = "Horizont: "+ mainDtm;
            // Doubles are written with ToStringInvariant so that TryParseDoubleInvariant in the
            // Check methods can read the same text back unchanged.
            pointNumTextSizeTB.Text = DtmObject.PointNumberingTextSize.ToStringInvariant();
            faceNumTextSizeTB.Text = DtmObject.FaceNumberingTextSize.ToStringInvariant();
            isolineTextSizeTB.Text = IsolinesDraw.TextSize.ToStringInvariant();
            isolineDecimalsNumberTB.Text = IsolinesDraw.NumberOfDecimals.ToString();
            faceNumberingOffsetXTB.Text = DtmObject.FaceNumberingOffsetX.ToStringInvariant();
            faceNumberingOffsetYTB.Text = DtmObject.FaceNumberingOffsetY.ToStringInvariant();
            trianglePrefixTB.Text = DtmObject.TriangleMarkingPrefix;
            triangleSufixTB.Text = DtmObject.TriangleMarkingSufix;
            triangleTextSizeTB.Text = DtmObject.TriangleMarkingTextSize.ToStringInvariant();
            triangleDecimalsNumberTB.Text = DtmObject.TriangleMarkingDecimalNumber.ToString();
            triangleOffsetXTB.Text = DtmObject.TriangleOffsetX.ToStringInvariant();
            triangleOffsetYTB.Text = DtmObject.TriangleOffsetY.ToStringInvariant();
            // Setting Checked here fires the CheckedChanged handlers wired in InitializeComponent,
            // so the slope-text button starts disabled when the stored mode is 2D.
            if(DtmObject.IsTriangleMarking3D)
            {
                triangle3dRB.Checked = true;
            }
            else
            {
                triangle2dRB.Checked = true;
            }
            Operation = MarkDialogOperation.None;
        }

        /// <summary>
        /// Checks both the point and the face fields before numbering, although only the point size
        /// is used by this button.
        /// </summary>
        private void pointNumberingBtn_Click(object sender, EventArgs e)
        {
            if (!CheckDtmMarkingFields()) { return; }
            Operation = MarkDialogOperation.PointNumbering;
            Close();
        }

        private void faceNumberingBtn_Click(object sender, EventArgs e)
        {
            if (!CheckDtmMarkingFields()) { return; }
            Operation = MarkDialogOperation.FaceNumbering;
            Close();
        }

        private void markPointBtn_Click(object sender, EventArgs e)
        {
            if (!CheckIsolineFields()) { return; }
            Operation = MarkDialogOperation.MarkPoint;
            Close();
        }

        private void markLineBtn_Click(object sender, EventArgs e)
        {
            if (!CheckIsolineFields()) { return; }
            Operation = MarkDialogOperation.MarkLine;
            Close();
        }

        /// <summary>
        /// Stops at the first bad field, but any value already parsed has been stored. Example: a
        /// size of "2.5" with decimals "9" sets TextSize to 2.5, leaves NumberOfDecimals unchanged
        /// and returns false.
        /// </summary>
        private bool CheckIsolineFields()
        {
            if (!DoubleHelper.TryParseDoubleInvariant(isolineTextSizeTB.Text, out var size))
            {
                MessageBox.Show("Wert ist keine Zahl - Isoline Text size!");
                return false;
            }
            IsolinesDraw.TextSize = size;
            // Decimals are read with int.TryParse, which matches the plain ToString used in the
            // constructor.
            if(!int.TryParse(isolineDecimalsNumberTB.Text, out var num))
            {
                MessageBox.Show("Wert ist keine Zahl - Decimals number!");
                return false;
            }
            else if (num < 0 || num > 8)
            {
                MessageBox.Show("Decimals number must be between 0 and 8!");
                return false;
            }
            else
            {
                IsolinesDraw.NumberOfDecimals = num;
            }

            return true;
        }
        /// <summary>
        /// Parses and stores the two text sizes, then the X offset, then the Y offset. Each value
        /// is stored as soon as it parses, and the method returns false at the first one that does
        /// not.
        /// </summary>
        private bool CheckDtmMarkingFields()
        {
            if (!DoubleHelper.TryParseDoubleInvariant(pointNumTextSizeTB.Text, out var size))
            {
                MessageBox.Show("Wert ist keine Zahl - Point Text size!");
                return false;
            }
            DtmObject.PointNumberingTextSize = size;

            if (!DoubleHelper.TryParseDoubleInvariant(faceNumTextSizeTB.Text, out var faceSize))
            {
                MessageBox.Show("Wert ist keine Zahl - Face Text size!");
                return false;
            }
            DtmObject.FaceNumberingTextSize = faceSize;

            if (!DoubleHelper.TryParseDoubleInvariant(faceNumberingOffsetXTB.Text, out var offset))
            {
                MessageBox.Show("Wert ist keine Zahl -!");
                return false;
            }
            DtmObject.FaceNumberingOffsetX = offset;

            if (!DoubleHelper.TryParseDoubleInvariant(faceNumberingOffsetYTB.Text, out var offsety))
            {
                MessageBox.Show("Wert ist keine Zahl -!");
                return false;
            }
            DtmObject.FaceNumberingOffsetY = offsety;

            return true;
        }
        /// <summary>
        /// Stores settings in this order: text size, decimals (0 to 8), prefix and suffix, X and Y
        /// offsets, and last the 2D or 3D flag. If the X offset fails, the prefix and suffix are
        /// already stored but the 3D flag is not.
        /// </summary>
        private bool CheckTriangleMarkingFields()
        {
            if (!DoubleHelper.TryParseDoubleInvariant(triangleTextSizeTB.Text, out var size))
            {
                MessageBox.Show("Wert ist keine Zahl - Point Text size!");
                return false;
            }
            DtmObject.TriangleMarkingTextSize = size;

            if (!int.TryParse(triangleDecimalsNumberTB.Text, out var num))
            {
                MessageBox.Show("Wert ist keine Zahl - Decimals number!");
                return false;
            }
            else if(num < 0 || num > 8)
            {
                MessageBox.Show("Decimals number must be between 0 and 8!");
                return false;
            }
            else
            {
                DtmObject.TriangleMarkingDecimalNumber = num;
            }
                        
            // Prefix and suffix are taken as typed, with no check, and an empty box is accepted.
            DtmObject.TriangleMarkingPrefix = trianglePrefixTB.Text;            
            DtmObject.TriangleMarkingSufix = triangleSufixTB.Text;

            if (!DoubleHelper.TryParseDoubleInvariant(triangleOffsetXTB.Text, out var offset))
            {
                MessageBox.Show("Wert ist keine Zahl -!");
                return false;
            }
            DtmObject.TriangleOffsetX = offset;

            if (!DoubleHelper.TryParseDoubleInvariant(triangleOffsetYTB.Text, out var offsety))
            {
                MessageBox.Show("Wert ist keine Zahl -!");
                return false;
            }
            DtmObject.TriangleOffsetY = offsety;

            // The flag is stored only after all of the numeric fields have passed.
            if (triangle3dRB.Checked)
            {
                DtmObject.IsTriangleMarking3D = true;
            }
            else
            {
                DtmObject.IsTriangleMarking3D = false;
            }
            return true;
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            // Sets None explicitly, so the caller gets no action even if Operation held another
            // value earlier.
            Operation = MarkDialogOperation.None;
            Close();
        }

        private void triangleSideLengthBtn_Click(object sender, EventArgs e)
        {
            if (!CheckTriangleMarkingFields()) { return; }
            Operation = MarkDialogOperation.TriangleSideLength;
            Close();
        }

        private void triangleAreaBtn_Click(object sender, EventArgs e)
        {
            if (!CheckTriangleMarkingFields()) { return; }
            Operation = MarkDialogOperation.TriangleArea;
            Close();
        }

        private void triangle2dRB_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio handlers read triangle3dRB, so the result is the same whichever one
            // fires. Only the slope-text button depends on 3D mode; the slope-colour button stays
            // enabled.
            triangleSlopeTextBtn.Enabled = triangle3dRB.Checked;
        }

        private void triangle3dRB_CheckedChanged(object sender, EventArgs e)
        {
            triangleSlopeTextBtn.Enabled = triangle3dRB.Checked;
        }

        private void triangleSlopeBtn_Click(object sender, EventArgs e)
        {
            if (!CheckTriangleMarkingFields()) { return; }
            Operation = MarkDialogOperation.TriangleSlopeText;
            Close();
        }

        private void triangleSlopeColorBtn_Click(object sender, EventArgs e)
        {
            if (!CheckTriangleMarkingFields()) { return; }
            Operation = MarkDialogOperation.TriangleSlopeColor;
            Close();
        }

        /// <summary>
        /// Runs three checks in order: it validates and stores the triangle fields, it requires at
        /// least two DTMs in DtmManager, and it asks for the second DTM in a modal SelectSecondDtm
        /// form.
        /// </summary>
        private void buttonTriangleMiddleHeight_Click(object sender, EventArgs e)
        {
            if (!CheckTriangleMarkingFields()) { return; }
            if (DtmManager.Instance.GetDtmListInfo().Count < 2)
            {
                MessageBox.Show("You need second DTM!");
                return;
            }
            var selectForm = new SelectSecondDtm();
            // If the selection is not confirmed, this dialog stays open with Operation unchanged,
            // but the triangle settings checked above have already been saved.
            if (selectForm.ShowDialog() != DialogResult.OK) return;

            // The name is stored before Operation is set, so the caller has it as soon as it sees
            // TriangleMiddleHeight.
            TriangleMiddleHeightSecondDtm = selectForm.SecondDtmName;

            Operation = MarkDialogOperation.TriangleMiddleHeight;
            Close();
        }
    }
}
