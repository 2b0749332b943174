/*
 * Renders the ToolTipText of each column of a source DataGridView into an off-screen bitmap as
 * labels slanted 45 degrees from the column boundaries, then shows the part of that bitmap that
 * matches the grid's horizontal scroll. UpdateData sizes the form, redraws the stored bitmap and
 * calls SetScrollOffset. Later SetScrollOffset calls only crop the stored bitmap again, so fresh
 * labels need UpdateData first. TransparentColor is both background and transparency key, so
 * regions filled with it are see-through.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Inventory.View.ColumnNameHelp
{
    public class HelpFormPictureBox : Form, IHelpForm
    {
        Bitmap picture;
        const int WM_LEFTMOUSEDOWN = 0x0201;
        const int WM_LEFTMOUSEUP = 0x0202;
        const int WM_LBUTTONDBLCLK = 0x0203;
        private PictureBox pictureBox1;

        /// <summary>
        /// Used as the transparency key in the constructor and as the fill for the corner regions
        /// in UpdateData.
        /// </summary>
        public Color TransparentColor = Color.FromArgb(0, 192, 0);

        Brush solidBrushBlack = new SolidBrush(Color.Black);
        Pen linePen = new Pen(new SolidBrush(Color.Black));

        /// <summary>
        /// Origin of the rotated coordinate space; boundary lines start here after each transform.
        /// </summary>
        private Point zeroPoint = new Point(0, 0);

        private System.ComponentModel.IContainer components = null;

        public HelpFormPictureBox()
        {
            this.InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;

            // This height is also the bitmap height and the horizontal shift w used in UpdateData.
            this.pictureBox1.Height = 120;
            this.Size = this.pictureBox1.Size;
            // Gives SetScrollOffset a blank picture to crop if it is called before UpdateData.
            this.picture = new Bitmap(this.Size.Width, this.Size.Height);

            this.TransparencyKey = this.TransparentColor;
            this.BackColor = this.TransparentColor;
            this.pictureBox1.BackColor = this.TransparentColor;

        }

        public System.Drawing.Point BottomLeftLocation
        {
            set
            {
                // Puts the form's bottom edge at value.Y: with height 120 and Y=500 the top lands
                // at 380.
                Location = new Point(value.X, value.Y - Size.Height);
            }
        }

        public void SetScrollOffset(int offset)
        {
            // Copies a picture-box-sized window starting at x=offset: with offset 40 and width
            // 612, bitmap columns 40 to 651 appear at 0 to 611.
            Bitmap btm = new Bitmap(pictureBox1.Width, pictureBox1.Height);
            Rectangle srcRect = new Rectangle(offset, 0, pictureBox1.Width, pictureBox1.Height);
            Rectangle destRect = new Rectangle(0, 0, pictureBox1.Width, pictureBox1.Height);
            Graphics g = Graphics.FromImage(btm);
            g.DrawImage(this.picture, destRect, srcRect, GraphicsUnit.Pixel);
            g.Flush();
            g.Dispose();
            pictureBox1.Image = btm;
        }

        public void UpdateData(DataGridView source)
        {
            // A 45-degree line rising the full height w moves w pixels right, so both the bitmap
            // and the picture box are w wider than the grid.
            int w = this.pictureBox1.Height;
            int w2 = w;

            this.pictureBox1.Width = source.Width + w2;
            this.Width = this.pictureBox1.Width;

            int totalWidth = 0;
            // Widths plus dividers, plus w: columns of 100+1 and 80+1 with w=120 give a totalWidth
            // of 302.
            for (int i = 0; i < source.Columns.Count; i++) totalWidth += source.Columns[i].Width + source.Columns[i].DividerWidth;
            totalWidth += w2;
            this.picture = new Bitmap(totalWidth, w);
            Graphics g = Graphics.FromImage(this.picture);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            g.Clear(Color.White);

            Point currentPoint = new Point(0, 0);

            // The top border starts w in and the bottom border ends w early, so together with the
            // slanted edges they outline a parallelogram.
            g.DrawLine(this.linePen, new Point(w2, 0), new Point(totalWidth, 0));
            g.DrawLine(this.linePen, new Point(0, w - 1), new Point(totalWidth - w2, w - 1));

            // Label font is two points larger than the source grid's font, in the same family.
            Font font = new Font(source.Font.FontFamily, source.Font.Size + 2);

            for (int i = 0; i < source.Columns.Count; i++)
            {
                DataGridViewColumn c = source.Columns[i];


                // p is the bottom of column i's right boundary; the label's rotated axis starts
                // there.
                Point p = new Point(currentPoint.X + c.Width, currentPoint.Y + w);
                g.TranslateTransform(p.X, p.Y);
                g.RotateTransform(-45);

                // For the first column the current transform is saved while the triangle left of
                // the slanted edge from (0, w) is filled transparent and that edge drawn, then
                // restored.
                if (i == 0)
                {
                    Matrix m = g.Transform;
                    g.ResetTransform();
                    g.TranslateTransform(0, w);
                    g.RotateTransform(-45);

                    g.FillRectangle(new SolidBrush(this.TransparentColor), new Rectangle(0, -100, 200, 100));
                    g.DrawLine(this.linePen, this.zeroPoint, new Point(200, 0));
                    g.Transform = m;
                }
                else if (i == source.Columns.Count - 1)
                {
                    Matrix m = g.Transform;
                    g.ResetTransform();
                    g.TranslateTransform(p.X, w);
                    g.RotateTransform(-45);

                    g.FillRectangle(new SolidBrush(this.TransparentColor), new Rectangle(0, 0, 200, 100));
                    g.Transform = m;
                }

                // Text runs along the rotated axis, lifted above the boundary line by the font
                // size plus 8 pixels.
                g.DrawString(c.ToolTipText, font, this.solidBrushBlack, new Point(0, -(int)font.Size - 8));
                g.DrawLine(this.linePen, this.zeroPoint, new Point(200, 0));
                g.ResetTransform();

                // Advancing by width plus divider keeps p on each column's boundary in the source
                // grid.
                currentPoint.X += c.Width + c.DividerWidth;
            }

            g.Flush();
            g.Dispose();

            // Applies the source's current scroll at once so the new picture lines up with the
            // grid.
            SetScrollOffset(source.HorizontalScrollingOffset);
        }

        public bool IsMyHandle(IntPtr handle)
        {
            return handle == this.Handle || pictureBox1.Handle == handle;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Black;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(512, 84);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // HelpFormPictureBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Red;
            this.ClientSize = new System.Drawing.Size(511, 84);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "HelpForm1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "HelpForm";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
