/*
 * Implements a combo box whose drop-down list is a two-column DataGridView shown inside a
 * PopUpForm, with the closed state painted as a button with an arrow and the selected text.
 * Setting DataSource fills the grid from the table's first two columns and sizes it to the widest
 * row. A mouse press toggles the popup, which is widened to at least the control's width and
 * preselects the row matching Value. Clicking a row stores its first-column text in Value and
 * raises ValueChanged. Losing focus while the mouse is outside the control closes the popup and
 * raises DropDownClosed.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Inventory.View.ComboBoxCustom {
	public class DataGridViewComboBoxCustom : UserControl {
		public string Value { get; set; }

		public event EventHandler ValueChanged;

		protected virtual void OnValueChanged(EventArgs e) {
			if(ValueChanged != null)
				ValueChanged(this, e);
		}

		public event EventHandler DropDownClosed;

		private void OnDropDownClosed(EventArgs e) {
			if(DropDownClosed != null)
				DropDownClosed(this, e);
		}

		/// <summary>
		/// Makes the first row whose first cell equals Value the current cell; with an empty Value,
		/// no rows or no match, the current cell stays as it was.
		/// </summary>
		private void selectItemIfExists() {
			if(!string.IsNullOrEmpty(Value) && dataGridView != null &&
				dataGridView.Rows.Count != 0) {
				foreach(DataGridViewRow row in dataGridView.Rows) {
					if((string)row.Cells[0].Value == Value) {
						dataGridView.CurrentCell = row.Cells[0];
						break;
					}
				}
			}
		}

		/// <summary>
		/// Cell painting reads text from this table by row and column index rather than from the
		/// grid cells, so grid rows must stay in the table's row order.
		/// </summary>
		private DataTable __DataSource;

		public DataTable DataSource {
			get { return __DataSource; }
			// Needs a non-null table; existing grid rows are discarded before refilling.
			set {
				__DataSource = value;
				dataGridView.Rows.Clear();

				int columnsCount = value.Columns.Count;
				foreach(DataRow row in value.Rows) {
					// A non-string cell, such as a numeric id, becomes null through the as cast
					// and shows as no text.
					string id = row[0] as string;
					string label = columnsCount > 1 ? row[1] as string : "";
					dataGridView.Rows.Add(id, label);
				}

				// pomiar szerokości najdłuższego elementu listy
				int maxWidth = 0;
				// Sums the measured widths of both cells per row and keeps the largest, truncated;
				// for example 30.4 + 60.9 gives 91, so the grid becomes 96 px wide.
				using(Graphics g = dataGridView.CreateGraphics()) {
					string label;
					SizeF size;

					foreach(DataGridViewRow row in dataGridView.Rows) {
						double rowWidth = 0;
						label = (string)row.Cells[0].Value;
						size = g.MeasureString(label, dataGridView.DefaultCellStyle.Font);
						rowWidth += size.Width;

						if(columnsCount > 1) {
							label = (string)row.Cells[1].Value;
							size = g.MeasureString(label, dataGridView.DefaultCellStyle.Font);
							rowWidth += size.Width;
						}

						int rowWidthInt = (int)rowWidth;
						if(rowWidthInt > maxWidth)
							maxWidth = rowWidthInt;
					}
				}
				dataGridView.Width = maxWidth + 5;

				// Height fits every row exactly, for example 5 rows at 16 px give 80 px.
				dataGridView.Height = dataGridView.Rows.Count * dataGridView.RowTemplate.Height;
			}
		}

		/// <summary>
		/// Lets the grid's LostFocus handler skip closing when the click is on the control itself,
		/// so OnMouseDown's toggle does the closing instead of a close followed by a reopen.
		/// </summary>
		public bool IsMouseInComboBox { get; private set; }

		private PopUpForm form;

		/// <summary>
		/// The popup counts as open exactly while form is non-null; closeDropDown resets it.
		/// </summary>
		public bool IsDropDownActive {
			get { return form != null; }
		}

		public DataGridViewComboBoxCustom() {
			MinimumSize = new Size(20, 15);
			Value = "";
			IsMouseInComboBox = false;
			initializeDataGridView();
			MouseEnter += (e1, e2) => IsMouseInComboBox = true;
			MouseLeave += (e1, e2) => IsMouseInComboBox = false;
			// Repaints on resize because OnPaint lays out the button and arrow from the current
			// size.
			Resize += (e1, e2) => Refresh();
		}

		private DataGridView dataGridView;

		private void initializeDataGridView() {
			dataGridView = new DataGridView() {
				AllowUserToAddRows = false,
				AllowUserToDeleteRows = false,
				AllowUserToOrderColumns = false,
				AllowUserToResizeColumns = false,
				AllowUserToResizeRows = false,
				MultiSelect = false, // zezwolenie na wybranie wielu wierszy?
				SelectionMode = DataGridViewSelectionMode.FullRowSelect,
				RowHeadersVisible = false, // whether to display the leftmost marker column
				ColumnHeadersVisible = false,
				BorderStyle = BorderStyle.None,
				CellBorderStyle = DataGridViewCellBorderStyle.None,
				BackgroundColor = Color.Red,
			};

			// colummns
			var iCol = new DataGridViewTextBoxColumn();
			iCol.Name = "C1";
			// The first column sizes to its contents and the second fills the remaining width.
			iCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			iCol.Width = 50;
			iCol.ToolTipText = null;
			dataGridView.Columns.Add(iCol);
			iCol = new DataGridViewTextBoxColumn();
			iCol.Name = "C2";
			iCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			iCol.ToolTipText = null;
			dataGridView.Columns.Add(iCol);

			// cells
			dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			// Moving the current cell on hover makes the highlight follow the mouse, since
			// CellPainting colours rows by the current cell's row.
			dataGridView.CellMouseEnter += (e1,e2) => {
				dataGridView.CurrentCell = dataGridView[e2.ColumnIndex, e2.RowIndex];
			};

			// style
			dataGridView.RowTemplate.Height = 16;
			dataGridView.DefaultCellStyle.Font = new Font(DefaultFont.FontFamily, 13, GraphicsUnit.Pixel);

			// Before any DataSource is set, the grid shows ten empty rows, 160 px high; the
			// DataSource setter clears them.
			dataGridView.Height = 10 * dataGridView.RowTemplate.Height;
			dataGridView.RowCount = 10;

			dataGridView.CellClick += (e1, e2) => {
				// Takes the first column's text whichever column was clicked.
				Value = (string)dataGridView[0, e2.RowIndex].Value;
				OnValueChanged(new EventArgs());

				dataGridView.Parent.Focus(); // for the purpose of automatic focus lost
				Refresh();
			};

			// A focus loss that happens while the mouse is over the control is ignored here.
			dataGridView.LostFocus += (e1, e2) => {
				if(IsDropDownActive && !IsMouseInComboBox) {
					closeDropDown(DateTime.Now.Second.ToString() + " Form closed by lost focus");
				}
			};

			dataGridView.CellPainting += dataGridView_CellPainting;
		}

		/// <summary>
		/// Replaces default cell drawing, as Handled is set to true. The first column gets the
		/// selection background and white text on the current row, black otherwise. The second
		/// column never gets the selection background; its text is black on the current row and
		/// light gray elsewhere. Without a DataSource only the background is drawn.
		/// </summary>
		private void dataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
			if(DataSource != null) {
				var textRenderingHint = e.Graphics.TextRenderingHint;

				// row value
				string visibleValue = DataSource.Columns.Count > e.ColumnIndex ? DataSource.Rows[e.RowIndex][e.ColumnIndex] as string : "";
				var visibleValueLocation = new PointF(e.CellBounds.X, e.CellBounds.Y);
				var visibleValueFont = dataGridView.DefaultCellStyle.Font;

				// czcionki są cienkie - na cleartype'a są pogrubione
				e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

				// jeśli row jest zaznaczona
				bool isCurrent = dataGridView.CurrentCell.RowIndex == e.RowIndex;

				// column value
				if(e.ColumnIndex == 0) {
					e.PaintBackground(e.CellBounds, true);
					var currentColor = isCurrent ? Color.White : Color.Black;
					e.Graphics.DrawString(visibleValue,
						visibleValueFont,
						new SolidBrush(currentColor),
						visibleValueLocation);
				} else {
					e.PaintBackground(e.CellBounds, false);
					var currentColor = isCurrent ? Color.Black : Color.LightGray;
					e.Graphics.DrawString(visibleValue,
						visibleValueFont,
						new SolidBrush(currentColor),
						visibleValueLocation);
				}

				// Restores the caller's rendering hint so later drawing on the same Graphics is
				// unaffected.
				e.Graphics.TextRenderingHint = textRenderingHint;
			} else {
				e.PaintBackground(e.CellBounds, true);
			}
			e.Handled = true;
		}

		/// <summary>
		/// Opens or closes the popup and always repaints, so the button switches between pressed
		/// and normal.
		/// </summary>
		public void toggleDropDown() {
			if(IsDropDownActive) {
				closeDropDown(DateTime.Now.Second.ToString() + " Form closed by combobox click");
			} else {
				form = new PopUpForm(dataGridView);
				Debug.WriteLine(DateTime.Now.Second.ToString() + " Form created");

				// For example a 120 px control with a 96 px list widens the list to 117 px.
				if(dataGridView.Width < Width - 3) // width of the list cannot be smaller than of the combo box
					dataGridView.Width = Width - 3;
				selectItemIfExists();

				// Places the popup in screen coordinates 1 px in from the left edge and 1 px above
				// the bottom edge of the control.
				form.PerformDropDown(PointToScreen(new Point(1, Height - 1)), this);
			}
			Refresh();
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			toggleDropDown();
		}

		/// <summary>
		/// Requires an open popup. form is cleared before DropDownClosed is raised, so handlers
		/// already see IsDropDownActive as false. The repaint then shows the unpressed button.
		/// </summary>
		private void closeDropDown(string logMessage = "") {
			Debug.WriteLine(logMessage);
			form.Close();
			form = null;
			OnDropDownClosed(new EventArgs());
			Refresh();
		}

		/// <summary>
		/// Draws the closed, unpressed look into e.ClipRectangle without needing an instance. The
		/// arrow sits at the right edge, one scroll-bar width wide, and the text is centred in the
		/// area left of it. Empty or null text draws only the button.
		/// </summary>
		public static void Paint(PaintEventArgs e, string value, Font font) {
			var rect = e.ClipRectangle;
			ComboBoxState state = ComboBoxState.Normal;
			PushButtonState pState = PushButtonState.Normal;
			ButtonRenderer.DrawButton(e.Graphics, rect, pState);
			var arrowRect = new Rectangle(
				rect.X + rect.Width - SystemInformation.VerticalScrollBarWidth,
				rect.Y + 1,
				SystemInformation.VerticalScrollBarWidth,
				rect.Height - 2);
			// Without visual styles (Mono) the renderer throws: the classic combo button is drawn.
			if (ComboBoxRenderer.IsSupported) ComboBoxRenderer.DrawDropDownButton(e.Graphics, arrowRect, state);
			else ControlPaint.DrawComboButton(e.Graphics, arrowRect, ButtonState.Normal);

			if(!string.IsNullOrEmpty(value)) {
				// show value
				var textRenderingHint = e.Graphics.TextRenderingHint;

				var visibleValueBounds = new Rectangle(
					rect.X,
					rect.Y,
					rect.Width - SystemInformation.VerticalScrollBarWidth,
					rect.Height);
				var visibleValueCustomStyle = new StringFormat(StringFormat.GenericDefault) {
					Alignment = StringAlignment.Center,
					LineAlignment = StringAlignment.Center
				};

				// czcionki są cienkie - na cleartype'a są pogrubione
				e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
				e.Graphics.DrawString(value,
					font,
					new SolidBrush(Color.Black),
					visibleValueBounds,
					visibleValueCustomStyle);

				e.Graphics.TextRenderingHint = textRenderingHint;
			}
		}

		/// <summary>
		/// Draws the button and arrow pressed while the popup is open. The text uses the grid's
		/// Font property, not the 13-pixel DefaultCellStyle font that the list rows use.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			var rect = new Rectangle(0, 0, Width, Height);
			ComboBoxState state = IsDropDownActive ?
				ComboBoxState.Pressed :
				ComboBoxState.Normal;
			PushButtonState pState = IsDropDownActive ?
				PushButtonState.Pressed :
				PushButtonState.Normal;
			ButtonRenderer.DrawButton(e.Graphics, rect, pState);
			var arrowRect = new Rectangle(
				rect.Width - SystemInformation.VerticalScrollBarWidth,
				1,
				SystemInformation.VerticalScrollBarWidth,
				rect.Height - 2);
			// Without visual styles (Mono) the renderer throws: the classic combo button is drawn.
			if (ComboBoxRenderer.IsSupported) ComboBoxRenderer.DrawDropDownButton(e.Graphics, arrowRect, state);
			else ControlPaint.DrawComboButton(e.Graphics, arrowRect, ButtonState.Normal);

			if(!string.IsNullOrEmpty(Value)) {
				// show value
				var textRenderingHint = e.Graphics.TextRenderingHint;
				var visibleValueBounds = new Rectangle(rect.X,
					rect.Y,
					rect.Width - SystemInformation.VerticalScrollBarWidth,
					rect.Height);
				var visibleValueCustomStyle = new StringFormat(StringFormat.GenericDefault) {
					Alignment = StringAlignment.Center,
					LineAlignment = StringAlignment.Center
				};

				// czcionki są cienkie - na cleartype'a są pogrubione
				e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
				e.Graphics.DrawString(Value,
					dataGridView.Font,
					new SolidBrush(Color.Black),
					visibleValueBounds,
					visibleValueCustomStyle);

				e.Graphics.TextRenderingHint = textRenderingHint;
			}
		}
	}
}
