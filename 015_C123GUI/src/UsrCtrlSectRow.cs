/*
 * Edits the title, height, decimal precision and frame lines of one or more section table rows
 * through the row interface taken from the options struct. Initialize must run first, since
 * DisplayData and StoreData use _itfRow without a null check. DisplayData fills the fields from
 * the first row in the list and keeps the list, and StoreData writes the fields back to every row
 * in it. The four frame checkboxes map to a bit mask in which 16 stands for all sides.
 */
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
		/// Highest index of the nine cmbDecimals entries, so a clamped precision is always a valid
		/// SelectedIndex.
		/// </summary>
		private const short MAX_PRECISION = 8;
		private const short BORDER_STYLE_TOP = 1;
		private const short BORDER_STYLE_BOTTOM = 2;
		private const short BORDER_STYLE_LEFT = 4;
		private const short BORDER_STYLE_RIGHT = 8;
		/// <summary>
		/// A flag of its own, not 1|2|4|8; DisplayData reads it as all four sides.
		/// </summary>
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

		/// <summary>
		/// When disabling, the fields are also cleared so no values from a previous selection stay
		/// visible.
		/// </summary>
		private void EnableOthers(bool bEnable)
		{
			if (!bEnable)
			{
				txtRowHeight.Text = "";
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
		/// <summary>
		/// Shows the rows (names) for editing: one row with its title; several with the first one's
		/// height, decimals and frame, applied to all; none disables the fields.
		/// </summary>
		public void DisplayData(ref ArrayList strRows)
		{
			_strRows = strRows;
			bool bAny = strRows != null && strRows.Count > 0;
			// The title is editable only for a single row, because one title written to several
			// rows would overwrite each description.
			EnableTitle(bAny && strRows.Count == 1);
			EnableOthers(bAny);
			if (!bAny)
				return;
			_itfRow.SetTableRow((string)strRows[0]);
			if (strRows.Count == 1)
				txtTitle.Text = _itfRow.Description;
			txtRowHeight.Text = _itfRow.Height.ToString(C123SECTOPT.CoordFormat);
			// A precision of 10 gives Min(10, 8) = 8, the "0.00000000" entry.
			cmbDecimals.SelectedIndex = System.Math.Min((int)_itfRow.Precision, MAX_PRECISION);
			short style = _itfRow.BorderStyle;
			bool bAll = (style & BORDER_STYLE_ALL) != 0;
			chkRowFrameTop.Checked = bAll || (style & BORDER_STYLE_TOP) != 0;
			chkRowFrameBottom.Checked = bAll || (style & BORDER_STYLE_BOTTOM) != 0;
			chkRowFrameLeft.Checked = bAll || (style & BORDER_STYLE_LEFT) != 0;
			chkRowFrameRight.Checked = bAll || (style & BORDER_STYLE_RIGHT) != 0;
		}

		/// <summary>Writes the fields back to the rows shown.</summary>
		public void StoreData()
		{
			if (_strRows == null || _strRows.Count == 0)
				return;
			short style = 0;
			if (chkRowFrameTop.Checked) style |= BORDER_STYLE_TOP;
			if (chkRowFrameBottom.Checked) style |= BORDER_STYLE_BOTTOM;
			if (chkRowFrameLeft.Checked) style |= BORDER_STYLE_LEFT;
			if (chkRowFrameRight.Checked) style |= BORDER_STYLE_RIGHT;
			// All four checked gives 1|2|4|8 = 15, which is stored as 16 instead.
			if (style == (BORDER_STYLE_TOP | BORDER_STYLE_BOTTOM | BORDER_STYLE_LEFT | BORDER_STYLE_RIGHT))
				style = BORDER_STYLE_ALL;
			foreach (string strRow in _strRows)
			{
				_itfRow.SetTableRow(strRow);
				if (_strRows.Count == 1)
					_itfRow.Description = txtTitle.Text;
				_itfRow.Height = Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(txtRowHeight.Text);
				// -1 means nothing is selected, and each row then keeps its precision.
				if (cmbDecimals.SelectedIndex >= 0)
					_itfRow.Precision = (short)cmbDecimals.SelectedIndex;
				_itfRow.BorderStyle = style;
			}
		}
	}
}
