using System.Collections.Generic;
using System.Linq;

namespace Isybau2015.ReferenceTables {
    /// <summary> A code list: code → text. </summary>
    public interface IReferenceTable {
        List<KeyValuePair<string, string>> Values { get; }
    }

    /// <summary>
    /// Base of the code lists. Each list holds the codes the program writes or asks for by code;
    /// GetValue gives the text of a code, null for a code the list does not know.
    /// </summary>
    public abstract class ReferenceTable<T> : IReferenceTable where T : ReferenceTable<T>, new() {
        public static T Instance { get; } = new T();

        public List<KeyValuePair<string, string>> Values { get; } = new List<KeyValuePair<string, string>>();

        protected void Add(string code, string text) {
            Values.Add(new KeyValuePair<string, string>(code, text));
        }

        public string GetValue(string code) {
            return Values.Where(v => v.Key == code).Select(v => v.Value).FirstOrDefault();
        }
    }
}
