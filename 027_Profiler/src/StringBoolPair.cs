/*
 * Pairs a text with a flag and an optional untyped tag; the two-argument constructor chains to the
 * three-argument one, leaving Tag null.
 */
using System;

namespace Profiler
{
    public class StringBoolPair
    {
        public virtual string TextValue
        {
            get;
            set;
        }

        public virtual bool BoolValue
        {
            get;
            set;
        }

        /// <summary>
        /// Callers must cast Tag back to its real type.
        /// </summary>
        public Object Tag
        {
            get;
            set;
        }

        public StringBoolPair(string text, bool value)
            : this(text, value, null)
        {

        }

        public StringBoolPair(string text, bool value, Object tag)
        {
            this.TextValue = text;
            this.BoolValue = value;
            this.Tag = tag;
        }

    }
}
