using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Common
{
    public static class CADDatabaseExtensions
    {
        /// <summary>
        /// Appends the entity to the block table record on the drawing's current layer; the caller
        /// adds it to its transaction.
        /// </summary>
        public static ObjectId AppendEntityCurrentLayer(this BlockTableRecord btr, Entity entity)
        {
            entity.LayerId = btr.Database.Clayer;
            return btr.AppendEntity(entity);
        }

        /// <summary> Freezes (true) or thaws (false) the layer; a missing layer is left alone. </summary>
        public static void ToggleLayerFrozenState(this Database db, string layer, bool frozen)
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var table = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (table.Has(layer))
                {
                    var record = (LayerTableRecord)tr.GetObject(table[layer], OpenMode.ForWrite);
                    record.IsFrozen = frozen;
                }
                tr.Commit();
            }
        }
    }
}
