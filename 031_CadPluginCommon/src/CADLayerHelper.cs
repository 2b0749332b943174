using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

namespace CadPlugin.Common
{
    /// <summary>
    /// Snapshot of one layer's on/off and frozen flags, as filled by GetAllLayersData and applied
    /// by SetLayersData.
    /// </summary>
    public class LayerVisibilityData
    {
        public string Name { get; set; }
        public bool IsOff { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsVisible => !IsOff && !IsFrozen;

        public LayerVisibilityData(string name, bool isOff, bool isFrozen)
        {
            Name = name;
            IsOff = isOff;
            IsFrozen = isFrozen;
        }
    }

    public static class CADLayerHelper
    {
        private static bool isDefaultLayer(string layerName)
            => layerName == "0";

        /// <summary>
        /// A null argument leaves that flag unchanged.
        /// </summary>
        private static void setLayerVisibility(LayerTableRecord lt, bool? isOff = null, bool? isFrozen = null)
        {
            // Layer "0" is never switched off here: a request to turn it off freezes it, and
            // turning it on leaves the frozen flag as given or as it was. So turning "0" back on
            // does not thaw it unless isFrozen is false.
            if (lt.Name == "0")
            {
                lt.IsFrozen = isOff == true ||  (isFrozen ?? lt.IsFrozen);
            }
            else 
            {
                if (isOff.HasValue)
                    lt.IsOff = isOff.Value;
                if (isFrozen.HasValue)
                    lt.IsFrozen = isFrozen.Value;
            }
        }

        /// <summary>
        /// Sets current database layer. <br/><br/>
        /// If layerName is null, set to default layer (layer "0")
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>
        public static bool SetCurrentLayer(this Document doc, string layerName = null)
        {
            bool success = false;
            using (var tr = doc.StartTransaction())
            {
                // A null name selects layer "0"; a name not in the table leaves the current layer
                // unchanged and returns false.
                if (layerName == null)
                {
                    doc.Database.Clayer = doc.Database.LayerZero;
                    success = true;
                }
                else if (tr.LayerTable.Has(layerName))
                {
                    doc.Database.Clayer = tr.LayerTable[layerName];
                    success = true;
                }
                // Committed even when nothing changed, so the return value is the only sign of
                // failure.
                tr.Commit();
            }

            return success;
        }

        /// <summary>
        /// Returns active layer in doc.
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentLayer(this Document doc)
        {
            string res = null;
            using (var tr = doc.StartTransaction())
            {
                var layerRec = tr.GetObjectRead<LayerTableRecord>(doc.Database.Clayer);
                res = layerRec.Name;
                tr.Commit();
            }

            return res;
        }

        /// <summary>
        /// Gets all layers in doc.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetLayers(Document doc)
        {
            List<string> layers = new List<string>();
            var db = doc.Database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;

                // Names follow the layer table's own order, and this includes layer "0".
                foreach (var id in lt)
                {
                    var layer = tr.GetObject(id, OpenMode.ForRead) as LayerTableRecord;
                    layers.Add(layer.Name);
                }
            }

            return layers;
        }

        /// <summary>
        /// Check if specified layer exists in current database.
        /// </summary>
        /// <returns></returns>
        public static bool DoesLayerExist(Database db, string layer)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);

