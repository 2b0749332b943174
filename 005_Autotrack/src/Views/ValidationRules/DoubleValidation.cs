/*
 * Validates text as a double for WPF bindings. Text is parsed with the binding culture, then
 * rejected if empty, unparsable, within the precision tolerance of zero unless IncludeZero, or of
 * a sign that is not allowed. By default only positive values pass.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Autotrack.Views.ValidationRules
{
    class DoubleValidation : ValidationRule
    {
        public bool IncludeZero { get; set; } = false;
        public bool IncludePositive { get; set; } = true;
        public bool IncludeNegative { get; set; } = false;
        private int precision = 2;
        private double precisionD = 0.01;
        /// <summary>
        /// The tolerance is 10 to the minus Precision. For example, 3 gives 0.001. Values of 0 or
        /// below are clamped to 0, giving a tolerance of 0.
        /// </summary>
        public int Precision
        {
            get => precision;
            set
            {
                if (value <= 0)
                    value = 0;
                precision = value;
                if (value == 0)
                    precisionD = 0;
                else
                    precisionD = 1 / Math.Pow(10, value);
            }
        }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var strVal = value as string;
            if (string.IsNullOrEmpty(strVal))
                return new ValidationResult(false, "Value can't be empty!");

            double vOut;
            if (!double.TryParse(strVal, NumberStyles.Float, cultureInfo, out vOut))
                return new ValidationResult(false, "Value is invalid!");

            if (!this.IncludeZero)
            {
                // The tolerance comes from Precision, 0.01 by default, and is handed to
                // DoubleHelper.AreEqual.
                if (DoubleHelper.AreEqual(0, vOut, precisionD))
                    return new ValidationResult(false, "Value is zero");
            }
            // Exact zero passes both sign checks, since it is neither above nor below 0. Example
            // with the defaults: "-3" is not zero and not positive, so it fails with "Negative
            // value not allowed."
            if(!this.IncludePositive)
            {
                if(vOut > 0)
                    return new ValidationResult(false, "Positive value not allowed.");
            }
            if (!this.IncludeNegative)
            {
                if (vOut < 0)
                    return new ValidationResult(false, "Negative value not allowed.");
            }

            return new ValidationResult(true, null);
        }
    }
}
