/*
 * Presents the slope color ranges of the current color source for editing in a WPF window.
 * ColorRangesViewModel builds one ColorRangeModel per range, handing each its neighbours so it can
 * show its interval text, and rebuilds the whole list after every add, remove or reset. Changing a
 * model's color writes straight to the underlying ColorRange. Notify supplies the property change
 * events used by these view models and by TextSettingsViewModel.
 */
using DTM.DTM.Markings.Coloring;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace DTM.DTM.Views.ColorRangesModels
{
    public class ColorRangeModel : Notify
    {
        public static int Precision { get => ColorRangesViewModel.UIPrecision; }
        public ColorRange Source { get; }
        public System.Drawing.Color Color 
        {
            get => Source.Color;
            // OnPropertyChanged runs the assignment, then raises PropertyChanged with the caller
            // name "Color".
            set => OnPropertyChanged(() => Source.Color = value);
        }
        public string StartRange { get; }
        public string EndRange { get; }
        public string RangeString { get; }

        public ColorRangeModel(ColorRange previous, ColorRange current, ColorRange next)
        {
            Source = current;
            // The first range has no lower bound shown and the last no upper bound; both display "
            // -".
            StartRange = previous == null ? "  -" : DoubleHelper.ToStringInvariant(current.Start, "F" + Precision.ToString());
            // A range ends one display step before the next one starts: with precision 1 and a
            // next start of 10, the end shows "9.9 %".
            EndRange = next == null ? "  -" : DoubleHelper.ToStringInvariant((next.Start - (1 / Math.Pow(10, Precision))), "F" + Precision.ToString());
            if (previous != null) StartRange += " %";
            if (next != null) EndRange += " %";
            var prefix = "Intervall";
            // Both bounds are padded to 10 characters so the intervals line up in a list.
            RangeString = $"{prefix}: [" + StartRange.PadLeft(10) + " , " + EndRange.PadLeft(10) + "]";
        }
    }

    public class ColorRangesViewModel : Notify
    {
        public static int UIPrecision { get; private set; }
        public System.Drawing.Color DefaultColor { get; set; }
        public List<ColorRangeModel> Ranges { get; private set; }
        TriangleSlopeColorSource currentSource;
        ColorRangeModel _current;
        public ColorRangeModel Current
        {
            get => _current;
            set
            {
                OnPropertyChanged(() => _current = value);
                // CanRemoveRange depends on Current, so it is announced after each selection
                // change.
                OnPropertyChanged(null, nameof(CanRemoveRange));
            }
        }
        /// <summary>
        /// At least one range must remain.
        /// </summary>
        public bool CanRemoveRange { get => Current != null && Ranges.Count > 1; }
        string _newRange = "";
        public string NewRange
        {
            get => _newRange;
            set
            {
                if (value != "")
                {
                    // Non-empty text that is not a number makes double.Parse throw before the
                    // field is assigned, so the stored value stays unchanged.
                    double.Parse(value, CultureInfo.InvariantCulture);
                }

                OnPropertyChanged(() => _newRange = value);
            }
        }
        public ColorRangesViewModel()
        {
            UIPrecision = TriangleSlopeColorSource.SlopePrecision;
            // The precision that stays in effect is 1, which ColorRangeModel reads through
            // Precision.
            UIPrecision = 1;
            currentSource = ColorSourceManager.Current;            
            Refresh();
        }
        /// <summary>
        /// Rebuilds every model because each one's interval text depends on its neighbours; the
        /// selection is cleared afterwards.
        /// </summary>
        private void Refresh()
        {
            Ranges = new List<ColorRangeModel>();
            for (int i = 0; i < currentSource.Ranges.Count; i++)
            {
                var previous = i > 0 ? currentSource.Ranges[i - 1] : null;
                var current = currentSource.Ranges[i];
                var next = i < (currentSource.Ranges.Count - 1) ? currentSource.Ranges[i + 1] : null;
                var range = new ColorRangeModel(previous, current, next);
                Ranges.Add(range);
            }
            OnPropertyChanged(null, nameof(Ranges));
            Current = null;
        }
        public void AddRange()
        {
            double newValue;
            if (!double.TryParse(NewRange, NumberStyles.Float, CultureInfo.InvariantCulture, out newValue))
            {
                System.Windows.MessageBox.Show("Range is not valid!");
                return;
            }
            // The index returned by the source picks the rebuilt model to select below; a negative
            // index leaves nothing selected.
            var idx = currentSource.AddRange(newValue);
            //Parsing and sorting might have messed up the entered value
            Refresh();
            Current = idx >= 0 ? Ranges[idx] : null;
            NewRange = "";
        }
        public void RemoveRange()
        {
            if (Current == null)
            {
                System.Windows.MessageBox.Show("Please select a range!");
                return;
            }
            currentSource.RemoveRange(Current.Source);
            Refresh();
        }
        public void Reset()
        {
            ColorSourceManager.Reset();
            // The source is read again because Reset may put a different instance in place.
            currentSource = ColorSourceManager.Current;
            Refresh();
        }
        public void ChangeCurrentColor(ColorRangeModel range)
        {
            var dialog = new System.Windows.Forms.ColorDialog();
            dialog.Color = range.Color;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Assigning through the model updates the ColorRange and raises Color.
                range.Color = dialog.Color;
            }
        }
    }

    public class ColorRangeController
    {
        public static bool Run()
        {            
            var viewModel = new ColorRangesViewModel();
            var colorRanges = new ColorRangesWindow
            {
                DataContext = viewModel
            };
            // A dialog closed without a result counts as false.
            return colorRanges.ShowDialog().GetValueOrDefault();
        }
    }
    public class Notify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(Action a = null, [CallerMemberName] string propertyName = null)
        {
            a?.Invoke();
            // The action runs before the event, so listeners already see the new value.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
