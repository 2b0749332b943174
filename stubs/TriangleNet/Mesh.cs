// Stand-in for the Triangle.NET library (not served), with the members 025 DTM calls: a mesh
// triangulated from points and segments, read back as dictionaries of vertices and triangles and
// as its edge list. The triangulation is handed on to NetTopologySuite 2.6.0's conforming
// Delaunay triangulation, the segments being its constraints; points it adds on a segment take
// their height from the segment. Without Convex, triangles outside the segments are removed
// (eaten from the hull inwards up to the segments, as Triangle does).
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;
using TriangleNet.Data;
using TriangleNet.Geometry;
using Triangle = TriangleNet.Data.Triangle;
using Edge = TriangleNet.Geometry.Edge;

namespace TriangleNet
{
    public enum TriangulationAlgorithm { SweepLine }

    public class Behavior
    {
        public bool Convex { get; set; }
        /// <summary>
        /// This stub never reads it; Triangle.NET uses it to choose the triangulator.
        /// </summary>
        public TriangulationAlgorithm Algorithm { get; set; }
    }

    public class Mesh
    {
        public Behavior Behavior { get; } = new Behavior();
        public Dictionary<int, Vertex> VerticesDictionary { get; } = new Dictionary<int, Vertex>();
        public Dictionary<int, Triangle> TrianglesDictonary { get; } = new Dictionary<int, Triangle>();

        /// <summary>Each edge of the triangles once.</summary>
        public IEnumerable<Edge> Edges
        {
            get
            {
                HashSet<long> seen = new HashSet<long>();
                foreach (Triangle t in TrianglesDictonary.Values)
                {
                    int[] p = { t.P0, t.P1, t.P2 };
                    for (int i = 0; i < 3; i++)
                    {
                        int a = p[i], b = p[(i + 1) % 3];
                        if (seen.Add(EdgeKey(a, b)))
                            yield return new Edge(a, b);
                    }
                }
            }
        }

        public void Triangulate(InputGeometry input)
        {
            VerticesDictionary.Clear();
            TrianglesDictonary.Clear();
            GeometryFactory factory = new GeometryFactory();

            // Points at one plan position are one vertex: the first one's id.
            Dictionary<(double, double), int> ids = new Dictionary<(double, double), int>();
            for (int i = 0; i < input.Points.Count; i++)
            {
                double[] p = input.Points[i];
                if (!ids.ContainsKey((p[0], p[1])))
                {
                    ids[(p[0], p[1])] = i;
                    VerticesDictionary[i] = new Vertex { ID = i, X = p[0], Y = p[1], Z = p[2] };
                }
            }
            if (VerticesDictionary.Count < 3)
                return;

            List<(Vertex, Vertex)> segments = new List<(Vertex, Vertex)>();
            foreach (Edge s in input.Segments)
            {
                Vertex a = VerticesDictionary[ids[(input.Points[s.P0][0], input.Points[s.P0][1])]];
                Vertex b = VerticesDictionary[ids[(input.Points[s.P1][0], input.Points[s.P1][1])]];
                if (a != b)
                    segments.Add((a, b));
            }

            // This conforming triangulation adds vertices on the segments. Triangle.NET, with its
            // ConformingDelaunay option left off, keeps the segments as edges of a constrained
            // Delaunay triangulation and adds none.
            ConformingDelaunayTriangulationBuilder builder = new ConformingDelaunayTriangulationBuilder();
            // Points closer than this (relative to the extent) are one point while the segments are
            // split; without it, nearly touching segments are split again and again.
            double extent = Math.Max(VerticesDictionary.Values.Max(v => v.X) - VerticesDictionary.Values.Min(v => v.X),
                                     VerticesDictionary.Values.Max(v => v.Y) - VerticesDictionary.Values.Min(v => v.Y));
            builder.Tolerance = extent * 1e-9;
            builder.SetSites(factory.CreateMultiPointFromCoords(
                VerticesDictionary.Values.Select(v => new Coordinate(v.X, v.Y)).ToArray()));
            if (segments.Count > 0)
                builder.Constraints = factory.CreateMultiLineString(segments.Select(s => factory.CreateLineString(new[]
                    { new Coordinate(s.Item1.X, s.Item1.Y), new Coordinate(s.Item2.X, s.Item2.Y) })).ToArray());
            GeometryCollection triangles = builder.GetTriangles(factory);

            int nextId = input.Points.Count;
            foreach (NetTopologySuite.Geometries.Geometry g in triangles.Geometries)
            {
                Coordinate[] c = ((Polygon)g).ExteriorRing.Coordinates;
                int[] p = new int[3];
                for (int i = 0; i < 3; i++)
                {
                    if (!ids.TryGetValue((c[i].X, c[i].Y), out p[i]))
                    {
                        p[i] = nextId++;
                        ids[(c[i].X, c[i].Y)] = p[i];
                        VerticesDictionary[p[i]] = new Vertex { ID = p[i], X = c[i].X, Y = c[i].Y, Z = HeightOnSegments(segments, c[i].X, c[i].Y) };
                    }
                }
                // Counter-clockwise, as Triangle gives them.
                if (Cross(VerticesDictionary[p[0]], VerticesDictionary[p[1]], VerticesDictionary[p[2]]) < 0)
                    p = new[] { p[0], p[2], p[1] };
                int id = TrianglesDictonary.Count;
                TrianglesDictonary[id] = new Triangle { ID = id, P0 = p[0], P1 = p[1], P2 = p[2] };
            }

            if (!Behavior.Convex && segments.Count > 0)
                RemoveOutside(segments);
        }

