using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Common
{
    public static class CADDBDictionaryExtensions
    {
        /// <summary>
        /// Follows the keys one level down each, creating every missing sub dictionary, and
        /// returns the last one opened for write. No keys give the dictionary itself.
        /// </summary>
        public static DBDictionary OpenOrCreateSubDictionary(this DBDictionary dict, Transaction tr, params string[] keys)
        {
            var current = dict;
            foreach (var key in keys)
            {
                if (current.Contains(key))
                {
                    current = (DBDictionary)tr.GetObject(current.GetAt(key), OpenMode.ForWrite);
                    continue;
                }
                if (!current.IsWriteEnabled)
                    current.UpgradeOpen();
                var sub = new DBDictionary();
                current.SetAt(key, sub);
                tr.AddNewlyCreatedDBObject(sub, true);
                current = sub;
            }
            if (!current.IsWriteEnabled)
                current.UpgradeOpen();
            return current;
        }

        /// <summary>
        /// Follows the keys one level down each and returns the last sub dictionary opened for
        /// read, or null as soon as a key is missing.
        /// </summary>
        public static DBDictionary OpenSubDictionary(this DBDictionary dict, Transaction tr, params string[] keys)
        {
            var current = dict;
            foreach (var key in keys)
            {
                if (!current.Contains(key))
                    return null;
                current = tr.GetObject(current.GetAt(key), OpenMode.ForRead) as DBDictionary;
                if (current == null)
                    return null;
            }
            return current;
        }
    }
}
