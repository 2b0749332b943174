/*
 * A ComboBox that paints its own closed face: a push-button background, the selected item's text
 * taken from TextForCurrentItemRequired, and a drop-down arrow on the right. The face looks
 * pressed while the mouse is inside, tracked by MouseInsideFlag through the enter, leave, move and
 * drop-down-closed handlers. List items are drawn only while the list is open, and the mouse wheel
 * never changes the selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ComboBoxCustomDrawingTest
{
    public delegate string StringResult(int index);

    public class ComboBoxCustomDropDown : ComboBox
    {
        #region -- event --

        public event StringResult TextForCurrentItemRequired;

        /// <summary>
        /// With no subscriber this returns an empty string; with several subscribers a delegate
        /// call returns the last handler's result.
        /// </summary>
        private string OnTextForCurrentItemRequired(int index)
        {
            var text = "";
            if (TextForCurrentItemRequired != null)
                text = TextForCurrentItemRequired(index);

            return text;
        }

        #endregion

        #region -- constructor --
        public ComboBoxCustomDropDown() : base()
        {
            // Owner drawing routes list items through OnDrawItem.
            this.DrawMode = DrawMode.OwnerDrawVariable;
            DropDownStyle = ComboBoxStyle.DropDownList;

            this.MouseEnter += (_, __) =>
            {
                this.MouseInsideFlag = true;
            };

            this.MouseLeave += (_, __) =>
            {
                this.MouseInsideFlag = false;
            };

            // Closing the list clears the pressed look and repaints at once; the next mouse move
            // inside sets it again.
            this.DropDownClosed += (_, __) =>
            {
                this.MouseInsideFlag = false;
                this.Invalidate();
            };

            this.MouseMove += ComboBoxCustomDropDown_MouseMove;

            // UserPaint makes WinForms call OnPaint for the control face, so the closed box is
            // drawn by OnPaint and not by the system.
            this.SetStyle(ControlStyles.UserPaint, true);
        }
        #endregion

        #region -- Mouse scroll, kill wheel --
        /// <summary>
        /// Base is not called, so the wheel never scrolls the selection. Marking the event handled
        /// also stops it from going further.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            ((HandledMouseEventArgs)e).Handled = true;
        }
        #endregion

        #region -- base method overwrites --

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Only items of an open list with a valid index are passed on; index -1 comes for the
            // closed box, which OnPaint draws.
            if (this.DroppedDown && e.Index != -1)
                base.OnDrawItem(e);
        }
        #endregion

        #region -- event handler --

        private void ComboBoxCustomDropDown_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.DroppedDown)
            {
                if (!MouseInsideFlag)
                {
                    // Raising MouseEnter here runs the handler that sets MouseInsideFlag. This
                    // restores the pressed look when the pointer is already inside after the list
                    // closes.
                    this.OnMouseEnter(null);
                    this.Invalidate();
                }
            }
        }
        #endregion

        private bool MouseInsideFlag = false;

        protected override void OnPaint(PaintEventArgs e)
        {
            PushButtonState state = PushButtonState.Normal;
            ComboBoxState dropDownState = ComboBoxState.Normal;
            if (MouseInsideFlag)
            {
                state = PushButtonState.Pressed;
                dropDownState = ComboBoxState.Pressed;
            }

            Rectangle stateRectangle = new Rectangle(0, 0, this.Width, this.Height);
            // The arrow button is 20 px wide at the right edge, inset 1 px top and bottom. For
            // Width 120 and Height 24 it is (100, 1, 20, 22).
            Rectangle dropDownButtonRectangle = new Rectangle(this.Width - 20, 1, 20, this.Height - 2);
            ButtonRenderer.DrawButton(e.Graphics, stateRectangle, state);

            string text = this.SelectedIndex != -1 ? OnTextForCurrentItemRequired(this.SelectedIndex) : "";

            using (SolidBrush backBrush = new SolidBrush(Color.Black))
            {
                Size textSize = TextRenderer.MeasureText(e.Graphics, text, Font);
                // The text is centred vertically with integer division: Height 24 and text height
                // 15 give y = 12 - 7 = 5.
                TextRenderer.DrawText(e.Graphics, text, Font, new Point(5, this.Height / 2 - textSize.Height / 2), Color.Black);
            }
            ComboBoxRenderer.DrawDropDownButton(e.Graphics, dropDownButtonRectangle, dropDownState);
        }
    }
}
