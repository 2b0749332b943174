/*
 * Backs the text settings dialog: Prefix, Suffix and Decimals write straight to a TextFormatter,
 * while height and offsets are kept as typed text and converted by Validate. Validate parses the
 * text, keeps the formatter's previous value when parsing fails or the value is too small, and
 * records errors per property for INotifyDataErrorInfo. The formatter is edited in place while the
 * user types.
 */
using DTM.DTM.Models;
using DTM.DTM.Views.ColorRangesModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DTM.DTM.ViewModels
{
    class TextSettingsViewModel : Notify, INotifyDataErrorInfo
    {
        public TextFormatter TextFormatter { get; }
        public DialogResult Result { get; private set; }
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
        public bool HasErrors => errors.Any();
        /// <summary>
        /// Choices offered for Decimals: 0 through 9.
        /// </summary>
        public int[] AllDecimals { get => Enumerable.Range(0, 10).ToArray(); }
        public string Prefix
        {
            get => TextFormatter.Prefix;
            set => TextFormatter.Prefix = value;
        }
        public string Suffix
        {
            get => TextFormatter.Suffix;
            set => TextFormatter.Suffix = value;
        }
        public int Decimals
        {
            get => TextFormatter.Decimals;
            set => TextFormatter.Decimals = value;
        }
        string textHeight;
        public string TextHeight
        {
            get => textHeight;
            set
            {
                textHeight = value;
                // The raw text is stored and announced before validation, so invalid input stays
                // visible in the box.
                OnPropertyChanged(null, nameof(TextHeight));
                // Example: "0.005" is below the 0.01 minimum, so an error is recorded and
                // TextHeight keeps its old value.
                TextFormatter.TextHeight = Validate(value, TextFormatter.TextHeight, minValue: 0.01);
            }
        }
        string offsetX;
        public string OffsetX
        {
            get => offsetX;
            set
            {
                offsetX = value;
                OnPropertyChanged(null, nameof(OffsetX));
                TextFormatter.OffsetX = Validate(value, TextFormatter.OffsetX);
            }
        }
        string offsetY;
        public string OffsetY
        {
            get => offsetY;
            set
            {
                offsetY = value;
                OnPropertyChanged(null, nameof(OffsetY));
                TextFormatter.OffsetY = Validate(value, TextFormatter.OffsetY);
            }
        }

        List<DataErrorsChangedEventArgs> errors = new List<DataErrorsChangedEventArgs>();
        public TextSettingsViewModel(TextFormatter textFormatter = null)
        {
            // Without an argument the static lastFormatter is used, so every dialog opened that
            // way shares and keeps the same settings.
            TextFormatter = textFormatter ?? lastFormatter;
            // N2 output can include group separators, such as "1,234.50", which Validate accepts
            // through AllowThousands.
            TextHeight = DoubleHelper.ToStringInvariant(TextFormatter.TextHeight, "N2");
            OffsetX = DoubleHelper.ToStringInvariant(TextFormatter.OffsetX, "N2");
            OffsetY = DoubleHelper.ToStringInvariant(TextFormatter.OffsetY, "N2");
        }
        /// <summary>
        /// CallerMemberName supplies the calling setter's name, such as "OffsetX". Any earlier
        /// error for that property is cleared first, and ErrorsChanged is raised when the property
        /// had or now has an error.
        /// </summary>
        private double Validate(string value, double defaultValue, double minValue = double.MinValue, [CallerMemberName] string property = null)
        {
            var result = defaultValue;
            var error = errors.FirstOrDefault(x => x.PropertyName == property);
            var hadError = false;
            if (error != null)
            {
                hadError = true;
                errors.Remove(error);
            }
            double parsed;
            if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsed) || parsed < minValue)
            {
                hadError = true;
                errors.Add(new DataErrorsChangedEventArgs(property));
            }
            else
            {
                result = parsed;
            }
            if (hadError)
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(property));
            }
            return result;
        }
        /// <summary>
        /// A null or empty name returns the errors of all properties.
        /// </summary>
        public IEnumerable GetErrors(string propertyName) => string.IsNullOrEmpty(propertyName) ? errors : errors.Where(x => x.PropertyName == propertyName);
        public void Close(DialogResult result)
        {
            Result = result;
        }
        static TextFormatter lastFormatter = new TextFormatter();
    }
}
