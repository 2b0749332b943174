// Stand-in for Triangle.NET (see Mesh.cs): the input of a triangulation.
using System.Collections.Generic;

namespace TriangleNet.Geometry
{
    /// <summary>Points (with their height) and segments between point indices.</summary>
    public class InputGeometry
    {
        internal readonly List<double[]> Points;
        internal readonly List<Edge> Segments = new List<Edge>();

        public InputGeometry(int capacity)
        {
            Points = new List<double[]>(capacity);
        }

        public void AddPoint(double x, double y, double z)
        {
            Points.Add(new[] { x, y, z });
        }

        public void AddSegment(int p0, int p1)
        {
            Segments.Add(new Edge(p0, p1));
        }
    }

    /// <summary>An edge between two vertex indices.</summary>
    public class Edge
    {
        public int P0 { get; }
        public int P1 { get; }

        public Edge(int p0, int p1)
        {
            P0 = p0;
            P1 = p1;
        }
    }
}
