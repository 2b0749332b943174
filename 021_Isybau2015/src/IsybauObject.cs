using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Isybau2015 {
    /// <summary>
    /// Base of every ISYBAU model class. A value is "set" once its property was assigned (or read
    /// from the file); only set values are written back. XxxIsSet and XxxFormatted read the same store.
    /// </summary>
    public abstract class IsybauObject {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        protected T Get<T>([CallerMemberName] string name = null) {
            return Values.TryGetValue(name, out var v) && v != null ? (T)v : default(T);
        }

        protected void Set<T>(T value, [CallerMemberName] string name = null) {
            Values[name] = value;
        }

        /// <summary> For XxxIsSet: true when Xxx holds a value. </summary>
        protected bool IsSet([CallerMemberName] string name = null) {
            return Values.TryGetValue(name.Substring(0, name.Length - "IsSet".Length), out var v) && v != null;
        }

        /// <summary> For XxxIsSet: false drops the value; true keeps it (or sets the type's default). </summary>
        protected void SetIsSet(bool value, [CallerMemberName] string name = null) {
            var key = name.Substring(0, name.Length - "IsSet".Length);
            if (!value)
                Values.Remove(key);
            else if (!IsSet(name)) {
                var type = GetType().GetProperty(key).PropertyType;
                Values[key] = type.IsValueType ? Activator.CreateInstance(type) : (type == typeof(string) ? "" : null);
            }
        }

        /// <summary> For XxxFormatted: display text of Xxx, empty when it is not set. </summary>
        protected string Formatted([CallerMemberName] string name = null) {
            Values.TryGetValue(name.Substring(0, name.Length - "Formatted".Length), out var v);
            return FormatValue(v);
        }

        /// <summary> For XxxComboBoxValue: the code of Xxx as the code list's key, null when not set. </summary>
        protected string ComboBoxValue([CallerMemberName] string name = null) {
            Values.TryGetValue(name.Substring(0, name.Length - "ComboBoxValue".Length), out var v);
            return v == null ? null : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        internal static string FormatValue(object v) {
            switch (v) {
                case null: return "";
                case bool b: return b ? "Ja" : "Nein";
                case DateTime d: return d.TimeOfDay == TimeSpan.Zero ? d.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : d.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return v.ToString();
            }
        }
    }

    /// <summary>
    /// A model class with its owner. The owner is fixed by the constructor and moves only when the
    /// structure manager merges a collective into another Identifikation.
    /// </summary>
    public abstract class IsybauObject<TParent> : IsybauObject {
        public TParent Parent { get; set; }

        protected IsybauObject(TParent parent) {
            Parent = parent;
        }
    }
}
