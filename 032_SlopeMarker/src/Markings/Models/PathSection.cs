/*
 * Models a path section as a left and right polyline section, records the drawing entities
 * generated for it so they can be erased as a group, and shares one transaction among the
 * sections. A caller opens a scope with TransactionMediator.GetToken. Inside that scope, sections
 * read or write entities through the mediator's per-id cache. Disposing the token clears both the
 * cache and the transaction. PathSectionWrapper ties a section to its mediator and replaces or
 * clears its generated entities, erasing the old set each time.
 */
using SlopeMarker.Markings.Models.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Models
{
    internal class PathSection : IDisposable
	{
		public int Index { get; set; }
		public IPlSection Left { get; private set; }
		public IPlSection Right { get; private set; }

		public PathSection(int index, IPlSection left, IPlSection right)
		{
			Left = left;
			Right = right;
			Index = index;
		}

		/// <summary>
		/// Sides are disposed before their references are dropped. The 3d section kinds erase
		/// helper entities through the mediator, which throws unless a token is active.
		/// </summary>
		public void Dispose()
		{
			Left.Dispose();
			Right.Dispose();
			Left = null;
			Right = null;
		}
	}

	/// <summary>
	/// Keeps entity ids in three groups so callers can read them separately. Disposal treats all
	/// three groups alike.
	/// </summary>
	internal class SectionEntities : IDisposable
	{
		public Document Document {get;}
        public PathSectionSide CalculatedFrom { get; set; }
        public IReadOnlyList<ObjectId> ObjectsIds => objectsIds;
        public IReadOnlyList<ObjectId> DiagnosticObjectsIds => diagnosticObjectsIds; 
        public IReadOnlyList<ObjectId> PostDrawnObjectsIds => postDrawnObjectsIds;

        public List<string> DiagnosticLayers { get; } = new List<string>();

        private List<ObjectId> objectsIds { get; } = new List<ObjectId>();
        private List<ObjectId> diagnosticObjectsIds { get; } = new List<ObjectId>();

        private List<ObjectId> postDrawnObjectsIds { get; } = new List<ObjectId>();

        public SectionEntities(Document doc)
		{
			Document = doc;
		}

		public void Add(Entity e) => Add(e.Id);
		public void AddDiagnostic(Entity e) => AddDiagnostic(e.Id);

		public void Add(ObjectId id)
		{
			objectsIds.Add(id);
		}

		public void AddDiagnostic(ObjectId id)
		{
			diagnosticObjectsIds.Add(id);
		}

		public void AddPostDrawn(ObjectId id)
		{
			postDrawnObjectsIds.Add(id);
		}

		/// <summary>
		/// Opens every recorded id from the normal, diagnostic and post-drawn lists for write in
		/// one transaction and erases it.
		/// </summary>
		public void Dispose()
		{
			using (var tw = Document.StartTransaction(true))
			{
				var objs = objectsIds
					.Concat(diagnosticObjectsIds)
					.Concat(postDrawnObjectsIds);
				foreach (var id in objs)
				{
					var e = tw.GetObjectWrite<Entity>(id, false);
					e.Erase();
				}
			}
		}
	}

	internal class PathSectionWrapper : IDisposable
	{
		public SectionEntities CreatedEntities { get; private set; }
		public PathSection Section { get; private set; }
        public PathSectionSide HigherPolyline { get; set; }

        public TransactionMediator TransactionManager { get; }

        public PathSectionWrapper(PathSection section, TransactionMediator transactionManager)
		{
			Section = section;
			TransactionManager = transactionManager;
		}

		/// <summary>
		/// The previous entity set is erased through its Dispose before the new one is kept, so
		/// regenerating a section leaves no old drawing objects behind.
		/// </summary>
		public void Replace(SectionEntities entities)
		{
			CreatedEntities?.Dispose();
			CreatedEntities = entities;
		}

		public void ClearSectionEntities()
		{
			CreatedEntities?.Dispose();
			CreatedEntities = null;
		}

		public void Dispose()
		{
			Section.Dispose();
			Section = null;
		}
	}

	/// <summary>
	/// For PlSections in transaction. The GetWrite and GetRead methods is allowed to call
	/// after call GetToken method.
	/// </summary>
	internal class TransactionMediator
	{
		private TransactionWrapper tw;

		public TransactionWrapper Transaction => tw;

        /// <summary>
        /// Entities opened under the current transaction, keyed by id. Repeated property reads in
        /// the sections get the same opened object instead of reopening it.
        /// </summary>
        Dictionary<ObjectId, Entity> entitiesDic = new Dictionary<ObjectId, Entity>();

		/// <summary>
		/// The returned token ends the scope when it is disposed. GetRead, GetWrite and EraseEntity
		/// throw NotSupportedException outside such a scope.
		/// </summary>
		public IDisposable GetToken(TransactionWrapper tw)
		{
            StartingTransaction(tw);
			return new TransactionToken(this);
		}

		private void StartingTransaction(TransactionWrapper tw)
		{
			this.tw = tw;
		}

		/// <summary>
		/// Clearing the cache keeps objects opened under a finished transaction from being handed
		/// out under the next one.
		/// </summary>
		private void ClosingTransaction()
		{
			entitiesDic.Clear();
            tw = null;
        }

		private void EnsureTransaction()
		{
			if (tw == null)
			{
				throw new NotSupportedException("Transaction is not active!");
			}
		}

        /// <summary>
        /// A cached instance is returned as is, even one first opened by GetWrite, so a read may
        /// get a write-enabled object.
        /// </summary>
        public T GetRead<T>(ObjectId id) where T : Entity
        {
            EnsureTransaction();
            Entity ent;
            if (!entitiesDic.TryGetValue(id, out ent))
            {
                ent = tw.GetObjectRead<T>(id, false);
                entitiesDic.Add(id, ent);
            }
            return (T)ent;
        }

		/// <summary>
		/// A cached read-opened entity is upgraded in place with UpgradeOpen, so earlier readers
		/// hold the same object, now writable.
		/// </summary>
		public T GetWrite<T>(ObjectId id) where T : Entity
		{
			EnsureTransaction();
			Entity ent;
			if (!entitiesDic.TryGetValue(id, out ent))
			{
                ent = tw.GetObjectWrite<T>(id, false);
                entitiesDic.Add(id, ent);
            }
            if (!ent.IsWriteEnabled)
				ent.UpgradeOpen();
			return (T)ent;
		}

		/// <summary>
		/// The erased object is dropped from the cache so later calls do not return it.
		/// </summary>
		public void EraseEntity(ObjectId id)
		{
			EnsureTransaction();
            var e = GetWrite<Entity>(id);
            e.Erase();
			if(entitiesDic.ContainsKey(id))
				entitiesDic.Remove(id);
		}

		private class TransactionToken : IDisposable
		{
			public TransactionMediator source;

			public TransactionToken(TransactionMediator source)
			{
				this.source = source;
			}

			public void Dispose()
			{
				source.ClosingTransaction();
			}
		}
	}

}
