using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Utility;

namespace DTM
{
    /// <summary>
    /// The line where two terrain models cross: for each pair of triangles that overlap in plan,
    /// the segment where they meet in 3D; the segments are drawn as 3D polylines on the layer
    /// "123_DGM_Schnittlinie_&lt;first&gt;_&lt;second&gt;".
    /// </summary>
    public class TerrainIntersection
    {
        private readonly MollerTriToTriIntersection _intersectionAlgorithm = new MollerTriToTriIntersection();

        public void CreateIntersection(DtmObject firstDtm, DtmObject secondDtm)
        {
            string layerName = "123_DGM_Schnittlinie_" + firstDtm.Name + "_" + secondDtm.Name;
            foreach (TriangleDtm first in firstDtm.Triangles.Values)
            {
                foreach (TriangleDtm second in secondDtm.Triangles.Values)
                {
                    if (!Helper.DoesTrianglesIntersect2d(first.Point0_2d, first.Point1_2d, first.Point2_2d, second.Point0_2d, second.Point1_2d, second.Point2_2d))
                        continue;

                    int coplanar = 0;
                    bool exists = false;
                    double[] p1 = new double[3], p2 = new double[3];
                    _intersectionAlgorithm.tri_tri_intersect_with_isectline(ToArray(first.Point0), ToArray(first.Point1), ToArray(first.Point2),
                        ToArray(second.Point0), ToArray(second.Point1), ToArray(second.Point2), ref coplanar, p1, p2, ref exists);
                    if (!exists)
                        continue;

                    Point3d start = new Point3d(p1[0], p1[1], p1[2]), end = new Point3d(p2[0], p2[1], p2[2]);
                    if (start.DistanceTo(end) < 0.0000001)
                        continue;
                    Helper.DrawPolyline(new List<Point3d> { start, end }, layerName, Color.FromRgb(255, 0, 255));
                }
            }
        }

        private static double[] ToArray(Point3d p) => new[] { p.X, p.Y, p.Z };
    }
}