        /// <summary>
        /// Removes the triangles reachable from the hull without crossing a segment.
        /// </summary>
        private void RemoveOutside(List<(Vertex, Vertex)> segments)
        {
            Dictionary<long, List<Triangle>> byEdge = new Dictionary<long, List<Triangle>>();
            foreach (Triangle t in TrianglesDictonary.Values)
                foreach (long key in new[] { EdgeKey(t.P0, t.P1), EdgeKey(t.P1, t.P2), EdgeKey(t.P2, t.P0) })
                {
                    if (!byEdge.TryGetValue(key, out List<Triangle> list))
                        byEdge[key] = list = new List<Triangle>();
                    list.Add(t);
                }

            HashSet<Triangle> outside = new HashSet<Triangle>();
            Queue<Triangle> queue = new Queue<Triangle>();
            foreach (KeyValuePair<long, List<Triangle>> e in byEdge)
                if (e.Value.Count == 1 && !IsOnSegment(e.Key, segments) && outside.Add(e.Value[0]))
                    queue.Enqueue(e.Value[0]);
            while (queue.Count > 0)
            {
                Triangle t = queue.Dequeue();
                foreach (long key in new[] { EdgeKey(t.P0, t.P1), EdgeKey(t.P1, t.P2), EdgeKey(t.P2, t.P0) })
                {
                    if (IsOnSegment(key, segments))
                        continue;
                    foreach (Triangle n in byEdge[key])
                        if (outside.Add(n))
                            queue.Enqueue(n);
                }
            }

            List<Triangle> kept = TrianglesDictonary.Values.Where(t => !outside.Contains(t)).ToList();
            TrianglesDictonary.Clear();
            for (int i = 0; i < kept.Count; i++)
            {
                kept[i].ID = i;
                TrianglesDictonary[i] = kept[i];
            }
        }

        private bool IsOnSegment(long edgeKey, List<(Vertex, Vertex)> segments)
        {
            Vertex a = VerticesDictionary[(int)(edgeKey >> 32)];
            Vertex b = VerticesDictionary[(int)(edgeKey & 0xFFFFFFFF)];
            double mx = (a.X + b.X) / 2, my = (a.Y + b.Y) / 2;
            return segments.Any(s => Distance(s, mx, my, out _) < 1e-9 * (1 + Math.Abs(mx) + Math.Abs(my)));
        }

        /// <summary>The height, along the segment it lies on, of a point the triangulation added.</summary>
        private static double HeightOnSegments(List<(Vertex, Vertex)> segments, double x, double y)
        {
            double best = double.MaxValue, z = 0;
            foreach ((Vertex, Vertex) s in segments)
            {
                double d = Distance(s, x, y, out double t);
                if (d < best)
                {
                    best = d;
                    z = s.Item1.Z + t * (s.Item2.Z - s.Item1.Z);
                }
            }
            return z;
        }

        private static double Distance((Vertex, Vertex) s, double x, double y, out double t)
        {
            double dx = s.Item2.X - s.Item1.X, dy = s.Item2.Y - s.Item1.Y;
            t = ((x - s.Item1.X) * dx + (y - s.Item1.Y) * dy) / (dx * dx + dy * dy);
            t = Math.Max(0, Math.Min(1, t));
            double px = s.Item1.X + t * dx - x, py = s.Item1.Y + t * dy - y;
            return Math.Sqrt(px * px + py * py);
        }

        private static double Cross(Vertex a, Vertex b, Vertex c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        private static long EdgeKey(int a, int b)
        {
            return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
        }
    }
}
