/*
 * Links shaft and pipe adapters to entities in one drawing. Each assign method prompts the user to
 * pick an entity, reads its position or vertices, stores them on the adapter and registers the
 * id–adapter pair with a CadObjectObserver. When a registered entity is later edited, the observer
 * calls Observer_ObjectModified, which reads the geometry into the adapter again and raises
 * ShaftUpdated or PipeUpdated. The document lock taken in the constructor is held until Dispose,
 * so a manager must be disposed when work on the drawing ends. RaiseObjectUpdatedEvent is shared
 * state that ReversePipePoints clears while it edits a pipe, so that exactly one PipeUpdated
 * reaches listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.GeometryAssignment.Data;

namespace CadPlugin.Inventories.GeometryAssignment
{
    /// <summary>
    /// Komunikacija sa cad dokumentom.
    /// </summary>
    class CadManager : IDisposable
    {
        /// <summary>
        /// Every prompt and transaction in this class goes through this document; it is fixed at
        /// construction.
        /// </summary>
        readonly internal Document document;
        /// <summary>
        /// Maps entity ids to the adapter that follows them; it is created by the constructor and
        /// disposed in Dispose.
        /// </summary>
        CadObjectObserver observer;
        /// <summary>
        /// Sluzi za oznacavanje selektovanef cad entitja (highlight).
        /// </summary>
#pragma warning disable 169, 414
        List<ObjectId> lastSelectedObjects = null;
#pragma warning disable 169, 414

        /// <summary>
        /// Pridrzava/dozvoljava notifikaciju za ObjectUpdated.
        /// </summary>
        bool RaiseObjectUpdatedEvent = true;

        /// <summary>
        /// Taken in the constructor and released only by Dispose or, as a fallback, by the
        /// finalizer, so the document stays locked for the whole lifetime of the manager.
        /// </summary>
        DocumentLock currentDocumentLock = null;

        public event Action<ShaftAdapter> ShaftUpdated;
        public event Action<PipeAdapter> PipeUpdated;

        /// <summary>
        /// Binds to whichever document is active at the moment of construction, not to a later
        /// active one.
        /// </summary>
        public CadManager() :
            this(Application.DocumentManager.MdiActiveDocument) { }

        public CadManager(Document doc)
        {
            document = doc;

            // The observer subscribes to the database's ObjectModified here, so edits are tracked
            // from construction on.
            observer = new CadObjectObserver(doc);
            observer.ObjectModified += Observer_ObjectModified;
            currentDocumentLock = document.LockDocument();
        }

        public void UnselectCurrentObject()
        {
            // Nothing happens when no list is stored; after unhighlighting, the list is cleared so
            // a second call is a no-op.
            if (lastSelectedObjects != null)
            {
                SetObjectSelectedState(lastSelectedObjects, false);
                lastSelectedObjects = null;
            }
        }

        /// <summary>
        /// Highlights or unhighlights all non-null ids in one transaction; null ids are skipped so
        /// a partly empty list is accepted.
        /// </summary>
        private void SetObjectSelectedState(IEnumerable<ObjectId> oids, bool selected)
        {
            Database db = document.Database;

            using (Transaction t = db.TransactionManager.StartTransaction())
            {
                foreach (var oid in oids)
                {
                    if (oid.IsNull)
                        continue;

                    // Highlighting needs the entity opened for write.
                    Entity entity = t.GetObject(oid, OpenMode.ForWrite) as Entity;

                    if (selected)
                        entity.Highlight();
                    else
                        entity.Unhighlight();
                }

                // Committing ends the write transaction normally instead of letting Dispose abort
                // it.
                t.Commit();
            }
        }

        /// <summary>
        /// Vraca text dobijen preko select entity (MText ili DBText).
        /// </summary>
        /// <returns></returns>
        public string GetTextString()
        {
            // Stays null when the pick is cancelled or fails, which is what the caller receives.
            string r = null;
            Editor ed = document.Editor;
            PromptEntityOptions peo = new PromptEntityOptions("Select Text");
            peo.SetRejectMessage("Object is not text!");

            // The true argument allows these exact classes only, so subclasses of MText or DBText
            // are rejected by the prompt.
            peo.AddAllowedClass(typeof(MText), true);
            peo.AddAllowedClass(typeof(DBText), true);

            PromptEntityResult per = ed.GetEntity(peo);

            if (per.Status == PromptStatus.OK)
            {
                using (Transaction t = document.Database.TransactionManager.StartTransaction())
                {
                    Entity entity = t.GetObject(per.ObjectId, OpenMode.ForRead) as Entity;
                    MText mtext = entity as MText;
                    DBText dbtext = entity as DBText;

                    // Contents returns the raw MText string, including any inline formatting
                    // codes, while DBText gives its TextString.
                    if (mtext != null)
                        r = mtext.Contents;

                    if (dbtext != null)
                        r = dbtext.TextString;
                }
            }

            // Runs on every path, including cancel, so the command line moves to a fresh line.
            ed.WriteMessage("\n");
            return r;
        }

        /// <summary>
        /// Dodeljuje cad entity merni objekat.
        /// </summary>
        /// <param name="shaft">merni objekat</param>
        /// <returns></returns>
        public bool AssignShaftEntity(ShaftAdapter shaft)
        {
            Editor ed = document.Editor;
            PromptEntityOptions peo = new PromptEntityOptions("Select Shaft:");
            peo.SetRejectMessage("Object can be: BlockReference, Circle!");

            peo.AddAllowedClass(typeof(BlockReference), true);
            peo.AddAllowedClass(typeof(Circle), true);

            PromptEntityResult per = ed.GetEntity(peo);

            // The old id is removed from the observer before AssignCadEntity replaces it; done
            // afterwards, the shaft's AssociatedCadEntity would already be the new id and the old
            // entity would stay observed.
            if (per.ObjectId.IsNull == false)
            {
                var pts = new List<MyUtilities.Geometry.Point3d>();
                MyUtilities.Geometry.Point3d pt = default(MyUtilities.Geometry.Point3d);

                using (Transaction t = document.Database.TransactionManager.StartTransaction())
                {
                    TransactionData data = new TransactionData(document, t);

                    Entity entity = t.GetObject(per.ObjectId, OpenMode.ForRead) as Entity;
                    Circle circle = entity as Circle;
                    BlockReference br = entity as BlockReference;

                    // For a Circle the centre is used and for a BlockReference its insertion
                    // point; any other type leaves pt at its default value.
                    if (circle != null)
                    {
                        pt = CADGraphicsConverter.FromCADPoint(circle.Center);
                    }

                    if (br != null)
                    {
                        pt = CADGraphicsConverter.FromCADPoint(br.Position);
                    }
                }

                // 1. ukloni meni prethodni id
                observer.Remove(shaft.AssociatedCadEntity);

                // 2. primeni novi id
                shaft.AssignCadEntity(per.ObjectId, pt);

                // 3. dodaj novi id
                observer.Add(per.ObjectId, shaft);
            }

            ed.WriteMessage("\n");
            // True only when the prompt succeeded and returned an id; the caller uses this to tell
            // whether the shaft changed.
            return per.Status == PromptStatus.OK && per.ObjectId.IsNull == false;
        }

        /// <summary>
        /// Dodeljuje cad entity merni objekat.
        /// </summary>
        /// <param name="pipe">merni objekat</param>
        /// <returns></returns>
        public bool AssignPipeEntity(PipeAdapter pipe)
        {
            Editor ed = document.Editor;
            PromptEntityOptions peo = new PromptEntityOptions("Select Pipe:");
            peo.SetRejectMessage("Object can be: Line, Polyline, Polyline3d!");

            // Exact matches only, so Line, Polyline, Polyline2d and Polyline3d are the only
            // accepted picks.
            peo.AddAllowedClass(typeof(Line), true);
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AddAllowedClass(typeof(Polyline2d), true);
            peo.AddAllowedClass(typeof(Polyline3d), true);

            PromptEntityResult per = ed.GetEntity(peo);

            // Same remove–assign–add order as for shafts, so the observer ends up following only
            // the newly picked entity.
            if (per.ObjectId.IsNull == false)
            {
                var pts = new List<MyUtilities.Geometry.Point3d>();

                using (Transaction t = document.Database.TransactionManager.StartTransaction())
                {
                    Entity entity = t.GetObject(per.ObjectId, OpenMode.ForRead) as Entity;
                    Line line = entity as Line;

                    // A Line gives its two endpoints; other curves go through GetPoints, and a
                    // null result leaves pts empty, which is still passed to AssignGeometry.
                    if (line != null)
                    {
                        pts.Add(CADGraphicsConverter.FromCADPoint(line.StartPoint));
                        pts.Add(CADGraphicsConverter.FromCADPoint(line.EndPoint));
                    }
                    else
                    {
                        var p = entity.GetPoints(t)?.Select(x => CADGraphicsConverter.FromCADPoint(x));

                        if (p != null)
                            pts.AddRange(p.ToArray());
                    }
                }

                // 1. ukloni meni prethodni id
                observer.Remove(pipe.AssociatedCadEntity);

                // 2. primeni novi id
                pipe.AssignGeometry(pts, per.ObjectId);

                // 3. dodaj novi id
                observer.Add(per.ObjectId, pipe);
            }

            ed.WriteMessage("\n");
            return per.Status == PromptStatus.OK && per.ObjectId.IsNull == false;
        }

        internal void ReversePipePoints(PipeAdapter pa)
        {
            // A pipe with no assigned entity cannot be reversed; the call throws before any state
            // changes.
            if (pa.AssociatedCadEntity.IsNull)
                throw new ArgumentNullException("Reverse pipe points: entity is null!");

            try
            {
                List<Point3d> pts = null;

                // Editing the entity below can reach Observer_ObjectModified through the observer;
                // with the flag false that handler still updates the adapter but raises no event.
                RaiseObjectUpdatedEvent = false;

                using (Transaction t = document.Database.TransactionManager.StartTransaction())
                {
                    Entity entity = t.GetObject(pa.AssociatedCadEntity, OpenMode.ForWrite) as Entity;

                    // The entity is reversed in the drawing first, and its points are then read
                    // back in the new order from the same transaction.
                    entity.ReversePoints(t);

                    if (entity is Line)
                    {
                        pts = new List<Point3d>()
                        {
                            ((Line)entity).StartPoint, ((Line)entity).EndPoint
                        };
                    }
                    else
                    {
                        pts = entity.GetPoints(t);
                    }

                    t.Commit();
                }

                // When GetPoints returns null the adapter keeps its old geometry, but PipeUpdated
                // is still raised after the finally block.
                if (pts != null)
                    pa.AssignGeometry(pts.Select(x => CADGraphicsConverter.FromCADPoint(x)).ToList(), pa.AssociatedCadEntity);
            }
            finally
            {
                // Restored in finally so a failed reversal does not silence later edit
                // notifications; on an exception the event below is skipped.
                RaiseObjectUpdatedEvent = true;
            }

            // raise "Updated" event
            PipeUpdated?.Invoke(pa);
        }

        /// <summary>
        /// Registers or replaces the adapter for id; a null id is ignored by the observer.
        /// </summary>
        public void AddAutomaticModifying(IAdapter adapter, ObjectId id)
        {
            observer.Add(id, adapter);
        }

        /// <summary>
        /// Removes only the first id found for this adapter.
        /// </summary>
        public void RemoveAutomaticModifying(IAdapter adapter)
        {
            observer.Remove(adapter);
        }

        private void Observer_ObjectModified(DBObject arg1, object arg2)
        {
            // Only pipe and shaft adapters are handled; any other registered value is ignored.
            PipeAdapter pipeAdapter = arg2 as PipeAdapter;
            ShaftAdapter shaftAdapter = arg2 as ShaftAdapter;

            if (pipeAdapter == null && shaftAdapter == null)
                return;

            var pts = new List<MyUtilities.Geometry.Point3d>();

            //
            // za kanalizacionu cev uzmi krajnje tacke
            //
            if (pipeAdapter != null)
            {
                var line = arg1 as Line;
                var pline = arg1 as Polyline;
                var pline2d = arg1 as Polyline2d;
                var pline3d = arg1 as Polyline3d;

                MyUtilities.Geometry.Point3d p1 = default(MyUtilities.Geometry.Point3d);
                MyUtilities.Geometry.Point3d p2 = default(MyUtilities.Geometry.Point3d);

                //
                // define start and end points
                // 
                if (line != null)
                {
                    p1 = CADGraphicsConverter.FromCADPoint(line.StartPoint);
                    p2 = CADGraphicsConverter.FromCADPoint(line.EndPoint);
                }
                else if (pline != null)
                {
                    // For a Polyline every vertex is collected, so pts is never empty here and p1
                    // and p2 are not used further.
                    p1 = CADGraphicsConverter.FromCADPoint(pline.GetPoint3dAt(0));
                    p2 = CADGraphicsConverter.FromCADPoint(pline.GetPoint3dAt(pline.NumberOfVertices - 1));

                    for (int i = 0; i < pline.NumberOfVertices; i++)
                        pts.Add(CADGraphicsConverter.FromCADPoint(pline.GetPoint3dAt(i)));
                }
                else if (pline2d != null)
                {
                    p1 = CADGraphicsConverter.FromCADPoint(pline2d.GetPointAtParameter(0.0));

                    // Enumerating the polyline yields its vertices; counting them gives the last
                    // index, for example 4 vertices give parameters 0, 1, 2, 3 and p2 is read at
                    // 3.
                    int c = 0;
                    foreach (object v in pline2d)
                        c += 1;

                    p2 = CADGraphicsConverter.FromCADPoint(pline2d.GetPointAtParameter(c - 1));

                    for (int i = 0; i < c; i++)
                        pts.Add(CADGraphicsConverter.FromCADPoint(pline2d.GetPointAtParameter(i)));
                }
                else if (pline3d != null)
                {
                    p1 = CADGraphicsConverter.FromCADPoint(pline3d.GetPointAtParameter(0.0));

                    int c = 0;
                    foreach (object v in pline3d)
                        c += 1;

                    p2 = CADGraphicsConverter.FromCADPoint(pline3d.GetPointAtParameter(c - 1));

                    for (int i = 0; i < c; i++)
                        pts.Add(CADGraphicsConverter.FromCADPoint(pline3d.GetPointAtParameter(i)));
                }
                else
                {
                    return;
                }

                // Only the Line branch leaves pts empty, so a line is stored as its two endpoints.
                if (pts.Count == 0)
                {
                    pts.Add(p1);
                    pts.Add(p2);
                }

                // All vertices of the entity are stored on every edit.
                pipeAdapter.AssignGeometry(pts, arg1.ObjectId);

                // raise "Updated" event
                if (RaiseObjectUpdatedEvent) PipeUpdated?.Invoke(pipeAdapter);
            }

            //
            // za sapcaj uzmi centralnu tacku
            //
            else // shaft
            {
                // A BlockReference gives its insertion point and a Circle its centre; other entity
                // types leave the shaft unchanged.
                var bref = arg1 as BlockReference;
                var circle = arg1 as Circle;

                MyUtilities.Geometry.Point3d p1 = default(MyUtilities.Geometry.Point3d);

                if (bref != null)
                {
                    p1 = CADGraphicsConverter.FromCADPoint(bref.Position);
                }
                else if (circle != null)
                {
                    p1 = CADGraphicsConverter.FromCADPoint(circle.Center);
                }
                else
                {
                    return;
                }

                // Only the position is updated on an edit; the entity id stays as it was assigned.
                shaftAdapter.CenterBottom = p1;

                // raise "Updated" event
                if (RaiseObjectUpdatedEvent) ShaftUpdated?.Invoke(shaftAdapter);
            }
        }

        /// <summary>
        /// Releases the lock once, since the field is then nulled, and disposes the observer so it
        /// stops listening to the database.
        /// </summary>
        public void Dispose()
        {
            if (currentDocumentLock != null)
            {
                currentDocumentLock.Dispose();
                currentDocumentLock = null;
            }

            observer.Dispose();
        }

        /// <summary>
        /// Fallback for a missed Dispose: it flags the case in debug builds and still releases the
        /// lock, but it does not detach the observer.
        /// </summary>
        ~CadManager()
        {
            if (currentDocumentLock != null)
            {
#pragma warning disable 4014
                System.Diagnostics.Debug.Fail("Document lock was not Disposed!");
#pragma warning restore 4014

                currentDocumentLock.Dispose();
                currentDocumentLock = null;
            }
        }
    }
}
