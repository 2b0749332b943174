// Stand-in for ClipperLib 6 (clipper.cs): the members 025 DTM's MassCalculation calls. The
// polygons are clipped by Clipper2 (Clipper2Lib.Clipper64), in the same integer coordinates.
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y)
        {
            X = x;
            Y = y;
        }
    }

    public enum ClipType { ctIntersection }

    public enum PolyType { ptSubject, ptClip }

    public enum PolyFillType { pftEvenOdd }

    public class Clipper
    {
        private readonly Paths64 _subjects = new Paths64();
        private readonly Paths64 _clips = new Paths64();

        /// <summary>Adds closed paths as subject or clip; open paths are not used by the callers.</summary>
        public bool AddPaths(List<List<IntPoint>> ppg, PolyType polyType, bool closed)
        {
            Paths64 target = polyType == PolyType.ptSubject ? _subjects : _clips;
            foreach (List<IntPoint> pg in ppg)
            {
                Path64 path = new Path64(pg.Count);
                foreach (IntPoint p in pg)
                    path.Add(new Point64(p.X, p.Y));
                target.Add(path);
            }
            return true;
        }

        /// <summary>
        /// The callers only intersect with the even-odd rule for both polygon types.
        /// </summary>
        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            Clipper64 clipper = new Clipper64();
            clipper.AddSubject(_subjects);
            clipper.AddClip(_clips);
            Paths64 result = new Paths64();
            bool ok = clipper.Execute(Clipper2Lib.ClipType.Intersection, FillRule.EvenOdd, result);
            solution.Clear();
            foreach (Path64 path in result)
            {
                List<IntPoint> pg = new List<IntPoint>(path.Count);
                foreach (Point64 p in path)
                    pg.Add(new IntPoint(p.X, p.Y));
                solution.Add(pg);
            }
            return ok;
        }
    }
}
