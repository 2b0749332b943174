/*
 * Shows in the drawing which CAD objects belong to a selected pipe or shaft record.
 * CadSelectionManager indexes the pipe and shaft names against matching text labels once. On each
 * selection change it clears the previous display. It then highlights the linked entity, draws
 * temporary points and a line from the record's coordinates, or zooms to matching labels, and
 * pipes also get a direction arrow. The arrow and selection helpers keep the ObjectIds they
 * touched so CancelSelection and Dispose can unhighlight them and erase what they created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using CadPlugin.Common;
using CadPlugin.Inventories.GeometryAssignment.Data;
using Inventory.CAD.GeometryAssignment.Data;
using MyUtilities.Geometry;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;

namespace CadPlugin.Inventories.GeometryAssignment {
    /// <summary>
    /// Index from label text to the DBText and MText entities that carry it, built once in the
    /// constructor and only read afterwards by SelectObjectsForText.
    /// </summary>
    class CadTextSelection {
        readonly Document doc;
        readonly ZoomManager zoomManager;
        private Dictionary<string, List<ObjectId>> texts = new Dictionary<string, List<ObjectId>>();

        public CadTextSelection(Document doc, ZoomManager zoomMgr, IEnumerable<string> text) {
            this.doc = doc;
            this.zoomManager = zoomMgr;
            var db = doc.Database;
            var ed = doc.Editor;
            // Distinct is needed because ToDictionary throws on a duplicate key; every name starts
            // with an empty list, so names without any label still exist as keys.
            this.texts = text.Distinct().ToDictionary(x => x,
                x => new List<ObjectId>());
            using (Transaction tr = db.TransactionManager.StartTransaction()) {
                TransactionData data = new TransactionData(doc, tr);
                // Scans every entity of the block table record exposed by TransactionData; DBText
                // content is trimmed before lookup while MText uses its first line as returned,
                // and a match must equal a name exactly, case included.
                foreach (var oid in data.Btr) {
                    var inst = tr.GetObject(oid, OpenMode.ForRead) as Entity;
                    DBText text1 = inst as DBText;
                    MText text2 = inst as MText;
                    if (text1 == null && text2 == null) continue;
                    string txt = null;
                    if (text1 != null) {
                        txt = text1.TextString.Trim();
                    }
                    if (text2 != null) {
                        int line = 0;
                        txt = text2.GetTextInLine(line);
                    }

                    if (txt != null) {
                        if (texts.ContainsKey(txt)) {
                            texts[txt].Add(oid);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Collects the ObjectIds of all labels for the given names, skipping names that were not
        /// indexed, and zooms to them; returns false without zooming when nothing is found, e.g. a
        /// name whose label is absent from the drawing.
        /// </summary>
        public bool SelectObjectsForText(params string[] s) {
            bool status = true;
            // Lazy query that is re-run by Any, the loop and the zoom; the results agree because
            // the index is only written in the constructor.
            IEnumerable<ObjectId> objectIds= s.Where(x => texts.ContainsKey(x)).SelectMany(x => texts[x]);
            if (!objectIds.Any()) {
                status = false;
            }
            else {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction()) {

                    List<Entity> entities = new List<Entity>();
                    foreach (var oid in objectIds) {
                        // The entities are only read; labels on locked layers can be shown too.
                        var entity = tr.GetObject(oid, OpenMode.ForRead) as Entity;
                        entities.Add(entity);
                    }
                    tr.Commit();
                }
                zoomManager.ZoomToObjects(objectIds);
            }
            return status;
        }
    }
    /// <summary>
    /// Draws one temporary polyline arrow at the middle of a pipe segment, pointing from start to
    /// end, and erases it again on CancelArrow or Dispose.
    /// </summary>
    class CadWaterDirectionArrow:IDisposable {
        readonly Document doc;

        readonly List<ObjectId> arrowObjects = new List<ObjectId>();

        internal ArrowSize ArrowDimensions { get; private set; } = new ArrowSize(2, 0);
        internal CadWaterDirectionArrow(Document doc) {
            this.doc = doc;
        }

        /// <summary>
        /// Arrow proportions: with width 0 the width is a third of the length, the head takes 60%
        /// of the length and the tail the other 40%, and the tail width is a third of the width;
        /// for length 5 this gives Width 1.65, TopLength 3, BottomLength 2, TailWidth 0.5445.
        /// </summary>
        internal class ArrowSize {
            internal double TotalLength { get; private set; }
            internal double Width { get; private set; }
            internal double TopLength { get; private set; }
            internal double BottomLength { get; private set; }
            internal double TailWidth { get; private set; }

            internal ArrowSize(double length, double width = 0) {
                TotalLength = length;
                if(width==0)
                Width=length*0.33;
                else Width = width;
                TopLength=length*0.6;
                BottomLength = TotalLength - TopLength;
                TailWidth = Width * 0.33;
            }
        }
        /// <summary>
        /// Any earlier arrow is erased first, so each instance keeps at most one arrow.
        /// </summary>
        internal void SetArrow(Point3d start, Point3d end) {
            CancelArrow();
            ArrowSize size=ArrowDimensions;
            Vector2d v = (start.GetVectorTo(end)).GetAs2d();
            // Arrow length follows the segment's plan length: 10% from 20 units up, a fixed 2
            // between 2.22 and 20, and 90% below 2.22 so it stays inside short segments; 50 gives
            // 5, 10 gives 2, 1 gives 0.9.
            double vLen=0.1*v.Length;
            if(v.Length<20)
                vLen=2;
            if(v.Length<2.22) {
                vLen=0.9*v.Length;
            }
            size = new ArrowSize(vLen);
            Vector2d unitVector = v.GetUnitVector();
            Point2d center = start.GetAs2d().Add(v.Multiply(0.5));
            // Three vertices around the segment midpoint: BottomLength back from the center, the
            // center itself, then TopLength forward, so the arrow straddles the midpoint.
            Point2d point = center.Add(unitVector.Negate().Multiply(size.BottomLength));
            List<Point2d> arrowPoints =new List<Point2d>();
            arrowPoints.Add(point);
            point= point.Add(unitVector.Multiply(size.BottomLength));
            arrowPoints.Add(point);            
            point= point.Add(unitVector.Multiply(size.TopLength));
            arrowPoints.Add(point);             
            using (var tr = doc.Database.TransactionManager.StartTransaction()) {
                TransactionData data = new TransactionData(doc, tr);
                var pl =tr.CreateEntity<Polyline>(data.Btr);
                pl.AddPoints(arrowPoints.Select(x=>x.ToCADPoint()).ToArray());
                // The vertices are 2D, so the start point's Z sets the arrow's height.
                pl.Elevation = start.Z;
                // Segment 0 is the tail with constant TailWidth; segment 1 starts at full Width to
                // form the head.
                pl.SetStartWidthAt(0, size.TailWidth);
                pl.SetEndWidthAt(0, size.TailWidth);
                pl.SetStartWidthAt(1, size.Width);                
                arrowObjects.Add(pl.ObjectId);
                tr.Commit();
            }
        }

        internal void CancelArrow() {
            if(arrowObjects.Count==0)return;
            using (var tr=doc.Database.TransactionManager.StartTransaction()) {                
                foreach (var oid in arrowObjects) {
                    var line = tr.GetObject(oid, OpenMode.ForWrite);
                    line.Erase();
                }
                tr.Commit();
            }
            // Cleared only after the commit, so the ids are kept if erasing throws.
            arrowObjects.Clear();
        }

        public void Dispose() {
            CancelArrow();
            
        }
    }


    /// <summary>
    /// Highlights existing entities or creates temporary points and connecting lines, remembering
    /// both so CancelSelection can undo them.
    /// </summary>
    class CadObjectSelected:IDisposable {
        readonly ZoomManager zoomMgr;
        Document doc { get; set; }
        /// <summary>
        /// selectedObjects holds every highlighted id, created ones included; createdObjects holds
        /// only the ids added to the drawing here, which must be erased.
        /// </summary>
        readonly List<ObjectId> selectedObjects = new List<ObjectId>();
        readonly List<ObjectId> createdObjects = new List<ObjectId>();
        internal CadObjectSelected(Document doc, ZoomManager zoomMgr) {
            this.doc = doc;
            this.zoomMgr = zoomMgr;
        }

        internal void SelectObjects(IEnumerable<ObjectId> oids) {
            CancelSelection();
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction()) {

                List<Entity> entities = new List<Entity>();
                foreach (var oid in oids) {
                    // Opened for write so Highlight can be called; CancelSelection reverses it
                    // through selectedObjects.
                    var entity = tr.GetObject(oid, OpenMode.ForWrite) as Entity;
                    entities.Add(entity);
                    entity.Highlight();
                    selectedObjects.Add(entity.ObjectId);
                }
                tr.Commit();
            }
            zoomMgr.ZoomToObjects(selectedObjects);
        }

        /// <summary>
        /// For records with coordinates but no linked entity: one DBPoint per input point and a
        /// Line between each consecutive pair, so two points give two DBPoints and one Line.
        /// </summary>
        internal void CreateSelectedObject(IEnumerable<Point3d> pts) {
            CancelSelection();
            List<ObjectId> oids=new List<ObjectId>();
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction()) {
                TransactionData data = new TransactionData(doc, tr);
                List<DBPoint> dbpoints = new List<DBPoint>();
                DBPoint prevpt = null;
                foreach (var gpt in pts) {
                    var dbpt = tr.CreateEntity<DBPoint>(data.Btr);
                    dbpoints.Add(dbpt);
                    oids.Add(dbpt.ObjectId);
                    dbpt.Position = gpt.ToCADPoint();
                    dbpt.Highlight();
                    createdObjects.Add(dbpt.ObjectId);
                    selectedObjects.Add(dbpt.ObjectId);
                    if (prevpt != null) {
                        var line = tr.CreateEntity<Line>(data.Btr);
                        line.StartPoint = prevpt.Position;
                        line.EndPoint=dbpt.Position;
                        line.Highlight();
                        createdObjects.Add(line.ObjectId);
                        selectedObjects.Add(line.ObjectId);
                    }
                    prevpt = dbpt;
                }
                tr.Commit();
            }
            // Zooms to the points only; the lines run between them, so the extents are the same.
            zoomMgr.ZoomToObjects(oids);


        }

        internal void CancelSelection() {
            if(selectedObjects.Count==0)return;
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction()) {
                // Created objects are also in selectedObjects, so they are unhighlighted here
                // before the next loop erases them.
                foreach (var oid in selectedObjects) {                    
                    var entity = tr.GetObject(oid, OpenMode.ForWrite) as Entity;
                    entity.Unhighlight();
                }
                foreach (var oid in createdObjects) {
                    var dbObject = tr.GetObject(oid, OpenMode.ForWrite) as DBObject;
                    dbObject.Erase();
                }
                tr.Commit();
            }
            createdObjects.Clear();
            selectedObjects.Clear();
        }
        public void Dispose() {
            CancelSelection();            
        }
    }

    /// <summary>
    /// Owns the three helpers and routes selection changes from the data records to them.
    /// </summary>
    class CadSelectionManager:IDisposable {
        readonly Document doc;
        readonly CadTextSelection textSelection;
        readonly CadWaterDirectionArrow arrowDrawer;
        readonly CadObjectSelected selectedObject;
        readonly ZoomManager zoomManager;

        internal CadSelectionManager(Document doc, DataManagerEventArgs args, ZoomManager zoomMgr) {
            this.doc = doc;
            this.zoomManager = zoomMgr;
            // Pipe and shaft names go into one label index; Union already drops duplicates and
            // Distinct repeats that.
            IEnumerable<string> allTexts = args.Pipes.Select(x => x.Name).Union(args.Shafts.Select(x=>x.Name)).Distinct();
            this.textSelection = new CadTextSelection(doc, zoomMgr, allTexts);
            this.arrowDrawer = new CadWaterDirectionArrow(doc);
            this.selectedObject = new CadObjectSelected(doc, zoomMgr);
        }

        /// <summary>
        /// Clears the previous display, then shows a PipeAdapter by linked entity, else by its
        /// start and end points, else by its name label; a ShaftAdapter by linked entity or label,
        /// with no arrow. Returns true when something was shown, and false for any other adapter
        /// type.
        /// </summary>
        internal bool SelectionChanged(IAdapter obj) {
            bool flag = false;
            CancelSelection();
            PipeAdapter adapter = obj as PipeAdapter;
            ShaftAdapter shaft = obj as ShaftAdapter;
            if (adapter != null) {
                if (adapter.IsCadObjectAssigned) {
                    selectedObject.SelectObjects(new[]{adapter.AssociatedCadEntity});
                    arrowDrawer.SetArrow(adapter.Start, adapter.End);
                    flag = true;
                }
                else {
                    if (adapter.IsGeometryAssigned) {
                        selectedObject.CreateSelectedObject(new[]{adapter.Start, adapter.End});
                        arrowDrawer.SetArrow(adapter.Start, adapter.End);
                        flag = true;
                    }
                    else {
                        // Only the label lookup decides the result here, so a pipe whose name has
                        // no label returns false.
                        flag =textSelection.SelectObjectsForText(adapter.Name);
                    }
                }
            }
            if (shaft != null) {
                if (shaft.IsCadObjectAssigned) {
                    selectedObject.SelectObjects(new[]{shaft.AssociatedCadEntity});
                    flag = true;
                }
                else {
                    flag =textSelection.SelectObjectsForText(shaft.Name);
                }
            }
            return flag;
        }

        internal void CancelSelection() {
            arrowDrawer.CancelArrow();
            selectedObject.CancelSelection();
        }
        /// <summary>
        /// Unhighlights entities and erases the arrow and temporary objects so none remain in the
        /// drawing; the text index holds only ids and needs no cleanup.
        /// </summary>
        public void Dispose() {
            arrowDrawer.Dispose();
            selectedObject.Dispose();
        }
    }
}
