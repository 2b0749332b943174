/*
 * Zero-padded numeric level whose next value adds Increment and wraps at ten to the power of the
 * constructor width.
 */
using System;

namespace Inventory.Positions.Definitions
{
    public class SegmentDefinitionNumber : SegmentDefinition
    {
        public int Increment { get; set; } = 1;
        string _StartNumberString { get; set; }
        int _StartNumber { get; set; } = 1;
        public override string StartValue
        {
            get
            {
                return _StartNumberString;
            }
            // Parses the value and pads it to its own length, clamped to MaxCharWidth; with width
            // 2, 7 stays 7 and 0005 becomes 05, and later GetNextValue results use that narrowed
            // width.
            set
            {
                _StartNumber = int.Parse(value);
                CurrentCharWidth = value.Length;
                if (CurrentCharWidth > MaxCharWidth)
                    CurrentCharWidth = MaxCharWidth;
                _StartNumberString = _StartNumber.ToString(FormatValues[CurrentCharWidth]);
            }
        }
        public int CurrentCharWidth { get; private set; }
        public int MaxNumber { get; private set; }

        public SegmentDefinitionNumber(int charCount) : base(charCount)
        {
            CurrentCharWidth = charCount;
            MaxNumber = (int)Math.Pow(10, charCount);

            StartValue = _StartNumber.ToString(FormatValues[CurrentCharWidth]);
        }

        /// <summary>
        /// With width 2 and Increment 1, 99 gives 100 % 100 = 0, formatted as 00.
        /// </summary>
        public override string GetNextValue(string currentValue)
        {
            int currentInt = int.Parse(currentValue);
            var result = currentInt + Increment;
            return (result % MaxNumber).ToString(FormatValues[CurrentCharWidth]);
        }
    }
}
