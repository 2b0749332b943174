/*
 * Holds a static map from damage code to icon file, filled once from CadImageAssociationsLoader,
 * and resolves codes with a fallback by first letter. The static constructor throws when the
 * definitions give no "default_pipe" or "default_shaft" entry, so the first use of the class then
 * fails with a TypeInitializationException.
 */
using System.Collections.Generic;

namespace CadPlugin.Inventories.DataDrawers
{
    class DamageKodeImageAssociator
    {
        private static Dictionary<string, string> kodeFileName;

        static DamageKodeImageAssociator()
        {
            kodeFileName = new Dictionary<string, string>();
            kodeFileName["default_pipe"] = null;
            kodeFileName["default_shaft"] = null;
            var h = CadImageAssociationsLoader.Load();
            foreach (var kvp in h) kodeFileName[kvp.Key] = kvp.Value;
            if (kodeFileName["default_pipe"] == null) throw new System.IO.FileNotFoundException("Default icons for pipe damage has not been found! Check definition.txt.");
            if (kodeFileName["default_shaft"] == null) throw new System.IO.FileNotFoundException("Default icons for shaft damage has not been found! Check definition.txt.");
        }

        public static IEnumerable<string> GetAllImageFileNames()
        {
            foreach (var v in kodeFileName.Values) yield return v;
        }

        public static string GetImageName(string kode)
        {
            // An exact match wins; otherwise a code starting with 'B' gets the pipe default and
            // one starting with 'D' the shaft default, e.g. an unlisted "BXY" gets the pipe
            // default, while an empty code throws on kode[0].
            if (kodeFileName.ContainsKey(kode)) return kodeFileName[kode];
            else if (kode[0] == 'B') return kodeFileName["default_pipe"];
            else if (kode[0] == 'D') return kodeFileName["default_shaft"];
            else return null;
        }
    }
}
