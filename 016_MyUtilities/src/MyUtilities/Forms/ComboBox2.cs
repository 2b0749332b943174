/*
 * Draws a two-column drop-down picker as a custom-painted button and keeps the selected item in
 * step with a drop-down grid. Items are stored twice: the local Data list, used for lookups and
 * indexes, and the grid manager, which gets the same items through AddItem or SetItems. Opening
 * and closing go through ToggleDrop. This shows a ToolStripDropDown that hosts the grid, and a
 * pick in the grid comes back through the manager's SelectedItemChanged event. Mouse and focus
 * handlers update CurrentState and repaint, and OnPaint maps that state to the button and
 * drop-button visual styles.
 */
using MyUtilities.Forms.ComboBox2Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MyUtilities.Forms
{
    [Description("Combobox used to display drop down with 2 columns ")]
    public class ComboBox2 : UserControl
    {
        #region Fields
        private int _DropButtonWidth = 20;

        [Category("Layout")]
        public int DropButtonWidth
        {
            get => _DropButtonWidth;
            // Values below 10 are raised to 10. For example, 5 becomes 10, and 25 stays 25.
            set => _DropButtonWidth = value >= 10 ? value : 10;
        }

        [Category("Appearance")]
        [Description("Alignment of the text in main part of ComboBox.")]
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;

        private ToolStripDropDown dropDown = new ToolStripDropDown()
        {
            AutoSize = false,
            BackColor = Color.Gray,
            Padding = new Padding(1)
        };

        [Category("Appearance")]
        public string DisplayedText
        {
            get => SelectedItem?.ValueText;
            // Selects the first item whose ValueText matches, so with duplicate texts the earliest
            // wins. When nothing matches, null is passed on, which clears the selection.
            set => SetSelectedValue(Data.FirstOrDefault(x => x.ValueText == value)?.Value);
        }

        [Category("Behavior")]
        [Description("Maximum number of DropDown items (leave 0 for unlimited)")]
        public int MaxDropDownItems
        {
            get => _MaxDropDownItems;
            // Negative values are clamped to 0. The value is only read when the drop-down opens,
            // where it is passed to UpdateSize.
            set => _MaxDropDownItems = value >= 0 ? value : 0;
        }


        private int _MaxDropDownItems = 0;

        [Category("Behavior")]
        [Description("Maximum height of the drop down rectangle (leave 0 for unlimited).")]
        public int DropDownHeight
        {
            get => _DropDownHeight;
            // Negative values are clamped to 0, and the value is handed to UpdateSize together
            // with MaxDropDownItems.
            set => _DropDownHeight = value >= 0 ? value : 0;
        }
        private int _DropDownHeight = 0;

        public int SelectedIndex
        {
            get
            {
                if (SelectedItem == null)
                    return -1;
                return Data.IndexOf(SelectedItem);
            }
            set
            {
                // Only -1 and indexes at or past the end clear the selection. Any other value
                // indexes Data directly. This setter does not raise SelectedValueChanged.
                if (value == -1 || value >= Data.Count)
                {
                    SelectedItem = null;
                }
                else
                {
                    SelectedItem = Data[value];
                }
                Refresh();
            }
        }


        public event EventHandler SelectedValueChanged;

        /// <summary>
        /// Set when the drop-down closes while the cursor is over this control. The mouse click
        /// that follows would otherwise reopen it at once.
        /// </summary>
        private bool CancelNextOpen = false;
        private ToolStripControlHost host;
        private bool IsDroppedDown = false;
        private List<ComboBoxDisplayItem> Data = new List<ComboBoxDisplayItem>();
        private DgvDropDownManager dgvMgr;

        public object SelectedValue
        {
            get => SelectedItem?.Value ?? null;
            set
            {
                // The event is raised after every assignment, whether or not a matching item was
                // found.
                SetSelectedValue(value);
                SelectedValueChanged?.Invoke(this, new EventArgs());
            }
        }

        private ComboBoxDisplayItem SelectedItem { get; set; }
        #endregion




  

        public ComboBox2()

        {
            InitializeComponent();


            MinimumSize = new Size(30, 10);

            // Two columns are set up to match ComboBoxDisplayItem, which has ValueText and
            // ValueDescription.
            dgvMgr = new DgvDropDownManager(this);
            dgvMgr.SetColumns(2);

            dropDown.Opened += (_, e) => IsDroppedDown = true;
            dropDown.Closed += DropDown_Closed;

            // The drop-down is closed before the new item is stored and announced. Listeners of
            // SelectedValueChanged therefore see the control closed and already holding the picked
            // item.
            dgvMgr.SelectedItemChanged += (e) =>
            {
                ToggleDrop(false);
                SuspendLayout();
                SelectedItem = e;
                SelectedValueChanged?.Invoke(this, new EventArgs());
                ResumeLayout(true);
                Refresh();
            };

            MouseClick += (_, e) => ToggleDrop();
            MouseDoubleClick += (_, e) => ToggleDrop();
            Resize += (_, __) => Refresh();
            MouseEnter += (_, e) =>
            {
                IsMouseInsideControl = true;
                CurrentState = ButtonState.Hovered;
                Refresh();
            };
            MouseLeave += (_, e) =>
            {
                IsMouseInsideControl = false;
                CurrentState = ButtonState.Normal;
                Refresh();
            };
            MouseDown += (_, e) =>
            {
                CurrentState = ButtonState.Pressed;
                Refresh();
            };
            MouseUp += (_, e) =>
            {
                // Releasing the button returns to Hovered only if the cursor is still over the
                // control. Otherwise it returns to Normal.
                CurrentState = IsMouseInsideControl ? ButtonState.Hovered : ButtonState.Normal;
                Refresh();
            };
            GotFocus += (_, e) =>
            {
                // Focus sets Hot. The next mouse enter, press or leave overwrites it, because
                // those handlers assign CurrentState directly.
                CurrentState = ButtonState.Hot;
                Refresh();
            };
            LostFocus += (_, e) =>
            {
                CurrentState = ButtonState.Normal;
                Refresh();
            };
        }


        #region Painting
        //keyboard highlights this while having focus
        private ButtonState CurrentState;
        private bool IsMouseInsideControl = false;
        protected override void OnPaint(PaintEventArgs e)
        {
            var stateButton = System.Windows.Forms.VisualStyles.PushButtonState.Normal;
            var stateDropDown = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
            // Hot has no case here, so it paints with Normal visuals. Instead, OnPaint passes a
            // focused flag of true to DrawButton.
            switch (CurrentState)
            {
                case ButtonState.Normal:
                    stateButton = System.Windows.Forms.VisualStyles.PushButtonState.Normal;
                    stateDropDown = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
                    break;
                case ButtonState.Hovered:
                    stateButton = System.Windows.Forms.VisualStyles.PushButtonState.Hot;
                    stateDropDown = System.Windows.Forms.VisualStyles.ComboBoxState.Hot;
                    break;
                case ButtonState.Pressed:
                    stateButton = System.Windows.Forms.VisualStyles.PushButtonState.Pressed;
                    stateDropDown = System.Windows.Forms.VisualStyles.ComboBoxState.Pressed;
                    break;
            }

            // Disabled overrides whatever the mouse or focus state selected above.
            if (!Enabled)
            {
                stateButton = System.Windows.Forms.VisualStyles.PushButtonState.Disabled;
                stateDropDown = System.Windows.Forms.VisualStyles.ComboBoxState.Disabled;
            }
            var flagText = TextFormatFlags.Default;
            switch (TextAlignment)
            {
                case ContentAlignment.TopLeft: //default values
                    flagText = TextFormatFlags.Default;
                    break;
                case ContentAlignment.TopCenter:
                    flagText = TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.TopRight:
                    flagText = TextFormatFlags.Right;
                    break;
                case ContentAlignment.MiddleLeft:
                    flagText = TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleCenter:
                    flagText = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleRight:
                    flagText = TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.BottomLeft:
                    flagText = TextFormatFlags.Bottom;
                    break;
                case ContentAlignment.BottomCenter:
                    flagText = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.BottomRight:
                    flagText = TextFormatFlags.Bottom | TextFormatFlags.Right;
                    break;
            }

            // The text area and the drop button overlap by 2 pixels. For example, with Width 197
            // and DropButtonWidth 20, the button covers x 0 to 177 and the drop button starts at x
            // 175 with width 22, inset 1 pixel at the top and bottom.
            ButtonRenderer.DrawButton(e.Graphics, new Rectangle(0, 0, Width - DropButtonWidth, Height), DisplayedText, Font, flagText, CurrentState == ButtonState.Hot, stateButton);

            ComboBoxRenderer.DrawDropDownButton(e.Graphics, new Rectangle(Width - DropButtonWidth - 2, 1, DropButtonWidth + 2, Height - 2), stateDropDown);
        }
        #endregion

        private void DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            var pos = Cursor.Position;

            // Only a close with the cursor inside the control arms CancelNextOpen. Closing by
            // clicking elsewhere or by picking an item leaves the next click free to open the
            // drop-down.
            if (ClientRectangle.Contains(PointToClient(pos)))
            {
                CancelNextOpen = true;
            }

            // IsDroppedDown is still true at this point, so ToggleDrop(false) reaches Hide. The
            // flag is cleared afterwards.
            ToggleDrop(false);
            IsDroppedDown = false;
        }


        /// <summary>
        /// Runs from Dispose whatever the value of disposing. It releases the grid manager, the
        /// drop-down and the lazily created host.
        /// </summary>
        protected void DisposeCallback(bool disposing)
        {
            dgvMgr.Dispose();
            dropDown.Items.Clear();
            dropDown?.Dispose();
            host?.Dispose();
        }


        private void ToggleDrop(bool? opened = null)
        {
            // A null argument means toggle. The call returns early when the requested state is
            // already current. For example, ToggleDrop(false) while closed does nothing, and
            // ToggleDrop() while closed goes on to open.
            if ((opened ?? !IsDroppedDown) == IsDroppedDown)
                return;

            if (IsDroppedDown)
            {
                dropDown.Hide();
                return;
            }

            // An armed CancelNextOpen skips exactly one open and is then reset below.
            if (!CancelNextOpen)
            {
                // The host is created only on the first open and reused afterwards, so the grid is
                // added to the drop-down only once.
                if (host == null)
                {
                    host = new ToolStripControlHost(dgvMgr.DropDownDgv);
                    host.AutoSize = false;
                    host.BackColor = Color.Blue;
                    host.Margin = new Padding(0, 0, 0, 0);
                    dropDown.Items.Add(host);
                }

                // The grid is synced to the current text and resized before the drop-down is sized
                // from it. The extra 2 pixels match the drop-down's 1-pixel padding on each side.
                dgvMgr.SelectItem(DisplayedText);
                dgvMgr.UpdateSize(MaxDropDownItems, DropDownHeight);
                dropDown.Width = dgvMgr.Width + 2;
                dropDown.Height = dgvMgr.Height + 2;

                // Shown 1 pixel in from the left and overlapping the control's bottom pixel row.
                dropDown.Show(PointToScreen(new Point(1, Height - 1)));
            }

            CancelNextOpen = false;
        }

        public void SetSelectedValue(object val)
        {
            ComboBoxDisplayItem item = null;
            // A null value or an empty list leaves item null, which clears the selection.
            // Otherwise the first item whose Value equals val is taken. This method does not raise
            // SelectedValueChanged.
            if (val != null && Data != null && Data.Count > 0)
            {
                foreach (var i in Data)
                {
                    if (i.Value.Equals(val))
                    {
                        item = i;
                        break;
                    }
                }
            }
            SelectedItem = item;
            Refresh();
        }



        public void AddItem(object value, string valueText, string description)
        {
            AddItem(new ComboBoxDisplayItem(value, valueText, description));
        }
        public void AddItem(ComboBoxDisplayItem item)
        {
            // A null item is rejected before the grid or Data receives it, so the two lists stay
            // in step.
            if (item is null)
                throw new NullReferenceException("Combobox Display item can't be null!");
            dgvMgr.AddItem(item);
            Data.Add(item);
            Refresh();
        }

        public void SetItems(IEnumerable<ComboBoxDisplayItem> items = null)
        {
            // The grid gets the enumerable itself, while Data takes an array snapshot of it. A
            // null argument clears both lists. The selection is always cleared.
            dgvMgr.SetData(items);

            Data.Clear();
            SelectedItem = null;

            if (items != null)
                Data.AddRange(items?.ToArray());

            Refresh();
        }

        public void SetItems(IEnumerable<Tuple<string, string>> items)
        {
            // Each Item1 becomes both Value and ValueText, and Item2 becomes the description.
            SetItems(items.Select(x => new ComboBoxDisplayItem(x.Item1, x.Item2)));
        }

        public void SetItems(IEnumerable<KeyValuePair<string, string>> items)
        {
            // Each Key becomes both Value and ValueText, and each Value becomes the description.
            SetItems(items.Select(x => new ComboBoxDisplayItem(x.Key, x.Value)));
        }
        protected override void Dispose(bool disposing)
        {
            DisposeCallback(disposing);

            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private IContainer components;

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ComboBox2";
            this.Size = new System.Drawing.Size(197, 22);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Represents the current state of the button on this combo box
        /// </summary>
        private enum ButtonState
        {
            Normal = 0x00,
            Hot = 0x01,
            Hovered = 0x02,
            Pressed = 0x03,
        }
    }
}
