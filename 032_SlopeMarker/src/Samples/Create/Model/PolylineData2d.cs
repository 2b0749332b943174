/*
 * Defines the serializable polyline model shared by the JSON writer, the drawer and the
 * bounding-box code. PolylineDataBase holds the name, open flag, pair id and inversion flag.
 * PolylineData2d adds elevation and bulge-capable 2D vertices, while PolylineData3d holds plain 3D
 * points. PolylineData adds no members; its type alone marks a lightweight Polyline as distinct
 * from a Polyline2d.
 */
using MyUtilities.Geometry;
using Newtonsoft.Json;

namespace SlopeMarker.Samples.Create.Model
{
    class PolylineData2d : PolylineDataBase
    {
        public double Elevation { get; set; }
        public PolylineVertex2d[] Vertices { get; set; }
    }

    class PolylineData3d : PolylineDataBase
    {
        public Point3d[] Vertices { get; set; }
    }

    abstract class PolylineDataBase
    {
        public string Name { get; set; }
        public bool IsOpened { get; set; }
        public int PairId { get; set; }
        /// <summary>
        /// When true, GroupDrawer reverses the vertex order before creating the entity.
        /// </summary>
        public bool Inverted { get; set; }
    }

    class PolylineVertex2d : CadPlugin.Common.PolylineVertex<Point2d>
    {
        /// <summary>
        /// Json.NET calls this constructor when deserializing a vertex.
        /// </summary>
        [JsonConstructor]
        public PolylineVertex2d(Point2d pt) : base(pt)
        {
        }
        public PolylineVertex2d(Point2d pt, double bulge) : base(pt, bulge)
        {
        }
        public PolylineVertex2d(Point2d pt, double startWidth, double endWidth) : base(pt, startWidth, endWidth)
        {
        }
        public PolylineVertex2d(Point2d pt, double bulge, double startWidth, double endWidth) : base(pt, bulge, startWidth, endWidth)
        {
        }
    }

    /// <summary>
    /// Because PolylineData derives from PolylineData2d, type tests must check PolylineData first,
    /// or it would be treated as a Polyline2d.
    /// </summary>
    class PolylineData : PolylineData2d
    {
        
    }
}
