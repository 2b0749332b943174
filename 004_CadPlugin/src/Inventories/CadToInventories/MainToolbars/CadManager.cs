/*
 * Links inventory adapters to the drawing that was active when the instance was built. It
 * highlights the entities tied to an adapter, and can zoom to them. It also prompts the user to
 * pick text, a shaft or a pipe. lastSelectedObjects records what is highlighted, so each new
 * selection first unhighlights the previous one. The picking methods read the chosen entity in a
 * short transaction and convert its points with CADGraphicsConverter. They pass the object id and
 * those points to the adapter once the transaction is disposed.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.CadToInventories.Data;
using MyUtilities.Geometry;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace CadPlugin.Inventories.CadToInventories.MainToolbars
{
    internal class CadManager
    {
        private readonly Document document;
        /// <summary>
        /// Ids highlighted by the last SetObjectSelected call, or null when nothing from this
        /// instance is highlighted.
        /// </summary>
        private List<ObjectId> lastSelectedObjects = null;

        public CadManager()
        {
            document = Application.DocumentManager.MdiActiveDocument;
        }
      
        /// <summary>
        /// Unhighlights the previous selection before highlighting the ids of obj, so only one
        /// adapter's entities stay highlighted through this instance. With zoom set, each id is
        /// opened read-only and the entities go to CADZoomHelper with 15 as its last argument.
        /// </summary>
        public void SetObjectSelected(IAdapter obj, bool zoom = false)
        {
            UnselectCurrentObject();
            var oids = obj.GetAssociatedObjectIds();
            
            SetObjectSelectedState(oids, true);
            // Stored as a list so UnselectCurrentObject later clears exactly these ids.
            lastSelectedObjects = oids.ToList();

            if (zoom)
            {
                using (var tr = document.Database.TransactionManager.StartTransaction())
                {

                    List<Entity> associatedEntities=new List<Entity>();
                    foreach (ObjectId id in oids)
                    {
                        var e=tr.GetObject(id, OpenMode.ForRead) as Entity;
                        associatedEntities.Add(e);            
                    }
                    CADZoomHelper.ZoomToEntities(document.Editor,associatedEntities, 15);


                    // Nothing was modified; committing just closes the read-only transaction.
                    tr.Commit();

                }
            }
        }

        /// <summary>
        /// After the first call the field is null, so calling again does nothing.
        /// </summary>
        public void UnselectCurrentObject()
        {
            if (lastSelectedObjects != null)
            {
                SetObjectSelectedState(lastSelectedObjects, false);
                lastSelectedObjects = null;
            }     
        }

        /// <summary>
        /// Toggles highlighting for all ids in one transaction, opening each entity for write.
        /// Erased ids and objects that are not entities are skipped instead of stopping the batch.
        /// </summary>
        private void SetObjectSelectedState(IEnumerable<ObjectId> oids, bool selected)
        {
            var acCurDb = document.Database;
            using (var acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                foreach (var id in oids)
                {
                    Debug.Assert(id!=ObjectId.Null, "Set selected object null");

                    // Opening an erased object without asking for erased objects throws, so these
                    // are passed over.
                    if (id.IsErased)
                        continue;
                    var entity = acTrans.GetObject(id, OpenMode.ForWrite) as Entity;
                    if (entity == null)
                        continue;
                    if (selected)
                        entity.Highlight();
                    else
                        entity.Unhighlight();
                }
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Prompts for a single MText or DBText and returns its string, or null when the prompt
        /// does not end with OK. For MText this is Contents, which keeps inline formatting codes.
        /// </summary>
        public string GetTextString()
        {
            var ed = document.Editor;


            PromptEntityOptions opts = new PromptEntityOptions("Select Text");

            opts.SetRejectMessage("Object is not text!");

            // true also accepts classes derived from the given type.
            opts.AddAllowedClass(typeof(MText), true);

            opts.AddAllowedClass(typeof(DBText), true);


            PromptEntityResult entRes = ed.GetEntity(opts);
            string text = null;
            if (entRes.Status == PromptStatus.OK)
            {
                using (var tr = document.Database.TransactionManager.StartTransaction())
                {
                    

                    var entity = tr.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;


                    var mtext = entity as MText;

                    var dbtext = entity as DBText;

                    if (mtext != null)
                        text = mtext.Contents;

                    if (dbtext != null)
                        text = dbtext.TextString;

                }

            }
            // Ends the prompt line so later command-line output starts on a new line.
            ed.WriteMessage("\n");
            return text;          
        }


        /// <summary>
        /// Prompts for a block reference or circle and gives the shaft its id plus a reference
        /// point: the circle centre or the block's insertion point. Returns true only when the
        /// prompt status is OK and the id is not null.
        /// </summary>
        public bool AssignShaftEntity(ShaftAdapter shaft)
        {
            
            var ed = document.Editor;
            

            PromptEntityOptions opts = new PromptEntityOptions("Select Shaft:");

            opts.SetRejectMessage("Object can be: BlockReference, Circle!");

            opts.AddAllowedClass(typeof(BlockReference), true);
            opts.AddAllowedClass(typeof(Circle), true);



            PromptEntityResult entRes = ed.GetEntity(opts);

            // The null id, not the status, decides the assignment; a cancelled prompt leaves the
            // shaft unchanged.
            if (entRes.ObjectId != ObjectId.Null)
            {
                // Stays at this default if the entity is neither a circle nor a block reference.
                MyUtilities.Geometry.Point3d vexisting = new MyUtilities.Geometry.Point3d();
                using (var tr = document.Database.TransactionManager.StartTransaction())
                {
                    var data = new TransactionData(document, tr);

                    var entity = tr.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;


                    var c = entity as Circle;

                    var block = entity as BlockReference;

                    if (c != null)
                    {
                        vexisting = CADGraphicsConverter.FromCADPoint(c.Center);
                    }

                    if (block !=null)                    
                        vexisting = CADGraphicsConverter.FromCADPoint(block.Position);


                }
                // Runs after the transaction is disposed; only the id and the converted point
                // leave it.
                shaft.SetCadEntity(entRes.ObjectId,vexisting);
            }
                ed.WriteMessage("\n");
            return (entRes.Status == PromptStatus.OK && entRes.ObjectId != ObjectId.Null);
        }

        /// <summary>
        /// Prompts for a line or polyline and gives the pipe its id and vertex list. A Line yields
        /// two points, start then end. Other types go through CADPolylineHelper.GetPoints; if that
        /// returns null, the pipe still gets the id with an empty list.
        /// </summary>
        public bool AssignPipeEntity(PipeAdapter pipe)
        {

            var ed = document.Editor;


            PromptEntityOptions opts = new PromptEntityOptions("Select Pipe:");

            opts.SetRejectMessage("Object can be: Line, Polyline, Polyline3d!");

            opts.AddAllowedClass(typeof(Line), true);
            opts.AddAllowedClass(typeof(Polyline), true);
            opts.AddAllowedClass(typeof(Polyline2d), true);
            opts.AddAllowedClass(typeof(Polyline3d), true);
            
            PromptEntityResult entRes = ed.GetEntity(opts);

            if (entRes.ObjectId != ObjectId.Null)
            {
                var geometry = new List<MyUtilities.Geometry.Point3d>();

                using (var tr = document.Database.TransactionManager.StartTransaction())
                {

                    var entity = tr.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;

                    var line = entity as Line;
                    
                    if(line != null)
                    {                        
                        geometry.Add(CADGraphicsConverter.FromCADPoint(line.StartPoint));
                        geometry.Add(CADGraphicsConverter.FromCADPoint(line.EndPoint));                                               
                    }
                    else
                    {

                        var pline = CADPolylineHelper.GetPoints(entity, tr);                        
                        // The null-conditional keeps a null result from the helper as null instead
                        // of throwing.
                        var converted = pline?.Select(x => CADGraphicsConverter.FromCADPoint(x));
                        if (converted!=null)
                            geometry.AddRange(converted.ToArray());
                    }

                    
                }
                pipe.SetCadEntity(entRes.ObjectId,geometry);
            }

            ed.WriteMessage("\n");
            return (entRes.Status == PromptStatus.OK && entRes.ObjectId != ObjectId.Null);


        }

    }
}
