/*
 * Base for one level of a position id, fixing its maximum width and start value and leaving the
 * next-value step to subclasses.
 */
using System;
using System.Collections.Generic;

namespace Inventory.Positions.Definitions
{
    public abstract class SegmentDefinition
    {
        public int MaxCharWidth { get; }
        public virtual string StartValue { get; set; }
        /// <summary>
        /// Index n holds a format string of n zeros, for n from 0 to 9, used to zero-pad numbers to
        /// n digits; e.g. index 3 formats 7 as 007.
        /// </summary>
        protected static string[] FormatValues { get; }
        static SegmentDefinition()
        {
            var maxWidth = 10;
            var list = new List<string>();
            var format = string.Concat(System.Linq.Enumerable.Repeat("0", maxWidth));
            for (int i = 0; i < maxWidth; i++)
            {
                list.Add(format.Substring(0, i));
            }
            FormatValues = list.ToArray();
        }

        public static string SegmentDivider => ".";

        /// <summary>
        /// Widths below 1 are rejected with NotSupportedException.
        /// </summary>
        public SegmentDefinition(int charCount)
        {
            if(charCount < 1)
                throw new NotSupportedException("Number of characters must be at least 1!");
            MaxCharWidth = charCount;
        }

        public abstract string GetNextValue(string currentValue);
    }
}
