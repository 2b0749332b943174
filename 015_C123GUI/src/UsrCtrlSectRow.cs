using System.Collections;
using System.Windows.Forms;
using Interop.C123YardXRXLib;

namespace C123GUI
{
	public partial class UsrCtrlSectRow : UserControl
	{
		private Co123SectTableRow _itfRow;
		private Co123Sect _itfSect;
		public ArrayList _strRows;
		/// <summary>
		/// Matches the last cmbDecimals entry: the list index equals the decimal count, e.g. index
		/// 3 is "0.000".
		/// </summary>
		private const short MAX_PRECISION = 8;
		/// <summary>
		/// Each edge is its own bit so edges combine by OR, e.g. top plus left gives 5; ALL is a
		/// separate bit 16, not 15.
		/// </summary>
		private const short BORDER_STYLE_TOP = 1;
		private const short BORDER_STYLE_BOTTOM = 2;
		private const short BORDER_STYLE_LEFT = 4;
		private const short BORDER_STYLE_RIGHT = 8;
		private const short BORDER_STYLE_ALL = 16;
		private C123SECTOPT _Opt;
		public UsrCtrlSectRow()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();

			// Initialisierungen nach dem Aufruf InitializeComponent() vornehmen

			_strRows = null;
		}

		public void Initialize(ref C123SECTOPT opt)
		{
			_Opt = opt;
			_itfRow = (Co123SectTableRow) _Opt.IRow;
			_itfSect = (Co123Sect) _Opt.ISect;
		}

		private void EnableTitle(bool bEnable)
		{
			if (!bEnable)
			{
				txtTitle.Text = "";
				txtTitle.BackColor = System.Drawing.SystemColors.Window;
			}
			lblTitle.Enabled = bEnable;
			txtTitle.Enabled = bEnable;
		}

		private void EnableOthers(bool bEnable)
		{
			if (!bEnable)
			{
				txtRowHeight.Text = "";
				// Index -1 clears the selection; a DropDownList cannot take empty text instead.
				cmbDecimals.SelectedIndex = -1;
				chkRowFrameTop.Checked = false;
				chkRowFrameBottom.Checked = false;
				chkRowFrameLeft.Checked = false;
				chkRowFrameRight.Checked = false;
				txtRowHeight.BackColor = System.Drawing.SystemColors.Window;
				cmbDecimals.BackColor = System.Drawing.SystemColors.Window;
			}
			lblRowHeight.Enabled = bEnable;
			txtRowHeight.Enabled = bEnable;
			lblDecimals.Enabled = bEnable;
			cmbDecimals.Enabled = bEnable;
			chkRowFrameTop.Enabled = bEnable;
			chkRowFrameBottom.Enabled = bEnable;
			chkRowFrameLeft.Enabled = bEnable;
			chkRowFrameRight.Enabled = bEnable;
			lblFrame.Enabled = bEnable;
		}
	}
}
