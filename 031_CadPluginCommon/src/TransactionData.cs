using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Common
{
    /// <summary>
    /// A running transaction with its document, database, block table and model space, for code
    /// that is handed a plain Transaction or a TransactionWrapper.
    /// </summary>
    public class TransactionData
    {
        private BlockTable bt;
        private BlockTableRecord btr;

        public TransactionData(Document doc, Transaction tr)
        {
            Doc = doc;
            Db = doc.Database;
            Tr = tr;
        }

        public TransactionData(TransactionWrapper tw) : this(tw.Doc, tw.Tr)
        {
            wrapper = tw;
        }

        private readonly TransactionWrapper wrapper;

        /// <summary> The wrapper this was made from (null when made from a plain transaction). </summary>
        public TransactionWrapper GetAsWrapper() => wrapper;

        public Document Doc { get; }
        public Database Db { get; }
        public Transaction Tr { get; }

        public BlockTable Bt => bt ??= (BlockTable)Tr.GetObject(Db.BlockTableId, OpenMode.ForRead);

        /// <summary> Model space, opened for write. </summary>
        public BlockTableRecord Btr
            => btr ??= (BlockTableRecord)Tr.GetObject(Bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

        /// <summary> A new entity of type T appended to model space on the current layer. </summary>
        public T CreateEntity<T>() where T : Entity, new()
        {
            var entity = new T();
            entity.SetDatabaseDefaults(Db);
            Btr.AppendEntity(entity);
            Tr.AddNewlyCreatedDBObject(entity, true);
            return entity;
        }
    }
}
