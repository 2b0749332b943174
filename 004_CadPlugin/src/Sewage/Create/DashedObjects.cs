/*
 * Draws a temporary dashed copy of the pipe and shaft data in model space and later removes it.
 * Create sets up a dedicated dashed layer, draws the entities in one transaction, moves them onto
 * that layer and records their ids. Delete erases those ids and then removes the layer, gated by
 * ObjectsCreated.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.Common;
using CadPlugin.Sewage.Plannings;
using MyUtilities.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.Sewage.Create
{
    class DashedObjects
    {
        Database db;
        Editor ed;
        public static string DashedLayer = "123sewage_dashed_temp";
        /// <summary>
        /// Ids drawn by Create since the last Delete; each Create appends, so repeated calls
        /// accumulate.
        /// </summary>
        List<ObjectId> createdObjects;

        public bool ObjectsCreated { get; private set; }

        public DashedObjects(Database db, Editor ed)
        {
            this.db = db;
            this.ed = ed;
            createdObjects = new List<ObjectId>();
        }

        public void Create(PipeShaftDataManager manager, Point3d? oldPoint = null)
        {
            // Only whether a point is passed matters here, not its value; the flag also decides
            // whether Delete does anything.
            ObjectsCreated = oldPoint != null;

            if (ObjectsCreated)
            {
                CADLayerHelper.AddLayerIfDoesntExist(db, DashedLayer);
                var dashedLineType = CADLineTypeHelper.GetLineTypeId(db, "DASHED2");
                CADLayerHelper.SetLayerLineType(db, DashedLayer, dashedLineType);


                using (var t = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = t.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    var entities = EntitiesManager.DrawEntities(db, t, btr, manager.Data);
                    // Placing the entities on the dashed layer gives them the layer's dashed line
                    // type.
                    foreach (var ent in entities)
                        ent.Layer = DashedLayer;

                    createdObjects.AddRange(entities.Select(x => x.ObjectId));

                    t.Commit();
                }
            }

            // Regen runs even when nothing was drawn.
            ed.Regen();
        }

        public void Delete()
        {
            if (ObjectsCreated)
            {
                using (var t = db.TransactionManager.StartTransaction())
                {
                    // createdObjects is cleared after commit, so a later Delete does not reopen ids
                    // that are already erased.
                    foreach (var id in createdObjects)
                    {
                        DBObject obj = t.GetObject(id, OpenMode.ForWrite);
                        obj.Erase();
                    }

                    t.Commit();
                }
                createdObjects.Clear();

                // The layer is removed only after the entities on it have been erased and
                // committed.
                CADLayerHelper.DeleteLayers(db, new string[] { DashedLayer });
            }
        }
    }
}
