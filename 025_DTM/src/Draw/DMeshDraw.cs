/*
 * Draws a whole terrain model as one subdivision mesh in model space, on the model's layer and in
 * a colour chosen by the model's position in the manager's list, and remembers that mesh's handle.
 * FlipEdge finds the edge near a click, swaps the diagonal shared by its two triangles when the
 * new diagonal crosses the old one, erases the old mesh by its handle and redraws everything. The
 * memento methods copy the handle out and back in, so a restored state can still erase the right
 * entity.
 */
using DTM.DTM;
using DTM.Save;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace DTM.Draw
{
    public class DMeshDraw : DrawBase
    {
        /// <summary>
        /// Handle of the mesh drawn last; it stays 0 until Draw runs, and FlipEdge erases the
        /// entity it names.
        /// </summary>
        private long _dMeshHandle = 0;

        public override void Draw(DtmObject dtmObject)
        {
            // Get the current document and database
            Autodesk.AutoCAD.ApplicationServices.Document acDoc =
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;

            // Start a transaction
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {

                // Open the Block table for read
                BlockTable acBlkTbl;
                acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;

                // Open the Block table record Model space for write
                BlockTableRecord acBlkTblRec;
                acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                var color = GetDtmColor(dtmObject);
                Point3dCollection pts = new Point3dCollection();
                Int32Collection ints = new Int32Collection();

                // The face list refers to points by their position in pts, so triangle indices
                // P0..P2 must match the order in which Vertices.Values is enumerated.
                foreach (Point3d pt in dtmObject.Vertices.Values)
                {
                    pts.Add(pt);
                }
                foreach (TriangleDtm tr in dtmObject.Triangles.Values)
                {
                    // Each face entry is its vertex count, 3, followed by the three point indices.
                    ints.Add(3);
                    ints.Add(tr.P0);
                    ints.Add(tr.P1);
                    ints.Add(tr.P2);
                }

                using (SubDMesh mesh = new SubDMesh())
                {
                    mesh.SetDatabaseDefaults();
                    // Subdivision level 0 keeps the triangles as given, without smoothing.
                    mesh.SetSubDMesh(pts, ints, 0);
                    // Add the new object to Model space and the transaction
                    acBlkTblRec.AppendEntity(mesh);
                    acTrans.AddNewlyCreatedDBObject(mesh, true);
                    // The layer is created first, because the next line assigns the mesh to it by
                    // name.
                    Utility.Helper.CreateAndAssignALayer("123_DGM_Gelände_" + dtmObject.Name, color);

                    mesh.Layer = "123_DGM_Gelände_" + dtmObject.Name;
                    _dMeshHandle = mesh.ObjectId.Handle.Value;
                }

                // Commit the changes and dispose of the transaction
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Colours cycle through four values by the model's index in the manager's list, e.g. index
        /// 5 gives 5 % 4 = 1, orange; the first name that matches wins, and a name not found gets
        /// the first colour.
        /// </summary>
        private Color GetDtmColor(DtmObject dtmObject)
        {
            var dtmNames = DtmManager.Instance.GetDtmListInfo();
            for (int i = 0; i < dtmNames.Count; i++)
            {
                if (dtmObject.Name == dtmNames[i].Name)
                {
                    if (i % 4 == 0)
                    {
                        return Color.FromRgb(51, 204, 0);
                    }
                    if (i % 4 == 1)
                    {
                        return Color.FromRgb(255, 127, 0);
                    }
                    if (i % 4 == 2)
                    {
                        return Color.FromRgb(0, 153, 204);
                    }
                    if (i % 4 == 3)
                    {
                        return Color.FromRgb(0, 76, 76);
                    }
                }
            }
            return Color.FromRgb(51, 204, 0);
        }

        public override void FlipEdge(DtmObject dtmObject, Point2d clickPoint, long handle)
        {
            // GetEdgeByPoint throws when no edge lies close enough to the click.
            int indexOfEdge = GetEdgeByPoint(dtmObject, clickPoint);
            EdgeDtm eDtm = dtmObject.EdgesArray[indexOfEdge];

            List<TriangleDtm> trianglesWithEdge = new List<TriangleDtm>();

            foreach (KeyValuePair<int, TriangleDtm> t in dtmObject.Triangles)
            {
                if (DoesTriangleContainsEdge(t.Value, eDtm))
                {
                    trianglesWithEdge.Add(t.Value);
                }
            }

            // Only an edge shared by exactly two triangles can be flipped; an edge with one
            // triangle leaves the model and the drawing unchanged.
            if (trianglesWithEdge.Count == 2)
            {
                EdgeDtm newEdge = GetNewEdge(trianglesWithEdge[0], trianglesWithEdge[1], eDtm, dtmObject);

                // Intersect line to intersect
                if (!Utility.Helper.DoLineSegmentsIntersect(eDtm.Point1.X, eDtm.Point1.Y, eDtm.Point2.X, eDtm.Point2.Y,
                                               newEdge.Point1.X, newEdge.Point1.Y, newEdge.Point2.X, newEdge.Point2.Y))
                {
                    // If the old edge and the new diagonal don't cross, the two triangles form a
                    // non-convex quad and the flipped triangles would overlap, so nothing is
                    // changed.
                    return;
                }

                // Both triangles are rewritten before eDtm is overwritten, because
                // ChangeTrianglePoints finds the corners to replace by the old edge's indices.
                ChangeTrianglePoints(trianglesWithEdge[0], eDtm, newEdge, true);
                ChangeTrianglePoints(trianglesWithEdge[1], eDtm, newEdge, false);
                eDtm.P1 = newEdge.P1;
                eDtm.P2 = newEdge.P2;
                eDtm.Point1 = newEdge.Point1;
                eDtm.Point2 = newEdge.Point2;

                // The old mesh is erased and the model redrawn in full; Draw then stores the new
                // mesh's handle.
                Utility.Helper.EraseObject(_dMeshHandle);

                this.Draw(dtmObject);
            }
        }

        public override void GetMemento(MementoDtmObject memento)
        {
            memento.DMeshHandle = _dMeshHandle;
        }

        public override void SetMemento(MementoDtmObject memento)
        {
            this._dMeshHandle = memento.DMeshHandle;
         }
    }
}
