/*
 * Keeps the object ids of two network polylines, SMP and DMP, in a drawing dictionary section.
 * Each id is held as a one-element Xrecord. Load restores both ids into the NetworkPolylineManager
 * only when the section exists and already holds the SMP entry.
 */
using BrameFen.CADModels.NetworkLines;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods;

class NetworkLineNOD : SectionNOD
{
    public override string SectionName => "NetworkLine";

    public NetworkLineNOD(Autodesk.AutoCAD.ApplicationServices.Document doc) : base(doc)
    {
    }

    public void Save(NetworkPolylineManager mgr)
    {
        using (TransactionWrapper tr = doc.StartTransaction(true))
        {
            DBDictionary targetDict = GetDbDictionary(tr);
            // The collection expression wraps the single id into a one-element value list; Load
            // reads it back at index 0.
            targetDict.SetXrecordValue(tr, "PolylineSMP", [mgr.PolylineSMPId]);
            targetDict.SetXrecordValue(tr, "PolylineDMP", [mgr.PolylineDMPId]);
        }
    }

    public void Load(NetworkPolylineManager mgr)
    {
        using (TransactionWrapper tr = doc.StartTransaction(true))
        {
            DBDictionary targetDict = GetDbDictionary(tr);
            // With no section dictionary or no "PolylineSMP" entry, the manager is left untouched.
            // Only the SMP key is tested, because Save always writes both entries together.
            if (targetDict == null) return;
            if (!targetDict.Contains("PolylineSMP")) return;
            ObjectId polylineSMPId = targetDict.GetXrecordValue<ObjectId>(tr, "PolylineSMP", 0);
            ObjectId polylineDMPId = targetDict.GetXrecordValue<ObjectId>(tr, "PolylineDMP", 0);

            // Both ids are handed over in one call, SMP first, matching the order they are read.
            mgr.AssignExisting(polylineSMPId, polylineDMPId);
        }
    }
}
