/*
 * A borderless, always-on-top form that shows the ToolTipText of each column of another
 * DataGridView in the single row of its own grid, with each text drawn rotated 45 degrees by a
 * custom cell painter. UpdateData rebuilds the columns to match the source's count and widths and
 * fills row 0. SetScrollOffset keeps the grid horizontally aligned with the source.
 * BottomLeftLocation positions the form above a given point. Red is the transparency key, so cells
 * painted red show through.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Inventory.View.ColumnNameHelp
{
    public class HelpFormDataGridView : Form, IHelpForm
    {
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;

        private System.ComponentModel.IContainer components = null;

        [Obsolete("This class is not completed nor tested! Use HelpFormPictureBox insead")]
        public HelpFormDataGridView()
        {
            this.InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;

            this.BackColor = System.Drawing.SystemColors.ControlDark;

            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.ColumnHeadersVisible = false;

            this.dataGridView1.BorderStyle = BorderStyle.None;

            this.dataGridView1.RowCount = 1;
            // The one row takes the full grid height, so with both header bands hidden the row
            // fills the whole visible grid.
            this.dataGridView1.Rows[0].Height = this.dataGridView1.Height;
            this.dataGridView1.Columns[0].Width = 150;
            this.dataGridView1.ScrollBars = ScrollBars.None;
            this.dataGridView1.AllowUserToResizeColumns = false;

            // The form is exactly the grid's size, so no form background shows around it.
            this.Size = this.dataGridView1.Size;

            this.TopMost = true;

            // Leaves the grid with no current cell after construction.
            this.dataGridView1.CurrentCell = null;

            this.dataGridView1.CellPainting += new DataGridViewCellPaintingEventHandler(dataGridView1_CellPainting);
            this.dataGridView1.Paint += new PaintEventHandler(dataGridView1_Paint);
            // Any pixel drawn in pure red becomes see-through, which the cell painter relies on
            // for column 0.
            this.TransparencyKey = Color.Red;
        }


        private void dataGridView1_Paint(object sender, PaintEventArgs e)
        {
            Debug.WriteLine("repaint");
        }

        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header cells report index -1, so only the data cells of row 0 are custom-drawn.
            if (e.RowIndex == 0 && e.ColumnIndex >= 0)
            {
                // Column 0 is filled with the transparency-key red so it is invisible; the other
                // cells get a white background.
                if (e.ColumnIndex == 0 || e.ColumnIndex == this.dataGridView1.Columns.Count)
                    e.Graphics.FillRectangle(new SolidBrush(Color.Red), e.CellBounds);
                else
                    e.Graphics.FillRectangle(new SolidBrush(Color.White), e.CellBounds);

                // Integer division gives the cell centre: a cell at X=150 with Width=100 yields
                // center.X=200.
                PointF center = new PointF(e.CellBounds.X + e.CellBounds.Width / 2, e.CellBounds.Y + e.CellBounds.Height / 2);
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                // Moving the origin to the centre before rotating makes the text turn about the
                // cell centre, running up and to the right.
                e.Graphics.TranslateTransform(center.X, center.Y);
                e.Graphics.RotateTransform(-45);
                string s = this.dataGridView1[e.ColumnIndex, 0].Value as string;
                s = s == null ? "" : s;
                // A 100x20 white strip is laid under the text along the rotated axis, starting
                // half the cell height back from the centre.
                e.Graphics.FillRectangle(new SolidBrush(Color.White), new Rectangle(-e.CellBounds.Height / 2, 0 , 100, 20));
                e.Graphics.DrawString(s, SystemFonts.DefaultFont, new SolidBrush(Color.Black), new PointF(-e.CellBounds.Height / 2, 0));
                e.Graphics.ResetTransform();
                // Marking the event handled stops the grid's default painting from drawing over
                // the custom output.
                e.Handled = true;

                Debug.WriteLine($"{"painting. column"}: {e.ColumnIndex}");
            }
        }

        public System.Drawing.Point BottomLeftLocation
        {
            set
            {
                // Places the form's bottom 28 pixels above the given point: with value (100, 500)
                // and height 84, Location becomes (100, 388).
                Location = new Point(value.X, value.Y - Size.Height + 2 - 30);
            }
        }

        public void SetScrollOffset(int offset)
        {
            this.dataGridView1.HorizontalScrollingOffset = offset;
        }



        public void UpdateData(DataGridView source)
        {
            int cols = source.Columns.Count;
            // Columns and rows are cleared and rebuilt on every call, so this grid always has
            // exactly as many columns as the source.
            this.dataGridView1.Columns.Clear();
            this.dataGridView1.Rows.Clear();
            for (int i = 0; i < cols; i++) this.dataGridView1.Columns.Add("c" + i, "");

            // The row is added only after the columns exist, and each cell then takes the matching
            // source column's tooltip and width.
            this.dataGridView1.RowCount = 1;
            for (int i = 0; i < cols; i++)
            {
                DataGridViewColumn c = source.Columns[i];
                this.dataGridView1[i, 0].Value = c.ToolTipText;
                this.dataGridView1.Columns[i].Width = c.Width;
            }
        }

        /// <summary>
        /// Matches either the form's own window or the grid's window, since clicks or focus can
        /// land on either.
        /// </summary>
        public bool IsMyHandle(IntPtr handle)
        {
            return handle == this.Handle || dataGridView1.Handle == handle;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 80;
            this.dataGridView1.Size = new System.Drawing.Size(511, 84);
            this.dataGridView1.TabIndex = 0;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Column1";
            this.Column1.Name = "Column1";
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Column2";
            this.Column2.Name = "Column2";
            // 
            // HelpFormDataGridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Red;
            this.ClientSize = new System.Drawing.Size(511, 84);
            this.Controls.Add(this.dataGridView1);
            this.Name = "HelpForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "HelpForm";
            this.TransparencyKey = System.Drawing.Color.Red;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
