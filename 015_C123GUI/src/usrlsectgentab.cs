/*
 * Tab of section options: Initialize keeps the options, takes their ISect interface and hands the
 * options to three child controls. The event handlers then write edits straight into ISect, so
 * Initialize must run before any of them fires. The display checkbox enables or disables the
 * gradient's end-marker and overlength controls, and the button calls ISect.Update.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace C123GUI
{
	// Benutzer-Control für die Längenschnitte
	public partial class UsrLSectGenTab : UserControl
	{
		public UsrLSectGenTab()
		{
			InitializeComponent();
		}
		private C123SECTOPT _Opt;
		private Interop.C123YardXRXLib.Co123Sect _itfSect;

		public void Initialize(ref C123SECTOPT opt)
		{
			//### Referenz auf die Optionen des Controls
			_Opt = opt;
			//### Schnittstelle der Längenschnittoptionen referenzieren
			_itfSect = (Interop.C123YardXRXLib.Co123Sect)(object)_Opt.ISect;

			//## Initial alle Controls
			usrRefHeight.Initialize(ref _Opt);
			usrVisibiltyMargins.Initialize(ref _Opt);
			usrTableExtensions.Initialize(ref _Opt);

		}

		/// <summary>
		/// Switches the two end-marker checkboxes and both overlength labels and text boxes
		/// together. The display checkbox and the update button stay enabled. Always returns null.
		/// </summary>
		public object LSGradientToggleGradientControls(bool bEnabled)
		{
			this.chkGradientDrawLeftCloser.Enabled = bEnabled;
			this.chkGradientDrawRightCloser.Enabled = bEnabled;
			this.lblGradientLeftPlusLength.Enabled = bEnabled;
			this.lblGradientRightPlusLength.Enabled = bEnabled;
			this.txtGradientLeftPlusLength.Enabled = bEnabled;
			this.txtGradientRightPlusLength.Enabled = bEnabled;
			return null;
		}

		private void btnGradientUpdateUserPoly_Click(object sender, EventArgs e)
		{
			this.LSGradientUpdateUserPoly();
		}

		private void chkGradientDraw_CheckedChanged(object sender, EventArgs e)
		{
			this.LSGradientToggleGradientControls(chkGradientDraw.Checked);
		}

        private void txtAxisDescTextHeight_Leave(object sender, EventArgs e)
        {
            try
            {
                
                double dTxtHeigth = Convert.ToDouble(this.txtAxisDescTextHeight.Text);
                _Opt.ISect.AxisDescriptionTextHeight = dTxtHeigth;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
               
                // On bad input the box reverts to the stored value with two decimals, e.g. 2.5
                // becomes "2.50".
                this.txtAxisDescTextHeight.Text = _Opt.ISect.AxisDescriptionTextHeight.ToString("#0.00");
                ProjectData.ClearProjectError();
            }
        }

        private void chkHasDescriptionAxis_CheckedChanged(object sender, EventArgs e)
        {
            this.txtAxisDescTextHeight.Enabled = this.chkHasDescriptionAxis.Checked;
            // Stores -1 when checked and 0 when unchecked, which is the VB-style boolean.
            _Opt.ISect.HasAxisDescription = -((this.chkHasDescriptionAxis.Checked) ? 1 : 0);
        }
		/// <summary>Redraws the section with the gradient settings of the tab (draw, end markers, overlengths).</summary>
		public object LSGradientUpdateUserPoly()
		{
			_Opt.ISect.Update();
			return null;
		}
    }
}
