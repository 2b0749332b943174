/*
 * Shows a given DataGridView as a drop-down in a borderless, topmost window that grows and shrinks
 * to fit it. The one-pixel offset lets the dark back colour frame the grid.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Inventory.View.ComboBoxCustom
{
	public class PopUpForm : Form
	{
		private DataGridView dgv;

		public PopUpForm(DataGridView dgv)
		{
			this.dgv = dgv;
			dgv.Location = new Point(1,1);
			dgv.Margin = new Padding(0, 0, 1, 1);

			this.FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			BackColor = SystemColors.ControlDark;
			ShowInTaskbar = false;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Width = dgv.Width;
			AutoSize = true;
			TopMost = true;

			this.Controls.Add(dgv);
		}
		public void PerformDropDown(Point p, Control c)
		{
			this.Location = p;

			Point pointLowerRight = new Point(p.X + dgv.Width, p.Y);

			Screen screen = Screen.FromControl(c);

			Point pointSystemLowerRight = new Point (screen.Bounds.Width + screen.Bounds.X, screen.Bounds.Height + screen.Bounds.Y);

			// If the popup's right edge would pass the screen's right edge, it moves left by the
			// overflow plus 5 pixels. For example, with the screen ending at 1920, p.X at 1800 and
			// a width of 200, X becomes 1800 - 80 - 5 = 1715.
			if (pointSystemLowerRight.X < pointLowerRight.X) {
				Location = new Point (p.X - (pointLowerRight.X - pointSystemLowerRight.X) - 5, Location.Y);
			}

			this.Show();
		}
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			this.Controls.Clear();
			base.OnClosing(e);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ClientSize = new System.Drawing.Size(284, 261);
			this.Name = "PopUpForm";
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
