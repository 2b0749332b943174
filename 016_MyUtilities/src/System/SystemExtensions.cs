/*
 * Attaches string key-value pairs to an exception's Data and returns the same exception, so it can
 * be thrown in one expression.
 */
using System;

namespace System
{
    public struct StringPair
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public StringPair(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }

    public static class SystemExtensions
    {
        public static T AddData<T>(this T e, params StringPair[] data)
            where T : Exception
        {
            foreach (var pair in data)
            {
                // A repeated key keeps its last value.
                e.Data[pair.Key] = pair.Value;
            }

            return e;
        }
    }
}
