/*
 * Geometry helpers for sewer pipes and shafts in ISYBAU data. They copy a Punkt to and from a
 * Point3d and classify objects as shaft or pipe. They also derive pipe end points and heights from
 * a slope ratio, from shaft walls, or by linear interpolation along horizontal length.
 */
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using MyUtilities.Geometry;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;

namespace CadPlugin.SewageHelpers
{
    static class IsybauHelpers
    {
        /// <summary>
        /// Rechtswert maps to X, Hochwert to Y and Punkthoehe to Z; SetPoint3d writes them back in
        /// the same order.
        /// </summary>
        public static Point3d GetPoint3d(this Punkt p) => new Point3d(p.Rechtswert, p.Hochwert, p.Punkthoehe);

        public static void SetPoint3d(this Punkt p, Point3d pt)
        {
            p.Rechtswert = pt.X;
            p.Hochwert = pt.Y;
            p.Punkthoehe = pt.Z;
        }
    }
    public class ShaftHelper
    {
        /// <summary> An ISYBAU object is a shaft when it is a node holding a Schacht. </summary>
        public static bool IsObjectShaft(AbwassertechnischeAnlagen ab) => (ab?.Auswahlelement as Knoten)?.Auswahlelement is Schacht;
    }
    public class PipeHelper
    {
        /// <summary> An ISYBAU object is a pipe when it is an edge (Haltung, Leitung, ...). </summary>
        public static bool IsObjectPipe(AbwassertechnischeAnlagen ab) => ab?.Auswahlelement is Kante;

        public static double GetEndZ(Point3d start, Point3d end, double slopeRatio)
        {
            double endZ = 0;
            var direction = start.GetAs2d().GetVectorTo(end.GetAs2d());
            // Horizontal length times the ratio is the drop: start Z 10, horizontal length 20 and
            // ratio 0.02 give 9.6.
            endZ = start.Z - direction.Length * slopeRatio;
            return endZ;
        }

        public static void AdjustPipePointsToShafts(Point2d startShaftCenter, double startShaftDiameter, double pipeOutHeight, double pipeInHeight, ref Point3d startPipe, ref Point3d endPipe, Point2d endShaftCenter, double endShaftDiameter)
        {
            var direction = startShaftCenter.GetVectorTo(endShaftCenter);
            var directionUnit = direction.GetUnitVector();
            // Each pipe end sits on its shaft's wall, half the diameter out from the centre toward
            // the other shaft, at the given out or in height.
            startPipe = startShaftCenter.Add(directionUnit * (startShaftDiameter / 2.0)).GetWithHeight(pipeOutHeight);
            var x = endShaftCenter.Add((directionUnit * endShaftDiameter / 2.0).Negate()).GetWithHeight(pipeInHeight);
            endPipe = x;
        }

        public static Point3d AdjustPipeEndHeight(Point3d start, Point3d end, double slope)
        {
            var direction = start.GetAs2d().GetVectorTo(end.GetAs2d());
            // Same drop as GetEndZ, but returns the end point with its X and Y kept and only Z
            // replaced.
            var heightDiff = direction.Length * slope;
            end = new Point3d(end.X, end.Y, start.Z - heightDiff);
            return end;
        }

        public static double InterpolateHeight(double startHeight, double endHeight, double total2dLength, double length2d)
        {
            var heightDiff = startHeight - endHeight;
            // Linear along horizontal length: heights 10 and 8, total 20, at 5 give 9.5; a total
            // of zero divides by zero.
            var heightDiffJ = length2d * heightDiff / total2dLength;
            return startHeight - heightDiffJ;
        }
    }
}
