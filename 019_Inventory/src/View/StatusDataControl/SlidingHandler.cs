/*
 * Slides a left grid narrower to reveal a right-hand grid beside it, and back again, when a toggle
 * button is clicked. The click handler flips CurrentSliderState, and ToggleSlideState computes
 * start and end positions and hands them to performTransition, which moves the right grids and
 * resizes the left one in ten timed steps. ToggleSlideState also adjusts the left grid's columns
 * so only the name column remains while open. Which right grid appears, pipe or shaft, follows
 * DataFilter's current main object, and FilterChanged swaps them while open; a flag under a lock
 * rejects clicks while a slide is running.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FirstPreview.View.StatusDataControl;
using Inventory.Filters;

namespace Inventory.View.StatusDataControl
{
    public class SlidingHandler
    {
        private readonly DataGridView dgvLeft;
        private readonly DataGridView dgvRightPipe;
        private readonly DataGridView dgvRightShaft;
        private readonly Button buttonTrigger;
        private readonly string leftDGVNameColumnName;
        
        /// <summary>
        /// When false, each slide jumps straight to its end position.
        /// </summary>
        public bool UseAnimation { get; set; }
        /// <summary>
        /// Starts as CLOSE and is flipped by each accepted click before the slide begins.
        /// </summary>
        public SliderState CurrentSliderState { get; private set; } // defining the default slide state

        /// <summary>
        /// Supplies the user's column visibility, indexed by column index, used to decide what
        /// stays or returns visible.
        /// </summary>
        private LeftDGVManagerVisibleColumns columns;
        /// <summary>
        /// Starts all true with one entry per user column; SetColumnState records the open-state
        /// visibility here.
        /// </summary>
        private bool[] temporaryColumnVisibility;
        /// <summary>
        /// Captured at construction; every animation step is posted to it.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;

        /// <summary>
        /// Counts clicks only for the debug output.
        /// </summary>
        private int counter = 0;
        /// <summary>
        /// 1 while a slide is running and 0 otherwise; read and written only under locker.
        /// </summary>
        private int animationCounter = 0;
        private object locker = new object();

        public SlidingHandler(Button trigger, DataGridView left, string leftNameColumnName, LeftDGVManagerVisibleColumns visibleCols, DataGridView rightPipe, DataGridView rightShaft, bool useAnimation = true)
        {
            this.dgvLeft = left;
            this.leftDGVNameColumnName = leftNameColumnName;
            this.dgvRightPipe = rightPipe;
            this.dgvRightShaft = rightShaft;
            this.UseAnimation = useAnimation;
            this.synchronizationContext = SynchronizationContext.Current;
            this.CurrentSliderState = SliderState.CLOSE;

            this.buttonTrigger = trigger;
            this.buttonTrigger.Click += Trigger_Click;

            this.columns = visibleCols;
            this.temporaryColumnVisibility = Enumerable.Repeat(true, this.columns.UserColumns.Length).ToArray();
        }

        /// <summary>
        /// While open, shows the right grid matching the new main object and hides the other; while
        /// closed, or for any other main object, visibility is left as it is.
        /// </summary>
        public void FilterChanged()
        {
            if (CurrentSliderState == SliderState.OPEN)
            {
                bool pipeSelected = DataFilter.Instance.CurrentMainObject == MainObjects.PIPE;
                bool shaftSelected = DataFilter.Instance.CurrentMainObject == MainObjects.SHAFT;

                if (pipeSelected) { 
                    dgvRightPipe.Visible = true;
                    dgvRightShaft.Visible = false;
                }
                else if (shaftSelected)
                {
                    dgvRightShaft.Visible = true;
                    dgvRightPipe.Visible = false;
                }
            }
        }
        

        /// <summary>
        /// Rejects clicks while a slide is running, flips the state and button text, awaits the
        /// slide, then clears the running flag. The flag is set before the first await, so a click
        /// handled during the animation's delays is turned away.
        /// </summary>
        private async void Trigger_Click(object sender, EventArgs e)
        {
            counter++;
            lock (locker)
            {
                if (animationCounter > 0)
                { 
                    Debug.WriteLine("Status: Toggle Denied " + counter);
                    return;
                }
                animationCounter = 1;
            }
            Debug.WriteLine("Status: Toggle Passed " + counter);

            
            if (CurrentSliderState == SliderState.CLOSE)
            {
                CurrentSliderState = SliderState.OPEN;
                buttonTrigger.Text = ">>";
            }
            else
            {
                CurrentSliderState = SliderState.CLOSE;
                buttonTrigger.Text = "<<";
            }

            await ToggleSlideState(CurrentSliderState);
            
            lock (locker)
            {
                animationCounter = 0;
            }
        }

        /// <summary>
        /// Re-applies column visibility for the current state without sliding.
        /// </summary>
        public void ApplyCurrentColumnState ()
        {
            SetColumnState(this.CurrentSliderState);
        }

        /// <summary>
        /// Open: only the name column stays visible, and only if the user has it visible; the
        /// result is also stored in temporaryColumnVisibility. Close: each column's visibility is
        /// restored from the user's current selection.
        /// </summary>
        private void SetColumnState(SliderState state)
        {
            switch (state)
            {
                case SliderState.OPEN:
                    int nameColIndex = dgvLeft.Columns[leftDGVNameColumnName]?.Index ?? -1;

                    for (int i = 0; i < dgvLeft.Columns.Count; i++)
                    {
                        DataGridViewColumn col = dgvLeft.Columns[i];
                        bool visible = columns.CurrentColumns[col.Index] && i == nameColIndex;
                        temporaryColumnVisibility[i] = visible;
                        col.Visible = visible;
                    }
                    break;

                case SliderState.CLOSE:
                    for (int i = 0; i < dgvLeft.Columns.Count; i++)
                    {
                        DataGridViewColumn col = dgvLeft.Columns[i];
                        bool visible = columns.CurrentColumns[col.Index];
                        dgvLeft.Columns[i].Visible = visible;
                    }
                    break;
            }
        }

        /// <summary>
        /// Opening shrinks the left grid to the name column's width plus 25 pixels and slides the
        /// right grid in with a 20 pixel gap; closing reverses this.
        /// </summary>
        public async Task ToggleSlideState(SliderState state)
        {
            // track widths to achieve animation
            int leftDGVWidthStart = 0,
                leftDGVWidthEnd = 0;
            int leftRightGap = 20;


            switch (state)
            {
                case SliderState.OPEN:


                    leftDGVWidthEnd = dgvLeft.Columns[leftDGVNameColumnName].Width + 25;
                    leftDGVWidthStart = dgvLeft.Width;
                    
                    // Need to disable the Right Anchor temporarily to allow the DataGridView to shrink
                    // otherwise left dgv cannot shrink          
                    dgvLeft.Anchor &= ~AnchorStyles.Right;
                    
                    bool pipeSelected = DataFilter.Instance.CurrentMainObject == MainObjects.PIPE;
                    bool shaftSelected = DataFilter.Instance.CurrentMainObject == MainObjects.SHAFT;

                    // set the right datagridview 
                    dgvRightPipe.Location = new Point(dgvLeft.Location.X + dgvLeft.Width + leftRightGap, dgvLeft.Location.Y);
                    dgvRightPipe.Width = dgvLeft.Width - leftDGVWidthEnd - leftRightGap;
                    dgvRightPipe.Height = dgvLeft.Height;
                    // Both right grids get the same geometry; only the one matching the current
                    // main object is shown.
                    dgvRightPipe.Visible = pipeSelected;

                    dgvRightShaft.Location = new Point(dgvLeft.Location.X + dgvLeft.Width + leftRightGap, dgvLeft.Location.Y);
                    dgvRightShaft.Width = dgvLeft.Width - leftDGVWidthEnd - leftRightGap;
                    dgvRightShaft.Height = dgvLeft.Height;
                    dgvRightShaft.Visible = shaftSelected;
                    
                    int startDGVRightX = dgvRightPipe.Location.X;
                    // Worked example: a left grid at X 0 and width 1000, with a name column 175
                    // wide, gives an end width of 200; the right grid starts at X 1020 with width
                    // 780 and ends at X 220, so the slide distance is 800 and the left grid ends
                    // 200 wide with the 20 pixel gap before the right grid.
                    int endDGVRightX = dgvRightPipe.Location.X - leftRightGap - dgvRightPipe.Width;

                    // Column visibility and Fill mode are applied only after the slide, so the
                    // name column takes up the narrowed grid's width.
                    await performTransition(leftDGVWidthStart, leftDGVWidthEnd, startDGVRightX, endDGVRightX);
                    SetColumnState(state);
                    dgvLeft.Columns[leftDGVNameColumnName].Frozen = false;
                    dgvLeft.Columns[leftDGVNameColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    
                    break;

                case SliderState.CLOSE:

                    
                    // The left grid's new width follows from the right grid's travel, so it grows
                    // by the gap plus the right grid's width: in the open example, 200 plus 800
                    // gives 1000.
                    leftDGVWidthEnd = dgvLeft.Parent.Width;     // size of window without dgvRight
                    leftDGVWidthStart = dgvLeft.Width;

                    // Undoes the open-state Fill mode and unfrozen setting before the other
                    // columns reappear.
                    dgvLeft.Columns[leftDGVNameColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    dgvLeft.Columns[leftDGVNameColumnName].Frozen = true;

                    // SetColumnState(state) needs to set the visibility before the animation
                    // otherwise when the columns are hided the animation crashs
                    SetColumnState(state);

                    await performTransition(leftDGVWidthStart, leftDGVWidthEnd, dgvRightPipe.Location.X, dgvRightPipe.Location.X + leftRightGap + dgvRightPipe.Width);

                    // set Anchor style again the one of the initialization
                    dgvLeft.Anchor |= AnchorStyles.Right;

                    // deactivate the right datagridviews
                    dgvRightPipe.Visible = false;
                    dgvRightShaft.Visible = false;
                    break;
                    
            }
           
        }

        /// <summary>
        /// The left grid's width changes by exactly the distance the right grids move, so the two
        /// stay adjacent. A positive distance slides left and narrows; a negative one slides right
        /// and widens.
        /// </summary>
        private async Task performTransition (int leftDGVStartWidth, int leftDGVEndWidth, int rightDGVStartX, int rightDGVEndX)
        {
            int lenghtToSlide = rightDGVStartX - rightDGVEndX;

            if (!UseAnimation)
            {
                dgvLeft.Width -= lenghtToSlide;
                dgvRightPipe.Location = new Point(rightDGVEndX, dgvRightPipe.Location.Y);
                dgvRightShaft.Location = new Point(rightDGVEndX, dgvRightShaft.Location.Y);
                return;
            }

            int iterations = 10;    // parts to do the sliding smooth
            // Integer division truncates toward zero and the remainder goes into the last step, so
            // the steps sum to the distance: 803 gives nine steps of 80 and a last one of 83, and
            // -803 gives steps of -80 and a last one of -83.
            int step = (int)((double)lenghtToSlide / iterations);
            int remain = lenghtToSlide - step * iterations;

            for (int i = 0; i < iterations; i++)
            {
                if (i == iterations - 1) step += remain; // add the last bit

                // Each step is posted to the captured context rather than run directly; 30 ms pass
                // between steps, with no wait after the last.
                synchronizationContext.Post(_ =>
                {
                    dgvRightPipe.Location = new Point(dgvRightPipe.Location.X - step, dgvRightPipe.Location.Y);
                    dgvRightShaft.Location = new Point(dgvRightShaft.Location.X - step, dgvRightShaft.Location.Y);
                    // the step of the right dgv conicides with the width inverse change of the left dgv
                    dgvLeft.Width -= step;  // left dgv width
                }, null);

                if (i != iterations - 1)  await Task.Delay(30);
            }
        }
    }
}

namespace FirstPreview.View.StatusDataControl
{
    // ENUMERATOR TO DEFINE "CLOSED" BOOLEAN IN AN INTUITIVE WAY
    public enum SliderState
    {
        /// <summary>
        /// Open: the left grid is narrowed to its name column and a right grid is shown.
        /// </summary>
        OPEN = 1,
        /// <summary>
        /// CLOSE is zero, so it is also the enum's default value.
        /// </summary>
        CLOSE = 0
    }
}