                return lt.Has(layer);
            }
        }

        /// <summary>
        /// Creates a new layer in current database if it doesn't exist.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="layer"></param>
        public static ObjectId AddLayerIfDoesntExist(this Database db, string layer)
        {
            ObjectId res = ObjectId.Null;

            // Locks the active document, not the one owning db, so db is expected to belong to the
            // active document.
            using (var doclock = Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);

                    // Only a missing name creates a record; an existing layer is returned as it
                    // stands, with its properties unchanged.
                    if (!lt.Has(layer))
                    {
                        // Create our new layer table record...
                        using (LayerTableRecord ltr = new LayerTableRecord())
                        {
                            // ... and set its properties
                            ltr.Name = layer;

                            // Add the new layer to the layer table
                            lt.Add(ltr);
                            tr.AddNewlyCreatedDBObject(ltr, true);
                            res = ltr.ObjectId;
                        }
                    }
                    else
                    {
                        bool found = false;
                        // The table lookup said the name exists, and here the match likewise
                        // ignores letter case, so the existing layer is found.
                        foreach (var id in lt)
                        {
                            var ltr = tr.GetObject(id, OpenMode.ForRead) as LayerTableRecord;
                            if (string.Equals(ltr.Name, layer, System.StringComparison.OrdinalIgnoreCase))
                            {
                                res = id;
                                found = true;
                                break;
                            }
                        }

                        // Thrown with no message.
                        if (!found)
                            throw new System.NullReferenceException();
                    }

                    tr.Commit();
                }
            }

            return res;
        }

        /// <summary>
        /// Sets layer linetype from db linetype.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="layer"></param>
        /// <param name="linetypeId"></param>
        public static void SetLayerLineType(Database db, string layer, ObjectId linetypeId)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);

                // Only the record whose name matches, ignoring letter case as the table lookup
                // does, is changed; each record visited is opened for write until then.
                if (lt.Has(layer))
                {
                    foreach (var id in lt)
                    {
                        var ltr = tr.GetObject(id, OpenMode.ForWrite) as LayerTableRecord;
                        if (string.Equals(ltr.Name, layer, System.StringComparison.OrdinalIgnoreCase))
                        {
                            ltr.LinetypeObjectId = linetypeId;
                            // Commit is reached only on a match, so if nothing matches, disposing
                            // the transaction discards it.
                            tr.Commit();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets frozen state of specified layers.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="isFrozen"></param>
        /// <param name="layers"></param>
        public static void SetLayersFrozenState(this Document doc, bool isFrozen, params string[] layers)
        {
            using (var tr = doc.StartTransaction())
            {
                var lt = tr.LayerTable;
                // Names not in the table are skipped without error.
                foreach (var layer in layers)
                    if (lt.Has(layer))
                    {
                        var layerRec = tr.GetObjectWrite<LayerTableRecord>(lt[layer]);
                        // Only the frozen flag is passed, so the off flag stays unchanged; for
                        // layer "0" a freeze request is applied as given.
                        setLayerVisibility(layerRec, isFrozen: isFrozen);
                    }
                tr.Commit();
            }
        }

        /// <summary>
        /// Gets layers that have specified frozen state (by default - frozen).
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="frozenState"></param>
        public static IEnumerable<string> GetLayersWithFrozenState(Document doc, bool frozenState = true)
        {
            List<string> layers = new List<string>();
            using (var tr = doc.StartTransaction())
            {
                var lt = tr.LayerTable;
                foreach (var id in lt)
                {
                    var lr = tr.GetObjectRead<LayerTableRecord>(id);
                    // Returns a list built inside the transaction, so callers may enumerate it
                    // after the transaction has ended.
                    if (lr.IsFrozen == frozenState)
                        layers.Add(lr.Name);
                }

                tr.Commit();
            }

            return layers;
        }

        /// <summary>
        /// Sets off state of specified layers.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="isOff"></param>
        /// <param name="layers"></param>
        public static void SetLayersOffState(Document doc, bool isOff, params string[] layers)
        {
            using (var tr = doc.StartTransaction())
            {
                var lt = tr.LayerTable;
                foreach (var layer in layers)
                    if (lt.Has(layer))
                    {
                        // For layer "0", turning off freezes it instead, and it then shows up in
                        // frozen-layer queries, not in off-layer ones.
                        var layerRec = tr.GetObjectWrite<LayerTableRecord>(lt[layer], false);
                        setLayerVisibility(layerRec, isOff: isOff);
                    }
                tr.Commit();
            }
        }

        /// <summary>
        /// Gets layers that have specified off state (by default - off).
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="offState"></param>
        public static IEnumerable<string> GetLayersWithOffState(Document doc, bool offState = true)
        {
            List<string> layers = new List<string>();
            using (var tr = doc.StartTransaction())
            {
                var lt = tr.LayerTable;
                foreach (var id in lt)
                {
                    var lr = tr.GetObjectRead<LayerTableRecord>(id);
                    if (lr.IsOff == offState)
                        layers.Add(lr.Name);
                }

                tr.Commit();
            }

            return layers;
        }

        /// <summary>
        /// Sets layers on/off and frozen/unfrozen states by <see cref="LayerVisibilityData"/> data.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="data"></param>
        public static void SetLayersData(this Document doc, IEnumerable<LayerVisibilityData> data)
        {
            using (var tr = doc.StartTransaction())
            {
                var lt = tr.LayerTable;
                foreach (var layerData in data)
                {
                    // Both flags are applied together, so values from GetAllLayersData restore the
                    // state they saved; for "0", a saved off state is applied as frozen.
                    if (lt.Has(layerData.Name))
                    {
                        var layerRec = tr.GetObjectWrite<LayerTableRecord>(lt[layerData.Name]);
                        setLayerVisibility(layerRec, layerData.IsOff, layerData.IsFrozen);
                    }
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Returns all layers data by <see cref="LayerVisibilityData"/>.
        /// </summary>
        /// <param name="doc"></param>
        public static IEnumerable<LayerVisibilityData> GetAllLayersData(this Document doc)
        {
            List<LayerVisibilityData> data = new List<LayerVisibilityData>();
            using (var tr = doc.StartTransaction())
            {
                var lt = tr.LayerTable;
                foreach (var id in lt)
                {
                    var layerRec = tr.GetObjectRead<LayerTableRecord>(id);
                    // Each record is copied into plain data, so the result stays usable after the
                    // transaction closes.
                    LayerVisibilityData layerData = new LayerVisibilityData(layerRec.Name, layerRec.IsOff, layerRec.IsFrozen);
                    data.Add(layerData);
                }

                tr.Commit();
            }

            return data;
        }

        /// <summary>
        /// Deletes specified layers from current db.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="layers"></param>
        public static void DeleteLayers(this Database db, params string[] layers)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);

                foreach (var layerName in layers)
                {
                    // This guard matches exactly "0"; other names are checked against the table,
                    // where lookup ignores case.
                    if (isDefaultLayer(layerName))
                    {
                        //Cannot delete default layer 0
                        continue;
                    }

                    //If layer has this name (even if text has different case) - delete layer
                    if (lt.Has(layerName))
                    {
                        var id = lt[layerName];
                        LayerTableRecord ltr = tr.GetObject(id, OpenMode.ForWrite) as LayerTableRecord;
                        // Erase runs inside the transaction; if the layer cannot be erased (for
                        // example the current layer), the exception ends the method before Commit,
                        // and no layer in this call is deleted.
                        ltr.Erase();
                    }
                }

                tr.Commit();
            }
        }
    }
}
