/*
 * Tracks one drawing entity that belongs to a block, linked through an Xrecord stored under a
 * subclass-supplied key in that block's dictionary entry. The constructor reads the stored handle,
 * tries to open the object, and drops the key if that fails, leaving DoesExist false. Create
 * builds the entity through createEntity, appends it to model space, records its handle under the
 * key, and writes the block reference's handle into the entity's extension dictionary as a
 * back-link. Every step goes through block.TransactionData's transaction, so objects and the
 * Entity property must be used while that transaction is open.
 */
using System.Diagnostics;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BlocksAttributes.C123Blocks
{
    /// <summary>
    /// Subclasses supply only the key, the description, the new entity and its Refresh layout;
    /// storage and lookup live here.
    /// </summary>
    public abstract class C123BlockElementBase<T> where T : Entity, new()
    {
        /// <summary>
        /// Cached entity, null until the first Entity read or Create, and reset whenever the
        /// element is removed.
        /// </summary>
        private T _entity;

        protected C123Block block { get; set; }
        protected BlockReference BlockReference => block.BlockReference;
        protected DBDictionary currentBlock { get; set; } // current block entry (for element access)
        public T Entity
        {
            // Returns null while DoesExist is false; otherwise resolves Handle once and caches the
            // result, and the `as T` cast gives null if the handle opens an object of another
            // type.
            get
            {
                if (DoesExist)
                {
                    if (_entity == null)
                        _entity = block.TransactionData.Transaction.GetObject(block.TransactionData.Database.GetObjectId(false, new Handle(Handle), 0), OpenMode.ForRead) as T;
                    return _entity;
                }
                else
                    return null;
            }
        }
        /// <summary>
        /// Stays -1 when no element is stored; otherwise it is the long value of the entity's
        /// database handle.
        /// </summary>
        public long Handle { get; protected set; }
        public bool DoesExist { get; protected set; }

        public C123BlockElementBase(C123Block block, DBDictionary currentBlock)
        {
            this.block = block;
            this.currentBlock = currentBlock;
            // Defaults are set before initialize so that a missing key leaves the element marked
            // as absent.
            Handle = -1;
            DoesExist = false;
            initialize();
        }
        private void initialize()
        {
            // Counts as present only when the key exists and maps to a non-null id.
            DoesExist = currentBlock.Contains(NOD123BlockElementName) && currentBlock.GetAt(NOD123BlockElementName) != ObjectId.Null;
            if (DoesExist)
            {
                ObjectId objectId = currentBlock.GetAt(NOD123BlockElementName);
                DBObject dbObject = block.TransactionData.Transaction.GetObject(objectId, OpenMode.ForRead);
                Xrecord xrecord = dbObject as Xrecord;
                // Takes the first typed value of the Xrecord, which Create writes as a
                // DxfCode.Handle.
                Handle = ((Handle)xrecord.Data.AsArray()[0].Value).Value;

                // Do the object validity check
                try
                {
                    // If the stored handle no longer leads to an openable object, either call
                    // throws and the catch removes the key, so later constructions do not retry
                    // it.
                    ObjectId id = block.TransactionData.Database.GetObjectId(false, new Handle(Handle), 0);
                    block.TransactionData.Transaction.GetObject(id, OpenMode.ForRead); // check of the try (for existency)
                }
                catch
                {
                    // If so remove this hanging item
                    Debug.WriteLine("Expected exception. " + Description + " has been deleted.");
                    removeElementData();
                    DoesExist = false;
                    _entity = null;
                }
            }
        }
        /// <summary>
        /// The dictionary is normally open for read, so it is upgraded just for the removal and
        /// downgraded again.
        /// </summary>
        private void removeElementData()
        {
            currentBlock.UpgradeOpen();
            currentBlock.Remove(NOD123BlockElementName);
            currentBlock.DowngradeOpen();
        }

        public void Delete()
        {
            if (DoesExist)
            {
                // The getter opened the entity for read, so it must be upgraded before Erase.
                Entity.UpgradeOpen();
                Entity.Erase(true);
                _entity = null;
                removeElementData();
                DoesExist = false;
            }
        }
        protected abstract T createEntity();
        public virtual void Create()
        {
            // Create Entity
            _entity = null;
            // Appending to model space gives the new entity its handle, so it must happen before
            // the handle is written into the Xrecord below.
            _entity = createEntity();
            block.TransactionData.ModelSpace.AppendEntity(_entity);
            block.TransactionData.Transaction.AddNewlyCreatedDBObject(_entity, true);

            // Store element data in current block entry
            Xrecord xrecord = new Xrecord();
            ResultBuffer resultBuffer = new ResultBuffer();
            resultBuffer.Add(new TypedValue((int)DxfCode.Handle, _entity.Handle));
            xrecord.Data = resultBuffer;
            currentBlock.UpgradeOpen();
            currentBlock.SetAt(NOD123BlockElementName, xrecord);
            currentBlock.DowngradeOpen();
            block.TransactionData.Transaction.AddNewlyCreatedDBObject(xrecord, true);

            // Store relation to container in elements extension dictionary 
            if (_entity.ExtensionDictionary == ObjectId.Null)
                _entity.CreateExtensionDictionary();
            var extensionDictionaryId = _entity.ExtensionDictionary;
            var extensionDictionary = block.TransactionData.Transaction.GetObject(extensionDictionaryId, OpenMode.ForWrite) as DBDictionary;

            Xrecord blockRef = new Xrecord();
            ResultBuffer resultBuffer2 = new ResultBuffer();
            resultBuffer2.Add(new TypedValue((int)DxfCode.Handle, BlockReference.Handle));
            blockRef.Data = resultBuffer2;

            // Back-link from the element to its owning block reference, stored under
            // C123Block.C123ExtensionBlock.
            extensionDictionary.SetAt(C123Block.C123ExtensionBlock, blockRef);
            block.TransactionData.Transaction.AddNewlyCreatedDBObject(blockRef, true);

            // Set last, so the Entity getter returns the cached _entity instead of resolving the
            // handle again.
            DoesExist = true;
            Handle = _entity.Handle.Value;
        }
        protected abstract string NOD123BlockElementName { get; }
        protected abstract string Description { get; }

        public abstract void Refresh();
    }
}
