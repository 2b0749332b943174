using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Common
{
    /// <summary> One polyline vertex: its point with the bulge and widths of the segment it starts. </summary>
    public class PolylineVertex<T>
    {
        public PolylineVertex(T pt) : this(pt, 0.0, 0.0, 0.0)
        {
        }

        public PolylineVertex(T pt, double bulge) : this(pt, bulge, 0.0, 0.0)
        {
        }

        public PolylineVertex(T pt, double startWidth, double endWidth) : this(pt, 0.0, startWidth, endWidth)
        {
        }

        /// <summary> With one width for the whole segment (bulge nullable to stay apart from the (pt, startWidth, endWidth) form). </summary>
        public PolylineVertex(T pt, double? bulge = null, double globalWidth = 0.0) : this(pt, bulge ?? 0.0, globalWidth, globalWidth)
        {
        }

        public PolylineVertex(T pt, double bulge, double startWidth, double endWidth)
        {
            Point = pt;
            Bulge = bulge;
            StartWidth = startWidth;
            EndWidth = endWidth;
        }

        public T Point { get; set; }
        public double Bulge { get; set; }
        public double StartWidth { get; set; }
        public double EndWidth { get; set; }
    }

    public static class CADPolylineExtensions
    {
        /// <summary> Appends the points after the polyline's last vertex, straight segments. </summary>
        public static void AddPoints(this Polyline pl, params Point2d[] points)
            => AddPoints(pl, (IEnumerable<Point2d>)points);

        public static void AddPoints(this Polyline pl, IEnumerable<Point2d> points)
        {
            foreach (var p in points)
                pl.AddVertexAt(pl.NumberOfVertices, p, 0.0, 0.0, 0.0);
        }

        /// <summary> Replaces all vertices of the polyline by the points, straight segments. </summary>
        public static void ReplacePoints(this Polyline pl, IEnumerable<Point2d> points)
        {
            while (pl.NumberOfVertices > 0)
                pl.RemoveVertexAt(pl.NumberOfVertices - 1);
            AddPoints(pl, points);
        }

        /// <summary> Appends the vertices after the polyline's last vertex, with bulges and widths. </summary>
        public static void AddPoints(this Polyline pl, params PolylineVertex<Point2d>[] vertices)
            => AddPoints(pl, (IEnumerable<PolylineVertex<Point2d>>)vertices);

        public static void AddPoints(this Polyline pl, IEnumerable<PolylineVertex<Point2d>> vertices)
        {
            foreach (var v in vertices)
                pl.AddVertexAt(pl.NumberOfVertices, v.Point, v.Bulge, v.StartWidth, v.EndWidth);
        }

        /// <summary> The polyline's vertices replaced by these. </summary>
        public static void ReplacePoints(this Polyline pl, params PolylineVertex<Point2d>[] vertices)
        {
            for (int i = pl.NumberOfVertices - 1; i >= 0; i--)
                pl.RemoveVertexAt(i);
            AddPoints(pl, vertices);
        }

        public static void ReplacePoints(this Polyline pl, params Point2d[] points)
            => ReplacePoints(pl, points.Select(p => new PolylineVertex<Point2d>(p)).ToArray());

        /// <summary>
        /// Appends vertices to a 2d polyline (bulges, widths); one in the database gets them
        /// through the top transaction.
        /// </summary>
        public static void AddVertices(this Polyline2d pl, IEnumerable<PolylineVertex<Point2d>> vertices)
        {
            foreach (var v in vertices)
            {
                var vertex = new Vertex2d(new Point3d(v.Point.X, v.Point.Y, pl.Elevation), v.Bulge, v.StartWidth, v.EndWidth, 0);
                pl.AppendVertex(vertex);
                if (!pl.ObjectId.IsNull)
                    pl.Database.TransactionManager.TopTransaction.AddNewlyCreatedDBObject(vertex, true);
            }
        }

        /// <summary>
        /// Appends 3d vertices; a polyline in the database gets them through the top transaction.
        /// </summary>
        public static void AddPoints(this Polyline3d pl, params Point3d[] points)
            => AddPoints(pl, (IEnumerable<Point3d>)points);

        public static void AddPoints(this Polyline3d pl, IEnumerable<Point3d> points)
        {
            foreach (var p in points)
                AppendPoint(pl, p);
        }

        public static void AppendPoint(this Polyline3d pl, Point3d point)
        {
            var vertex = new PolylineVertex3d(point);
            pl.AppendVertex(vertex);
            if (!pl.ObjectId.IsNull)
                pl.Database.TransactionManager.TopTransaction.AddNewlyCreatedDBObject(vertex, true);
        }

        /// <summary> The polyline's vertex points in order. </summary>
        public static List<Point2d> GetPoints(this Polyline pl)
        {
            var points = new List<Point2d>();
            for (int i = 0; i < pl.NumberOfVertices; i++)
                points.Add(pl.GetPoint2dAt(i));
            return points;
        }

        /// <summary> The 3d polyline's vertex points in order. </summary>
        public static List<Point3d> GetPoints(this Polyline3d pl, Transaction tr)
            => CADPolylineHelper.GetPoints(pl, tr).ToList();

        /// <summary> The polyline's vertices in order; without widths (0) unless withWidths. </summary>
        public static List<PolylineVertex<Point2d>> GetVertices(this Polyline pl, bool withWidths)
            => GetVertices(pl).Select(v => withWidths ? v : new PolylineVertex<Point2d>(v.Point, v.Bulge)).ToList();

        /// <summary> The 2d polyline's vertices in order (bulges; widths if withWidths). </summary>
        public static List<PolylineVertex<Point2d>> GetVertices(this Polyline2d pl, Transaction tr, bool withWidths)
        {
            var vertices = new List<PolylineVertex<Point2d>>();
            foreach (ObjectId id in pl)
            {
                var v = (Vertex2d)tr.GetObject(id, OpenMode.ForRead);
                var point = new Point2d(v.Position.X, v.Position.Y);
                vertices.Add(withWidths ? new PolylineVertex<Point2d>(point, v.Bulge, v.StartWidth, v.EndWidth) : new PolylineVertex<Point2d>(point, v.Bulge));
            }
            return vertices;
        }

        /// <summary> The polyline's vertices in order, with bulges and widths. </summary>
        public static List<PolylineVertex<Point2d>> GetVertices(this Polyline pl)
        {
            var vertices = new List<PolylineVertex<Point2d>>();
            for (int i = 0; i < pl.NumberOfVertices; i++)
                vertices.Add(new PolylineVertex<Point2d>(pl.GetPoint2dAt(i), pl.GetBulgeAt(i), pl.GetStartWidthAt(i), pl.GetEndWidthAt(i)));
            return vertices;
        }
    }
}
