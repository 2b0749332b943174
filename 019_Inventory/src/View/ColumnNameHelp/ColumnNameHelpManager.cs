using Inventory.View.DataGridViewColumns;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Inventory.View.ColumnNameHelp
{
	public class ColumnNameHelpManager : IMessageFilter
	{
		const int WM_KEYDOWN = 0x0100;
		const int WM_KEYUP = 0x0101;
		const int WM_LEFTMOUSEDOWN = 0x0201;
		const int WM_LEFTMOUSEUP = 0x0202;
		const int WM_LBUTTONDBLCLK = 0x0203;

		FormMain parent;

		IHelpForm helpForm;

		public ColumnNameHelpManager(FormMain form){
			this.parent = form;
			form.FormClosed += form_FormClosed;
			form.Move += form_Move;
			form.Deactivate += form_Deactivate;
			form.Activated += form_Activated;
			Application.AddMessageFilter(this);
		}

		void form_Activated(object sender, EventArgs e)
		{
			if (helpForm != null) {
				if (!((Form)helpForm).TopMost) {
					((Form)helpForm).TopMost = true;
					Debug.WriteLine ("Activated ");
				}
			}
		}

		void form_Deactivate(object sender, EventArgs e)
		{
			if (helpForm != null) {
				// Help loses TopMost only when focus goes to another window that is neither the
				// help form nor the main form, so switching between the two keeps it on top.
				if (((Form)helpForm).TopMost && ((Form)helpForm != (Form)Form.ActiveForm && Form.ActiveForm != (Form)this.parent)) {
					((Form)helpForm).TopMost = false;
					Debug.WriteLine ("dectivated ");
				}
			}
		}

		void form_Move(object sender, EventArgs e)
		{
			if(helpForm != null)
				SetHelpFormPosition();
		}

		void form_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (helpForm != null)
				((Form)this.helpForm).Close();
			// The filter is application-wide; removing it when the main form closes stops F1
			// handling from outliving that form.
			Application.RemoveMessageFilter (this);
		}

		public DataGridView Source {
			get;
			private set;
		}

		public void SetSource(DataGridView source)
		{
			//close window if active - it will be created new
			if(helpForm != null)
				CloseHelpForm();

			//cleanup old source
			if(Source != null){
				Source.Scroll -= dataGridView_Scroll;
				Source.Resize -= dataGridView_Resize;
			}

			Source = source;

			if (source == null)
				return;

			source.Scroll += dataGridView_Scroll;	
			source.Resize += dataGridView_Resize;
		}

		void dataGridView_Resize(object sender, EventArgs e)
		{
			if (helpForm != null)
				helpForm.UpdateData(Source);
		}

		void dataGridView_Scroll(object sender, ScrollEventArgs e)
		{
			// Only horizontal scrolling moves columns sideways, so vertical scroll is ignored.
			if(helpForm != null && e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
				helpForm.SetScrollOffset(Source.HorizontalScrollingOffset);
		}


		/// <summary>
		/// Processes a message.
		/// </summary>
		/// <returns>
		/// true to filter the message and stop it from being dispatched; false to allow the message to continue to the next filter or control.
		/// </returns>
		/// <param name="m">Form, the message to process</param>
		public bool PreFilterMessage(ref Message m)
		{
			// Acting on key-up and swallowing it keeps F1 from also reaching other controls; the
			// key-down still passes through.
			if(m.Msg == WM_KEYUP){
				// Masking with KeyCode removes modifier bits, so any F1 combination toggles.
				Keys keyCode = (Keys)(int)m.WParam & Keys.KeyCode;
				if(keyCode == Keys.F1){
					toggleColumnHelpForm();
					return true;
				}
			}
			return false;
		}

		void toggleColumnHelpForm()
		{
			// Without a grid there are no column names to show.
			if(Source == null)
				return;

			if(helpForm == null){
				//create reference here to revoid calling event handling twice
				helpForm = new HelpFormPictureBox();
				helpForm.UpdateData(Source);
				// in the following Form F1 close event call        
				((Form)helpForm).FormClosed += (e1, e2) => helpForm = null;
				SetHelpFormPosition();

				((Form)helpForm).Show();

			}else
				CloseHelpForm();

		}

		void SetHelpFormPosition()
		{
			if(helpForm != null)
				helpForm.BottomLeftLocation = Source.PointToScreen(System.Drawing.Point.Empty);
		}

		void CloseHelpForm()
		{
			((Form)this.helpForm).Close();
			helpForm = null;
		}
	}
}
