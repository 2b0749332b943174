/*
 * Builds a borderless, header-less DataGridView that serves as the drop-down list of a parent
 * control. Each ComboBoxDisplayItem becomes one row showing ValueText and ValueDescription, with
 * the item itself kept in the row Tag. SetData and AddItem replace the item list and rebuild the
 * rows through DataRefreshed, which measures the text in UpdateDropDownWidth to size the columns
 * and the grid. UpdateSize then limits the visible rows by item count and height and widens the
 * list for a scrollbar. Hovering moves the current cell, custom painting highlights that row, and
 * a click raises SelectedItemChanged with the row's item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MyUtilities.Forms.ComboBox2Types
{
    internal class DgvDropDownManager : IDisposable
    {
        /// <summary>
        /// Dispose sets this to null, so no member that touches the grid can be used after
        /// disposal.
        /// </summary>
        public DataGridView DropDownDgv { get; private set; }

        /// <summary>
        /// Width and Height start at 10 and are replaced by the parent's size in the constructor.
        /// DataRefreshed and UpdateSize then keep them in step with the grid.
        /// </summary>
        public int Width { get; set; } = 10;

        public int Height { get; set; } = 10;

        /// <summary>
        /// Copied from the 16 px row template in InitializeDgv. DataRefreshed multiplies it by the
        /// item count to get the grid height.
        /// </summary>
        public int RowHeight { get; set; }
        public int ColumnCount { get; private set; }
        Control Parent { get; set; }
        /// <summary>
        /// SetData replaces this reference with a fresh list instead of filling the old one.
        /// </summary>
        List<ComboBoxDisplayItem> Data { get; set; } = new List<ComboBoxDisplayItem>();
        /// <summary>
        /// The getter returns null when there is no current row, when the Tag holds no item, or
        /// after disposal. The setter matches by reference and clears the current cell first, so a
        /// value that is not found leaves nothing selected.
        /// </summary>
        public ComboBoxDisplayItem SelectedItem
        {
            get
            {
                return DropDownDgv?.CurrentRow?.Tag as ComboBoxDisplayItem;
            }
            set
            {
                int index = -1;
                foreach(DataGridViewRow row in DropDownDgv.Rows)
                {
                    if((object)(row.Tag as ComboBoxDisplayItem) == (object)value)
                    {
                        index = row.Index;
                        break;
                    }
                }

                // clear selection
                DropDownDgv.CurrentCell = null;

                if(index >= 0)
                {
                    
                    DropDownDgv.CurrentCell = DropDownDgv[0, index];
                }
                
            }
        }

        /// <summary>
        /// Set to the hovered row when the mouse enters a cell and reset to -1 when it leaves the
        /// grid.
        /// </summary>
        int mouseRowIndex = -1;

        public event Action<ComboBoxDisplayItem> SelectedItemChanged;

        public DgvDropDownManager(Control parent)
        {
            Parent = parent;
            Width = Parent.Width;
            Height = parent.Height;
            
            // create table
            DropDownDgv = new DataGridView();
            DropDownDgv.CellPainting += DropDownDgv_CellPainting;
            // Making the hovered cell current moves the highlight drawn in CellPainting so that it
            // follows the mouse.
            DropDownDgv.CellMouseEnter += (e1, e2) =>
            {
                mouseRowIndex = e2.RowIndex;
                DropDownDgv.Refresh();
                DropDownDgv.CurrentCell = DropDownDgv[e2.ColumnIndex, e2.RowIndex];
                
            };
            DropDownDgv.MouseLeave += (_, e) =>
            {
                mouseRowIndex = -1;
                
            };

            InitializeDgv();
            DropDownDgv.SizeChanged += DropDownDgv_SizeChanged;
            
            // Raised on every cell click, including a click on an already selected row. A row
            // index of -1 sends null.
            DropDownDgv.CellClick += (_, e) =>
            {
                // select item
                ComboBoxDisplayItem item = e.RowIndex >= 0 ? DropDownDgv.Rows[e.RowIndex].Tag as ComboBoxDisplayItem : null;
                SelectedItemChanged?.Invoke(item);
            };
            // Repaints the whole grid on scroll so the custom-drawn rows are redrawn at their new
            // positions.
            DropDownDgv.Scroll += (_, e) =>
            {
                DropDownDgv.Refresh();
            };

        }

        /// <summary>
        /// Replaces default painting for data cells. Column 0 paints its selection background and
        /// draws white text on the current row and black text elsewhere. Other columns never paint
        /// a selection background and draw black text on the current row and light grey text
        /// elsewhere. The text rendering hint is restored afterwards, and Handled stops default
        /// painting.
        /// </summary>
        private void DropDownDgv_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header cells, which have index -1, keep the default painting.
            if(e.RowIndex == -1 || e.ColumnIndex == -1)
            {
                return;
            }

            var value = DropDownDgv[e.ColumnIndex, e.RowIndex].Value as string;

            PointF point = new PointF(e.CellBounds.X, e.CellBounds.Y);

            Font font = DropDownDgv.DefaultCellStyle.Font;

            var aaType = e.Graphics.TextRenderingHint;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // The highlight follows the CurrentCell row, not the grid's selection state.
            var currentRow = DropDownDgv.CurrentCell?.RowIndex == e.RowIndex;

            if (e.ColumnIndex == 0)
            {
                e.PaintBackground(e.CellBounds, true);
                using(var b = new SolidBrush(currentRow ? Color.White : Color.Black))
                {
                    e.Graphics.DrawString(value, font, b, point);
                }
            }
            else
            {
                e.PaintBackground(e.CellBounds, false);
                using(var b = new SolidBrush(currentRow ? Color.Black : Color.LightGray))
                {
                    e.Graphics.DrawString(value, font, b, point);
                }
            }
            e.Graphics.TextRenderingHint = aaType;
            e.Handled = true;
        }

        /// <summary>
        /// Uses fixed 16 px rows and a 13 px font, and turns off editing, resizing and reordering.
        /// SetColumns(1) then creates one column and builds rows from Data, which is empty at
        /// construction.
        /// </summary>
        void InitializeDgv()
        {
            var dgv = DropDownDgv;
            dgv.SuspendLayout();
            // set default height
            dgv.RowTemplate.Height = 16;
            RowHeight = dgv.RowTemplate.Height;
            int rowHeight = dgv.RowTemplate.Height;
            dgv.Size = new Size(50, rowHeight);
            dgv.DefaultCellStyle.Font = new Font(Control.DefaultFont.FontFamily, 13f, GraphicsUnit.Pixel);
            dgv.Margin = new Padding(0, 0, 0, 0);
            dgv.ColumnHeadersVisible = false;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.AllowUserToOrderColumns = false;
            dgv.AllowUserToResizeColumns = false;
            dgv.AllowUserToResizeRows = false;
            dgv.MultiSelect = false;
            dgv.AutoSize = false;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.BorderStyle = BorderStyle.None;
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dgv.BackgroundColor = Color.Green;
           
            dgv.ResumeLayout();
            SetColumns(1);
        }

        private void DropDownDgv_SizeChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Only zero is rejected, and ColumnCount is stored before that check. A negative count
        /// creates no columns.
        /// </summary>
        public void SetColumns(int columnCount)
        {
            ColumnCount = columnCount;
            if(columnCount == 0)
            {
                throw new NotSupportedException("Drop Down dgv must have at least 1 column");
            }
            var dgv = DropDownDgv;
            dgv.SuspendLayout();

            dgv.Columns.Clear();
            for(int i = 0; i < columnCount; i++)
            {
                var column = new DataGridViewTextBoxColumn();
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

                // The last column fills the remaining width. UpdateDropDownWidth overwrites the
                // fixed 20 px widths of the other columns.
                if(i + 1 == columnCount)
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }

                column.ReadOnly = true;
                column.Width = 20;

                dgv.Columns.Add(column);
            }

            dgv.ResumeLayout();
            // Rows are rebuilt from Data after the columns change.
            DataRefreshed();
        }

        /// <summary>
        /// Refills the rows in Data order, so row i holds Data[i], which SelectItem relies on.
        /// Height is floored at 10, while the grid itself can be smaller. For example, 3 items make
        /// the grid 48 px tall, and 0 items give a grid of 0 px with Height 10.
        /// </summary>
        void DataRefreshed()
        {
            var dgv = DropDownDgv;
            dgv.SuspendLayout();


            dgv.Rows.Clear();

            foreach (var item in Data)
            {
                var index = dgv.Rows.Add(new[] { item.ValueText, item.ValueDescription });
                dgv.Rows[index].Tag = item;
            }

            UpdateDropDownWidth();
            int width = DropDownDgv.Width;
            dgv.Height = Data.Count * RowHeight;
            dgv.Width = width;
            if(DropDownDgv.Height < 10)
            {
                this.Height = 10;
            }
            else
            {
                this.Height = DropDownDgv.Height;
            }

            dgv.ResumeLayout();
        }

        public void AddItem(ComboBoxDisplayItem item)
        {
            // Every add copies the list and re-measures and rebuilds all rows.
            var list = Data.ToList();
            list.Add(item);

            SetData(list);
        }

        /// <summary>
        /// Null or empty input leaves Data empty. Any other input is copied into a new list.
        /// </summary>
        public void SetData(IEnumerable<ComboBoxDisplayItem> items)
        {
            
            Data.Clear();
            if (items != null && items.Any())
            {
                
                Data = items.ToList();
            }
            UpdateDropDownWidth();
            Width = DropDownDgv.Width;
            DataRefreshed();
        }

        /// <summary>
        /// Width becomes the measured width, or the parent width minus 3 when the parent is wider.
        /// Visible rows are capped by maxItems and by maxHeight divided by row height (floored, at
        /// least 1, never above the item count); a limit of zero or less is ignored. Example: 20
        /// items with maxItems 8 and maxHeight 100 gives 8, then 100/16 = 6, so Height is 96 and
        /// the width grows by 15.
        /// </summary>
        public void UpdateSize(int maxItems, int maxHeight)
        {
            UpdateDropDownWidth();

            this.Width = DropDownDgv.Width;
            if(Parent.Width > this.Width)
            {
                // grow with the button
                this.Width = Parent.Width - 3;
            }
            // update width to be at least the width of the combobox
            DropDownDgv.Width = this.Width;

            // set items 
            int numItems = Data.Count;
            if(maxItems > 0)
            {
                numItems = numItems > maxItems ? maxItems : numItems;
            }

            int rowHeight = DropDownDgv.RowTemplate.Height;
            if(maxHeight > 0)
            {
                int itemCount = 0;
                if(maxHeight < rowHeight)
                {
                    itemCount = 1;
                }
                else
                {
                    itemCount = (int)((double)maxHeight / rowHeight);

                }
                if(itemCount > numItems)
                {
                    itemCount = numItems;
                }
                numItems = itemCount;
            }
            this.Height = numItems * rowHeight;
            DropDownDgv.Height = this.Height;

            // A scrollbar is assumed whenever fewer rows are shown than there are items, and 15 px
            // are added to the width for it.
            bool scrollVisible = numItems != Data.Count;
            if(scrollVisible)
            {
                this.Width += 15;
                
                DropDownDgv.Width = this.Width;
            }
        }

        

        /// <summary>
        /// Keeps the widest measured ValueText and ValueDescription per column, then adds 4 px of
        /// padding. Each column gets that width, and the grid gets the sum of the column widths
        /// plus their divider widths. Columns past the second receive no text and end up 4 px wide.
        /// </summary>
        void UpdateDropDownWidth()
        {
            var dgv = DropDownDgv;
            var font = dgv.DefaultCellStyle.Font;

            int[] widths = new int[dgv.Columns.Count];

            using (var graphics = dgv.CreateGraphics())
            {
                // find the width of the columns
                for (int i = 0; i < this.Data.Count; i++)
                {
                    var item = this.Data[i];
                    var line = new[] { item.ValueText, item.ValueDescription };
                    for(int j = 0; j < line.Length && j < widths.Length; j++)
                    {
                        var val = line[j];
                        var width = graphics.MeasureString(val, font);
                        // The truncated width is compared, but the stored width is one more. For
                        // example, a text measuring 37.6 px is stored as 38 and the column is set
                        // to 42.
                        if((int)width.Width > widths[j])
                        {
                            widths[j] = (int)width.Width + 1;
                        }
                    }
                }
            }
            
            for (int i = 0; i < dgv.Columns.Count; i++)
            {
                widths[i] += 4;
                dgv.Columns[i].Width = widths[i];

                widths[i] += dgv.Columns[i].DividerWidth;
            }
            dgv.Width = widths.Sum();

        }

        /// <summary>
        /// Selects the first item whose ValueText matches. When nothing matches, the current cell
        /// is left unchanged, unlike the SelectedItem setter.
        /// </summary>
        public void SelectItem(string value)
        {
            for (int i = 0; i < this.Data.Count; i++)
            {
                if (Data[i].ValueText == value)
                {
                    DropDownDgv.CurrentCell = DropDownDgv[0, i];
                    break;
                }
            }
        }

        /// <summary>
        /// Disposes the grid and drops all references, after which the manager cannot be used.
        /// </summary>
        public void Dispose()
        {
            DropDownDgv?.Dispose();
            DropDownDgv = null;

            Data.Clear();
            Data = null;
            Parent = null;
        }
    }
}
