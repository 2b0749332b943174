// Stand-in for Triangle.NET (see Mesh.cs): the vertices and triangles of a mesh.
namespace TriangleNet.Data
{
    public class Vertex
    {
        public int ID { get; internal set; }
        public double X { get; internal set; }
        public double Y { get; internal set; }
        public double Z { get; internal set; }
    }

    /// <summary>A triangle by its three vertex ids, counter-clockwise.</summary>
    public class Triangle
    {
        public int ID { get; internal set; }
        public int P0 { get; internal set; }
        public int P1 { get; internal set; }
        public int P2 { get; internal set; }
    }
}
