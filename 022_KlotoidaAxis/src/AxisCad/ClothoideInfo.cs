using System;
using Autodesk.AutoCAD.Geometry;

namespace AxisCad
{
    /// <summary> A clothoid from the line (startPoint, radius infinite) to the circle (endPoint, radius R): A² = R·L, Tau = L/(2R). </summary>
    [Serializable]
    public class ClothoideInfo
    {
        public double A;
        public double R;
        public double L;
        public double Tau;
        public Point2d startPoint;
        public Point2d endPoint;

        public ClothoideInfo(double a, double r, double l, double tau, Point2d start, Point2d end)
        {
            A = a;
            R = r;
            L = l;
            Tau = tau;
            startPoint = start;
            endPoint = end;
        }
    }

    /// <summary>
    /// An egg clothoid: the piece of one clothoid (parameter A, origin startClotPoint) between its
    /// points at the lengths L1 (radius R1, on the first circle: firstInterPoint) and L2 (radius R2,
    /// on the second: secondInterPoint); D is the distance between the circles' centres.
    /// </summary>
    [Serializable]
    public class EggClothoideInfo
    {
        public double R1;
        public double R2;
        public double L1;
        public double L2;
        public double A;
        public double D;
        public Point2d firstInterPoint;
        public Point2d secondInterPoint;
        public Point2d startClotPoint;

        public EggClothoideInfo(double r1, double r2, double l1, double l2, double a, double d, Point2d firstP, Point2d secondP, Point2d startClotPoint)
        {
            R1 = r1;
            R2 = r2;
            L1 = l1;
            L2 = l2;
            A = a;
            D = d;
            firstInterPoint = firstP;
            secondInterPoint = secondP;
            this.startClotPoint = startClotPoint;
        }
    }
}
