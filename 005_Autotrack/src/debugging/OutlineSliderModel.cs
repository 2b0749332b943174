/*
 * View model for stepping through recorded SingleIteration objects with two indices. Setting
 * MainIndex selects the matching entry of Iterations, or null when the index is out of range.
 * Selecting an iteration resets SubIterationIndex to -1 if it no longer fits.
 */
using Autotrack.Helpers;
using System.Windows;
using System.Collections.Generic;
using Autotrack.Exceptions;

namespace Autotrack.debugging
{
    internal class OutlineSliderModel : Notify
    {
        int mainIteration;
        int subIteration;
        SingleIteration selected;
        bool drawFinalOutline;
        bool drawIteration;

        public List<SingleIteration> Iterations { get; set; }

        public SingleIteration SelectedIteration
        {
            get => selected; set
            {
                selected = value;
                OnPropertyChanged(nameof(SelectedIteration));
                // With no selection the count is 0, so any non-negative sub index resets. An index
                // of 3 with 3 layout iterations also resets.
                if (subIteration >= (selected?.LayoutIterations.Count ?? 0))
                    SubIterationIndex = -1;
                OnPropertyChanged(nameof(SubIterationsCount));
            }
        }

        /// <summary>
        /// This is the highest valid sub index, not the count: 4 layout iterations give 3, and an
        /// empty list gives -1.
        /// </summary>
        public int SubIterationsCount => selected == null ? 0 : selected.LayoutIterations.Count - 1;
        public bool DrawFinalOutline
        {
            get => drawFinalOutline; set
            {
                drawFinalOutline = value;
                OnPropertyChanged(nameof(DrawFinalOutline));
            }
        }
        public int MainIndex
        {
            get
            {
                return mainIteration;
            }
            set
            {
                mainIteration = value;
                OnPropertyChanged(nameof(MainIndex));
                // Iterations must be set before MainIndex, since its Count is read here.
                if (value < 0 || value >= Iterations.Count)
                    SelectedIteration = null;
                else
                    SelectedIteration = Iterations[value];
            }
        }

        public int SubIterationIndex
        {
            get
            {
                return subIteration;
            }
            set
            {
                subIteration = value;
                OnPropertyChanged(nameof(SubIterationIndex));
            }
        }
    }
}
