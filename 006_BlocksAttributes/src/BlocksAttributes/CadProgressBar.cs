/*
 * Drives one AutoCAD ProgressMeter at a time through static state shared by all callers.
 * StartLongOperation installs a message filter, opens the meter and works out how many caller
 * steps make one meter tick. PerformStep ticks at that rate and pumps pending messages.
 * EndLongOperation stops the meter and removes the filter. While it runs, clicks and key presses
 * are swallowed, and callers poll BreakRequest to see whether Escape was pressed.
 */
using System;

using Autodesk.AutoCAD.Runtime;
using System.Windows.Forms;

namespace BlocksAttributes
{
    public class CadProgressBar
    {
        static private bool longOperationRunning = false;
        static private MyMessageFilter filter = new MyMessageFilter();
        private static ProgressMeter meter;
        /// <summary>
        /// Upper bound on meter ticks; operations with more steps than this are scaled down to it.
        /// </summary>
        private static int limit = 100;
        // global lock
        private static object _lock = new object();

        /// <summary>
        /// Still readable after EndLongOperation, because only StartLongOperation clears the flag.
        /// </summary>
        public static bool BreakRequest
        {
            get
            {
                return filter.bCanceled;
            }
        }

        /// <summary>
        /// currentSteps counts PerformStep calls, delaySteps is the call count at which the next
        /// tick is due, and delayStep is the spacing between ticks.
        /// </summary>
        private static int currentSteps = 0;
        private static double delaySteps = 0;
        private static double delayStep = 0;

        public static void StartLongOperation(int numberOfSteps)
        {
            if (longOperationRunning)
                throw new InvalidOperationException("Long operation currently running!");
            lock(_lock)
            {
                longOperationRunning = true;
                filter.bCanceled = false;
                Application.AddMessageFilter(filter);
                meter = new ProgressMeter();
                meter.Start("Processing...");
                // For 250 steps the meter limit stays 100 and delayStep is 2.5, so ticks fall on
                // calls 1, 3, 5, 8, 10 and so on; for 40 steps the limit becomes 40 and delayStep
                // is 0.
                int limit2 = limit;
                if (numberOfSteps >= limit)
                    delayStep = (double)numberOfSteps / (double)limit;
                else
                {
                    limit2 = numberOfSteps;
                    delayStep = 0;
                }
                currentSteps = 0;
                delaySteps = 0;
                
                meter.SetLimit(limit2);
            }
        }

        public static void PerformStep()
        {
            if (!longOperationRunning)
                return;
            bool bOut = false;
            // A delayStep below 0.1, which is the zero set for short operations, ticks on every
            // call; exactly 100 steps gives delayStep 1, which also ticks on every call.
            if (delayStep < Precision.Decimal1)
                bOut = true;
            else
            {
                currentSteps++;
                if (currentSteps >= delaySteps)
                {
                    bOut = true;
                    delaySteps += delayStep;
                }
            }
            if (bOut)
            {
                meter.MeterProgress();
                // DoEvents lets the meter repaint and sends queued input through the filter, which
                // is how an Escape press reaches BreakRequest.
                Application.DoEvents();
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
        }

        public static void EndLongOperation()
        {
            if (!longOperationRunning)
                return;
            lock(_lock)
            {
                meter.Stop();
                meter = null;
                Application.RemoveMessageFilter(filter);
                longOperationRunning = false;
            }
        }

        /// <summary>
        /// While registered, swallows every key press and mouse button message; an Escape press
        /// also sets bCanceled.
        /// </summary>
        class MyMessageFilter : IMessageFilter
        {
            public const int WM_KEYDOWN = 0x0100;
            public const int WM_LBUTTONDOWN = 0x0201;
            public const int WM_LBUTTONUP = 0x0202;
            public const int WM_LBUTTONDBLCLK = 0x0203;
            public const int WM_RBUTTONDOWN = 0x0204;
            public const int WM_RBUTTONUP = 0x0205;
            public const int WM_RBUTTONDBLCLK = 0x0206;
            public const int WM_MBUTTONDOWN = 0x0207;
            public const int WM_MBUTTONUP = 0x0208;
            public const int WM_MBUTTONDBLCLK = 0x0209;

            public bool bCanceled = false;

            public bool PreFilterMessage(ref Message m)
            {
                switch(m.Msg)
                {
                    case WM_KEYDOWN:
                        Keys keyPressed = (Keys)(int)m.WParam & Keys.KeyCode;
                        if (m.Msg == WM_KEYDOWN && keyPressed == Keys.Escape)
                        {
                            bCanceled = true;
                        }
                        return true;
                    // stop all mouse clicks
                    case WM_LBUTTONDOWN:
                    case WM_LBUTTONUP:
                    case WM_LBUTTONDBLCLK:
                    case WM_RBUTTONDOWN:
                    case WM_RBUTTONUP:
                    case WM_RBUTTONDBLCLK:
                    case WM_MBUTTONDOWN:
                    case WM_MBUTTONUP:
                    case WM_MBUTTONDBLCLK:
                        return true;
                }
                return false;
            }
        }
    }
}
