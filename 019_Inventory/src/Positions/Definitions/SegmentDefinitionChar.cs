/*
 * Single-character level that steps through digits, lowercase or uppercase letters and wraps
 * around within the same range.
 */
using System.Linq;

namespace Inventory.Positions.Definitions
{
    public class SegmentDefinitionChar : SegmentDefinition
    {
        public bool Incremented { get; set; } = true;
        public override string StartValue
        {
            get { return _StartValue.ToString(); }
            // Keeps only the first character; an empty string stores a space.
            set
            {
                _StartValue = ' ';
                if (value.Length > 0)
                    _StartValue = value.First();
            }
        }

        private char _StartValue = 'a';

        public SegmentDefinitionChar() : base(1) { }

        /// <summary>
        /// Returns the input unchanged when it is null or empty, when Incremented is false, or when
        /// its first character lies outside the three ranges. Otherwise only the first character
        /// advances: c becomes d, and z gives (25 + 1) % 26 = 0, which maps back to a, just as 9
        /// wraps to 0.
        /// </summary>
        public override string GetNextValue(string currentValue)
        {
            if (string.IsNullOrEmpty(currentValue) || !Incremented)
                return currentValue;
            var character = currentValue.First();
            int start = 0;
            int end = 0;
            /*
             * '0' 	48  30
             * '9'	57  39
             * 'a'	97
             * 'z'	122 
             * 'A'	65
             * 'Z'	90
             */
            if ('0' <= character && character <= '9')
            {
                start = 48;
                end = 57;
            }
            else if ('a' <= character && character <= 'z')
            {
                start = 97;
                end = 122;
            }
            else if ('A' <= character && character <= 'Z')
            {
                start = 65;
                end = 90;
            }
            else
            {
                return currentValue;
            }

            var resultInt = (int)character - start;
            resultInt = (resultInt + 1) % (end + 1 - start);
            resultInt += start;
            return ((char)resultInt).ToString();
        }
    }
}
