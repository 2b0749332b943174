/*
 * Stores one ObjectId, the AxisPlId of an AxisSettingsData, as an Xrecord under the key "AxisPlId"
 * in this section's dictionary, and reads it back. Both methods open a transaction with
 * doc.StartTransaction(true) and get the dictionary through GetDbDictionary.
 */
using BrameFen.CADModels.AxisSettings;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods
{
    class AxisSettingsNod : SectionNOD
    {
        public override string SectionName => "AxisSettings";

        public AxisSettingsNod(Document doc) : base(doc)
        {
        }

        public void Save(AxisSettingsData modifier)
        {
            using (var tw = doc.StartTransaction(true))
            {
                var dic = GetDbDictionary(tw);
                dic.SetXrecordValue(tw.Tr, "AxisPlId", modifier.AxisPlId);
            }
        }

        public void Load(AxisSettingsData modifier)
        {
            using (TransactionWrapper tw = doc.StartTransaction(true))
            {
                var dic = GetDbDictionary(tw);
                // With no section dictionary, Load returns and the modifier keeps whatever
                // AxisPlId it already had.
                if (dic == null) return;

                string key = "AxisPlId";
                // A missing key is likewise no error: AxisPlId is left unchanged rather than
                // reset.
                if (dic.Contains(key))
                {
                    modifier.AxisPlId = dic.GetXrecordValue<ObjectId>(tw, key);
                }
            }
        }
    }
}
