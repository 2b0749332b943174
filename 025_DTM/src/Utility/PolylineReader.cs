using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Utility
{
    /// <summary>Reads the vertices of any kind of polyline (Polyline, Polyline2d, Polyline3d).</summary>
    public static class PolylineReader
    {
        public static bool IsAnyPolyline(ObjectId id)
        {
            using (Transaction tr = Helper.database.TransactionManager.StartTransaction())
            {
                DBObject obj = tr.GetObject(id, OpenMode.ForRead);
                return obj is Polyline || obj is Polyline2d || obj is Polyline3d;
            }
        }

        public static List<Point3d> ReadAnyPolyline(ObjectId id)
        {
            return ReadAnyPolyline(id, out bool _);
        }

        /// <summary>The vertices in order (a closed polyline's first vertex is not repeated).</summary>
        public static List<Point3d> ReadAnyPolyline(ObjectId id, out bool isClosed)
        {
            List<Point3d> points = new List<Point3d>();
            isClosed = false;
            using (Transaction tr = Helper.database.TransactionManager.StartTransaction())
            {
                switch (tr.GetObject(id, OpenMode.ForRead))
                {
                    case Polyline polyline:
                        for (int i = 0; i < polyline.NumberOfVertices; i++)
                            points.Add(polyline.GetPoint3dAt(i));
                        isClosed = polyline.Closed;
                        break;
                    case Polyline2d polyline2d:
                        foreach (ObjectId vId in polyline2d)
                            points.Add(((Vertex2d)tr.GetObject(vId, OpenMode.ForRead)).Position);
                        isClosed = polyline2d.Closed;
                        break;
                    case Polyline3d polyline3d:
                        foreach (ObjectId vId in polyline3d)
                            points.Add(((PolylineVertex3d)tr.GetObject(vId, OpenMode.ForRead)).Position);
                        isClosed = polyline3d.Closed;
                        break;
                }
                tr.Commit();
            }
            return points;
        }

        public static List<Point2d> ReadAnyPolylinePoints2d(ObjectId id)
        {
            return ReadAnyPolyline(id).Select(p => p.ToPoint2d_Em()).ToList();
        }
    }
}
