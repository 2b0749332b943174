using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Common
{
    /// <summary>
    /// One transaction on a document with the tables the callers reach through it. Opened with
    /// forWrite (the default) it keeps the document locked and commits on Dispose unless Commit or
    /// Abort came first; opened without, Dispose aborts what was not committed.
    /// </summary>
    public class TransactionWrapper : IDisposable
    {
        private readonly bool forWrite;
        private DocumentLock docLock;
        private bool finished;
        private BlockTable blockTable;
        private BlockTableRecord modelSpace;
        private LayerTable layerTable;
        private LinetypeTable linetypeTable;
        private DBDictionary nod;

        public TransactionWrapper(Document doc, bool forWrite = true)
        {
            Doc = doc;
            Db = doc.Database;
            this.forWrite = forWrite;
            if (forWrite)
                docLock = doc.LockDocument();
            Tr = Db.TransactionManager.StartTransaction();
        }

        public Document Doc { get; }
        public Database Db { get; }
        public Transaction Tr { get; }
        public Database Database => Db;

        public BlockTable BlockTable
            => blockTable ??= (BlockTable)Tr.GetObject(Db.BlockTableId, OpenMode.ForRead);

        public BlockTableRecord ModelSpace
            => modelSpace ??= (BlockTableRecord)Tr.GetObject(BlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

        public BlockTableRecord MS => ModelSpace;

        public BlockTable Bt => BlockTable;

        public LayerTable LayerTable
            => layerTable ??= (LayerTable)Tr.GetObject(Db.LayerTableId, OpenMode.ForRead);

        public LinetypeTable LinetypeTable
            => linetypeTable ??= (LinetypeTable)Tr.GetObject(Db.LinetypeTableId, OpenMode.ForRead);

        /// <summary> Code written for a plain transaction is handed the wrapper's one. </summary>
        public static implicit operator Transaction(TransactionWrapper tw) => tw.Tr;

        /// <summary> The named object dictionary, opened for read (callers upgrade it to write). </summary>
        public DBDictionary NOD
            => nod ??= (DBDictionary)Tr.GetObject(Db.NamedObjectsDictionaryId, OpenMode.ForRead);

        /// <summary>
        /// A new entity of type T in model space; a layer name that is not null puts it on that
        /// layer, which is added to the layer table first when missing.
        /// </summary>
        public T CreateEntity<T>(string layerName = null) where T : Entity, new()
            => CreateEntity<T>(ModelSpace, layerName);

        /// <summary> As CreateEntity(layerName), appended to the given block table record. </summary>
        public T CreateEntity<T>(BlockTableRecord btr, string layerName = null) where T : Entity, new()
        {
            var entity = Tr.CreateEntity<T>(btr, layerName);
            foreach (var o in observers.ToArray())
                o.OnEntityCreated(this, entity);
            return entity;
        }

        private readonly List<TransactionWrapperObserverBase> observers = new List<TransactionWrapperObserverBase>();

        /// <summary> The observer is told of each entity CreateEntity makes until it is removed. </summary>
        public void AddObserver(TransactionWrapperObserverBase observer) => observers.Add(observer);

        public void RemoveObserver(TransactionWrapperObserverBase observer)
        {
            if (observers.Remove(observer))
                observer.OnDetached(this);
        }

        /// <summary> Appends an entity not yet in the database to model space. </summary>
        public ObjectId AppendNewToModelSpace(Entity entity)
        {
            var id = ModelSpace.AppendEntity(entity);
            Tr.AddNewlyCreatedDBObject(entity, true);
            return id;
        }

        /// <summary> The object opened for read, or null when it is not a T. </summary>
        public T GetObjectRead<T>(ObjectId id, bool openErased = false) where T : DBObject
            => Tr.GetObject(id, OpenMode.ForRead, openErased) as T;

        /// <summary> The object opened for write, or null when it is not a T. </summary>
        public T GetObjectWrite<T>(ObjectId id, bool openErased = false) where T : DBObject
            => Tr.GetObject(id, OpenMode.ForWrite, openErased) as T;

        /// <summary> Erases the objects; ids already erased are skipped. </summary>
        public void Erase(params ObjectId[] ids)
        {
            foreach (var id in ids)
            {
                if (id.IsNull || id.IsErased)
                    continue;
                Tr.GetObject(id, OpenMode.ForWrite).Erase();
            }
        }

        public void Commit()
        {
            if (finished)
                return;
            finished = true;
            Tr.Commit();
        }

        public void Abort()
        {
            if (finished)
                return;
            finished = true;
            Tr.Abort();
        }

        public void Dispose()
        {
            if (!finished)
            {
                if (forWrite)
                    Commit();
                else
                    Abort();
            }
            Tr.Dispose();
            docLock?.Dispose();
            docLock = null;
        }
    }

    /// <summary> Watches a TransactionWrapper (AddObserver): entities it creates, and being removed. </summary>
    public abstract class TransactionWrapperObserverBase
    {
        internal void OnEntityCreated(TransactionWrapper tw, Entity e) => EntityCreated(tw, e);
        internal void OnDetached(TransactionWrapper tw) => Detached(tw);

        protected virtual void EntityCreated(TransactionWrapper tw, Entity e) { }
        protected virtual void Detached(TransactionWrapper tw) { }
    }

    public static class TransactionWrapperExtensions
    {
        /// <summary> Starts a TransactionWrapper on the document (see TransactionWrapper). </summary>
        public static TransactionWrapper StartTransaction(this Document doc, bool forWrite = true)
            => new TransactionWrapper(doc, forWrite);

        /// <summary>
        /// A new entity of type T appended to the block table record; a layer name that is not
        /// null puts it on that layer, which is added to the layer table first when missing.
        /// </summary>
        public static T CreateEntity<T>(this Transaction tr, BlockTableRecord btr, string layerName = null) where T : Entity, new()
        {
            var db = btr.Database;
            var entity = new T();
            entity.SetDatabaseDefaults(db);
            if (layerName != null)
            {
                var layers = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (!layers.Has(layerName))
                {
                    layers.UpgradeOpen();
                    var ltr = new LayerTableRecord { Name = layerName };
                    layers.Add(ltr);
                    tr.AddNewlyCreatedDBObject(ltr, true);
                }
                entity.Layer = layerName;
            }
            if (!btr.IsWriteEnabled)
                btr.UpgradeOpen();
            btr.AppendEntity(entity);
            tr.AddNewlyCreatedDBObject(entity, true);
            return entity;
        }

        /// <summary> Erases the objects in a transaction of their own. </summary>
        public static void Erase(this Document doc, params ObjectId[] ids)
        {
            using (var tw = new TransactionWrapper(doc))
                tw.Erase(ids);
        }

        /// <summary> The object opened for read, or null when it is not a T. </summary>
        public static T GetObjectRead<T>(this Transaction tr, ObjectId id, bool openErased = false) where T : DBObject
            => tr.GetObject(id, OpenMode.ForRead, openErased) as T;

        /// <summary> The object opened for write, or null when it is not a T. </summary>
        public static T GetObjectWrite<T>(this Transaction tr, ObjectId id, bool openErased = false) where T : DBObject
            => tr.GetObject(id, OpenMode.ForWrite, openErased) as T;
    }
}
