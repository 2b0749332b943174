/*
 * Carries the input and derived values of one spiral section for the clothoid stage calculations.
 * CreateFrom copies end points and directions from a LandXML spiral section and takes radii, A, L
 * and theta from its clothoid parameters. It derives StartL and EndL from A and each radius
 * through ClothoideHelper. Invert turns the data around so the spiral is walked from its other
 * end. The values live in plain fields behind the properties so that Swap can take them by ref.
 */
using FileConverter.Axis.Models;
using FileConverter.Clothoide;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Spline = Autodesk.AutoCAD.DatabaseServices.Spline;

namespace FileConverter.Models.LandXML.Calculations.Stages
{
    internal class ClothoideStageData
    {
        //input
        Vector3d startDirection;
        /// <summary>
        /// Invert swaps and negates the two directions together, so afterwards each still points
        /// along the new direction of travel.
        /// </summary>
        Vector3d endDirection;
        Point3d startPoint;
        Point3d endPoint;
        /// <summary>
        /// Radii at each end, passed with A to ClothoideHelper.GetL to set startL and endL.
        /// </summary>
        double startRadius;
        double endRadius;
        double thetaRad;

        // calculated
        /// <summary>
        /// ClothoideParameter at the point if the ClothoideSection is 0, only for stage that needs it
        /// </summary>
        double startL;

        /// <summary>
        /// ClothoideParameter at the point if the ClothoideSection is ClothoideSection.L, only for stage that needs it
        /// </summary>
        double endL;

        /// <summary>
        /// Parameter of ClothoideSection
        /// </summary>
        double a;

        /// <summary>
        /// Length of ClothoideSection
        /// </summary>
        double l;

        public Vector3d StartDirection { get => startDirection; set => startDirection = value; }
        public Vector3d EndDirection { get => endDirection; set => endDirection = value; }
        public Point3d StartPoint { get => startPoint; set => startPoint = value; }
        public Point3d EndPoint { get => endPoint; set => endPoint = value; }
        public double StartRadius { get => startRadius; set => startRadius = value; }
        public double EndRadius { get => endRadius; set => endRadius = value; }
        public double StartL { get => startL; set => startL = value; }
        public double EndL { get => endL; set => endL = value; }
        public double A { get => a; set => a = value; }
        public double L { get => l; set => l = value; }
        public double ThetaRad { get => thetaRad; set => thetaRad = value; }

        public static ClothoideStageData CreateFrom(LandXMLSectionSpiral section)
        {
            var cp = section.ClothoideParameters;
            var output = new ClothoideStageData()
            {
                StartDirection = section.StartDirection,
                EndDirection = section.EndDirection,
                StartPoint = section.StartPoint,
                EndPoint = section.EndPoint,
                StartRadius = cp.StartRadius,
                EndRadius = cp.EndRadius,
                StartL = ClothoideHelper.GetL(A: cp.A, R: cp.StartRadius),
                EndL = ClothoideHelper.GetL(A: cp.A, R: cp.EndRadius),
                A = cp.A,
                L = cp.L,
                ThetaRad = cp.Theta
            };
            return output;
        }

        public void Invert()
        {
            // A, L and ThetaRad are left unchanged. Calling Invert twice restores the original
            // values, since each swap and each negation undoes itself.
            Swap(ref startDirection, ref endDirection);
            startDirection = startDirection.Negate();
            this.endDirection = endDirection.Negate();
            Swap(ref startPoint, ref endPoint);
            Swap(ref startRadius, ref endRadius);
            Swap(ref startL, ref endL);
        }

        /// <summary>
        /// Generic, so one helper swaps vectors, points and doubles; properties cannot be passed by
        /// ref, hence the backing fields.
        /// </summary>
        static void Swap<T>(ref T t1, ref T t2)
        {
            var temp = t1;
            t1 = t2;
            t2 = temp;
        }
    }
}
