using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using MyUtilities.Helpers;


namespace CadPlugin.Common
{
    internal class CADDBDictionaryHelper
    {

        /// <summary>
        /// Returns subdictionary of currentDictionaryId.
        /// If it does not exist, creates one and returns it instead
        /// </summary>
        /// <param name="tr">Opened transaction</param>
        /// <param name="currentDictionaryId">Dictionary in which to search/create sub dictionary</param>
        /// <param name="subNames">List of subdictionary names and their subdictionary names</param>
        public static DBDictionary GetSubDictionary(Transaction tr, ObjectId currentDictionaryId, params string[] subNames) {
            // Follows subNames one level at a time, creating each missing level; the caller's
            // transaction must be able to write to the dictionary.
            DBDictionary current = tr.GetObject(currentDictionaryId, OpenMode.ForRead) as DBDictionary;
            return current.OpenSubDictionary(tr, subNames);
        }
    }
}
