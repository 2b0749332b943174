using DTM.Save;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DTM.Draw
{
    /// <summary>
    /// Draw type "Vielflächennetz": the model as one polyface mesh on the layer
    /// "123_DGM_Gelände_&lt;name&gt;"; faces longer than the draw options' maximum side length are
    /// left out. Each drawn triangle's key maps to the mesh's handle (the memento keeps them as it
    /// keeps the 3D faces' handles), so a flip erases and redraws the mesh.
    /// </summary>
    public class PolyFaceDraw : DrawBase
    {
        private Dictionary<int, long> _drawnEntitiesHandl = new Dictionary<int, long>();

        public override void Draw(DtmObject dtmObject)
        {
            string layerName = "123_DGM_Gelände_" + dtmObject.Name;
            int index = DtmManager.Instance.GetDtmListInfo().FindIndex(d => d.Name == dtmObject.Name);
            Color[] colors = { Color.FromRgb(51, 204, 0), Color.FromRgb(255, 127, 0), Color.FromRgb(0, 153, 204), Color.FromRgb(0, 76, 76) };
            Utility.Helper.CreateAndAssignALayer(layerName, colors[index < 0 ? 0 : index % 4]);

            Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bTable = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord block = (BlockTableRecord)trans.GetObject(bTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                PolyFaceMesh mesh = new PolyFaceMesh();
                mesh.SetDatabaseDefaults();
                mesh.Layer = layerName;
                block.AppendEntity(mesh);
                trans.AddNewlyCreatedDBObject(mesh, true);

                // Face records number the vertices from 1 in the order they are appended.
                Dictionary<int, short> vertexNumbers = new Dictionary<int, short>();
                foreach (KeyValuePair<int, Point3d> v in dtmObject.Vertices)
                {
                    PolyFaceMeshVertex vertex = new PolyFaceMeshVertex(v.Value);
                    mesh.AppendVertex(vertex);
                    trans.AddNewlyCreatedDBObject(vertex, true);
                    vertexNumbers[v.Key] = (short)(vertexNumbers.Count + 1);
                }

                _drawnEntitiesHandl = new Dictionary<int, long>();
                foreach (KeyValuePair<int, TriangleDtm> t in dtmObject.Triangles)
                {
                    TriangleDtm triangle = t.Value;
                    if (DrawOptions.MaxSideLength != 0 && new[] { triangle.Point0.DistanceTo(triangle.Point1), triangle.Point1.DistanceTo(triangle.Point2), triangle.Point2.DistanceTo(triangle.Point0) }.Max() > DrawOptions.MaxSideLength)
                        continue;
                    FaceRecord face = new FaceRecord(vertexNumbers[triangle.P0], vertexNumbers[triangle.P1], vertexNumbers[triangle.P2], 0);
                    mesh.AppendFaceRecord(face);
                    trans.AddNewlyCreatedDBObject(face, true);
                    _drawnEntitiesHandl[t.Key] = mesh.ObjectId.Handle.Value;
                }
                trans.Commit();
            }
        }

        public override void FlipEdge(DtmObject dtmObject, Point2d clickPoint, long handle)
        {
            int indexOfEdge = GetEdgeByPoint(dtmObject, clickPoint);
            EdgeDtm eDtm = dtmObject.EdgesArray[indexOfEdge];
            List<TriangleDtm> trianglesWithEdge = dtmObject.Triangles.Values.Where(t => DoesTriangleContainsEdge(t, eDtm)).ToList();
            if (trianglesWithEdge.Count != 2)
                return;

            EdgeDtm newEdge = GetNewEdge(trianglesWithEdge[0], trianglesWithEdge[1], eDtm, dtmObject);
            if (!Utility.Helper.DoLineSegmentsIntersect(eDtm.Point1.X, eDtm.Point1.Y, eDtm.Point2.X, eDtm.Point2.Y,
                                                        newEdge.Point1.X, newEdge.Point1.Y, newEdge.Point2.X, newEdge.Point2.Y))
                return;

            ChangeTrianglePoints(trianglesWithEdge[0], eDtm, newEdge, true);
            ChangeTrianglePoints(trianglesWithEdge[1], eDtm, newEdge, false);
            eDtm.P1 = newEdge.P1;
            eDtm.P2 = newEdge.P2;
            eDtm.Point1 = newEdge.Point1;
            eDtm.Point2 = newEdge.Point2;

            foreach (long meshHandle in _drawnEntitiesHandl.Values.Distinct().ToList())
                Utility.Helper.EraseObject(meshHandle);
            Draw(dtmObject);
        }

        public override void GetMemento(MementoDtmObject memento)
        {
            memento.DrawnEntities = _drawnEntitiesHandl;
        }

        public override void SetMemento(MementoDtmObject memento)
        {
            _drawnEntitiesHandl = memento.DrawnEntities ?? new Dictionary<int, long>();
        }
    }
}
