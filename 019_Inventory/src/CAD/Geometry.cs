using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;

namespace Inventory.CAD.Geometry
{
    /// <summary>
    /// Kind of a geometry point as the CAD drawers look it up (PunktattributAbwasser): pipe
    /// start/end (RAP), cover centre (DMP), bottom centre (SMP).
    /// </summary>
    public enum PointType { RAP, DMP, SMP }

    /// <summary> A point of an object's geometry. </summary>
    public class Point
    {
        public Point(double x, double y, double z, PointType type)
        {
            X = x;
            Y = y;
            Z = z;
            Type = type;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public PointType Type { get; }

        /// <summary> Writes the point into an ISYBAU geometry point: coordinates, height and kind. </summary>
        public void ApplyToPunkt3d(Punkt punkt)
        {
            punkt.Rechtswert = X;
            punkt.Hochwert = Y;
            punkt.Punkthoehe = Z;
            punkt.PunktattributAbwasser = Type.ToString();
        }
    }
}
