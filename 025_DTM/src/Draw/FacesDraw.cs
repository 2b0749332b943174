/*
 * Draws each triangle of a terrain model as its own 3D face in model space on the model's layer,
 * and maps each triangle key to its face's handle. When DrawOptions.MaxSideLength is non-zero,
 * triangles with a longer side are not drawn and get no handle. FlipEdge uses the DrawBase helpers
 * to swap a shared diagonal, then erases and redraws only the two affected faces and updates their
 * handles. The handle map is the state passed out to and taken back from the memento.
 */
using DTM.DTM;
using DTM.Save;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Utility;

namespace DTM.Draw
{
    public class FacesDraw : DrawBase
    {

        /// <summary>
        /// Triangle key to face handle; triangles skipped by the size filter have no entry.
        /// </summary>
        private Dictionary<int, long> _drawnEntitiesHandl = new Dictionary<int, long>();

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

                foreach (KeyValuePair<int, TriangleDtm> triKvp in dtmObject.Triangles)
                {
                    // A MaxSideLength of 0 turns the size filter off.
                    if (DrawOptions.MaxSideLength != 0)
                    {
                        if (IsTriangleSizeLarger(triKvp.Value))
                        {
                            continue;
                        }
                    }

                    TriangleDtm tr = triKvp.Value;
                    Face face = new Face(
                        dtmObject.Vertices[tr.P0],
                        dtmObject.Vertices[tr.P1],
                        dtmObject.Vertices[tr.P2],
                        true,
                        true,
                        true,
                        true);

                    acBlkTblRec.AppendEntity(face);
                    acTrans.AddNewlyCreatedDBObject(face, true);
                    // The layer is ensured before the face is assigned to it by name.
                    Utility.Helper.CreateAndAssignALayer("123_DGM_Gelände_" + dtmObject.Name, color);
                    face.Layer = "123_DGM_Gelände_" + dtmObject.Name;
                    // Add throws on a key that is already present, so Draw expects an empty map,
                    // as a newly created FacesDraw has.
                    _drawnEntitiesHandl.Add(triKvp.Key, face.ObjectId.Handle.Value);
                }

                // Commit the changes and dispose of the transaction
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Same four-colour cycle by list position as the mesh view; a name not in the list gets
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

        /// <summary>
        /// A triangle is skipped if any side is strictly longer than the limit, measured in 3D, so
        /// Z counts: with a limit of 10, a side of 10 is kept and one of 10.5 is skipped.
        /// </summary>
        private bool IsTriangleSizeLarger(TriangleDtm triangle)
        {
            if (Helper.DistanceBetween3dPoints(triangle.Point0, triangle.Point1) > DrawOptions.MaxSideLength)
            {
                return true;
            }
            if (Helper.DistanceBetween3dPoints(triangle.Point1, triangle.Point2) > DrawOptions.MaxSideLength)
            {
                return true;
            }
            if (Helper.DistanceBetween3dPoints(triangle.Point2, triangle.Point0) > DrawOptions.MaxSideLength)
            {
                return true;
            }
            return false;
        }

        public override void FlipEdge(DtmObject dtmObject, Point2d clickPoint, long handle)
        {
            int indexOfEdge = GetEdgeByPoint(dtmObject, clickPoint);
            EdgeDtm eDtm = dtmObject.EdgesArray[indexOfEdge];

            List<TriangleDtm> trianglesWithEdge = new List<TriangleDtm>();
            List<int> triangleKeys = new List<int>();

            foreach (KeyValuePair<int, TriangleDtm> t in dtmObject.Triangles)
            {
                if (DoesTriangleContainsEdge(t.Value, eDtm))
                {
                    trianglesWithEdge.Add(t.Value);
                    triangleKeys.Add(t.Key);
                }
            }

            // Only an edge shared by exactly two triangles is flipped; a boundary edge changes
            // nothing.
            if (trianglesWithEdge.Count == 2)
            {
                EdgeDtm newEdge = GetNewEdge(trianglesWithEdge[0], trianglesWithEdge[1], eDtm, dtmObject);

                // Intersect line to intersect
                if (!Utility.Helper.DoLineSegmentsIntersect(eDtm.Point1.X, eDtm.Point1.Y, eDtm.Point2.X, eDtm.Point2.Y,
                                            newEdge.Point1.X, newEdge.Point1.Y, newEdge.Point2.X, newEdge.Point2.Y))
                {
                    // The old edge and the new diagonal don't cross, so the quad is not convex and
                    // the flip is skipped.
                    return;
                }

                // Triangles are rewritten before eDtm changes, because the matching uses the old
                // edge's indices.
                ChangeTrianglePoints(trianglesWithEdge[0], eDtm, newEdge, true);
                ChangeTrianglePoints(trianglesWithEdge[1], eDtm, newEdge, false);
                eDtm.P1 = newEdge.P1;
                eDtm.P2 = newEdge.P2;
                eDtm.Point1 = newEdge.Point1;
                eDtm.Point2 = newEdge.Point2;

                // A triangle skipped by the size filter has no stored handle and nothing to erase.
                if (_drawnEntitiesHandl.TryGetValue(triangleKeys[0], out long old0))
                    Utility.Helper.EraseObject(old0);
                if (_drawnEntitiesHandl.TryGetValue(triangleKeys[1], out long old1))
                    Utility.Helper.EraseObject(old1);

                long h1 = 0;
                long h2 = 0;

                // New faces are drawn for both triangles even when one had been filtered out by
                // size, and their handles are stored under the same keys so a later flip can erase
                // them.
                h1 = Helper.DrawFace(trianglesWithEdge[0].Point0, trianglesWithEdge[0].Point1, trianglesWithEdge[0].Point2);
                h2 = Helper.DrawFace(trianglesWithEdge[1].Point0, trianglesWithEdge[1].Point1, trianglesWithEdge[1].Point2);

                _drawnEntitiesHandl[triangleKeys[0]] = h1;
                _drawnEntitiesHandl[triangleKeys[1]] = h2;
            }
        }

        public override void GetMemento(MementoDtmObject memento)
        {
            // Hands the handle map to the memento so a restored view can erase the faces drawn
            // before.
            memento.DrawnEntities = _drawnEntitiesHandl;
        }

        public override void SetMemento(MementoDtmObject memento)
        {
            this._drawnEntitiesHandl = memento.DrawnEntities;
        }
    }
}
