/*
 * Static helpers that build clothoid entities from already selected line and circle entities. Each
 * derives a distance from the input geometry and hands it, with the radii, to a calculation
 * object. The results are read back from that object's fields and wrapped in an info object and an
 * entity. The egg variants join two circles; the import variant takes A and the two points from
 * the caller instead of computing them.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using AxisCad;

namespace Klotoida.Axis
{
    public class ClothoideOperations
    {
        public static ClothoideEntity CalculateClothoide(LineEntity lineEntity, CircleEntity circleEntity)
        {
            double clothoidR = circleEntity.circle.Radius;
            // The value passed as the length is the clearance between line and circle: a centre 10
            // from the line with R = 4 gives 6.
            double clothoidLength = lineEntity.line.GetLine2d().GetDistanceTo(circleEntity.circle.CenterPoint2D) - circleEntity.circle.Radius;

            ClothoidCalculationNew clothoidCalculation = new ClothoidCalculationNew(clothoidR, clothoidLength, lineEntity.line, circleEntity.circle.GetCircularArc2d());
            // Its return value is not read. The fields A, R, L, _Tau, startPoint and endPoint are
            // read after CalculateClotPoints.
            double clothoidParametar = clothoidCalculation.ClothoidParametar();

            clothoidCalculation.CalculateClotPoints();

            ClothoideInfo clothInf = new ClothoideInfo(clothoidCalculation.A, clothoidCalculation.R, clothoidCalculation.L, clothoidCalculation._Tau, clothoidCalculation.startPoint, clothoidCalculation.endPoint);
            return new ClothoideEntity(clothInf, lineEntity.line, circleEntity.circle);
        }

        public static EggClothoideEntity CalculateEggClothoide(CircleEntity circle1, CircleEntity circle2)
        {


            // For a circle2 lying inside circle1 this is the smallest gap between them: R1 = 50,
            // R2 = 20 and centres 10 apart give 20.
            double axisLineLength = circle1.circle.Radius - circle2.circle.Radius - circle1.circle.CenterPoint2D.GetDistanceTo(circle2.circle.CenterPoint2D);


            EggCalculationNew egg = new EggCalculationNew(circle1.circle.Radius, circle2.circle.Radius, axisLineLength, circle1.circle.GetCircularArc2d(), circle2.circle.GetCircularArc2d(),  circle1.isClockWise);
            var parA = egg.ClothoidParametar();

            egg.CalcPoints();


            EggClothoideInfo suncInf = new EggClothoideInfo(egg.R1, egg.R2, egg.L1, egg.L2, egg.A, egg.D, egg.firstInterPoint, egg.secondInterPoint, egg._startClotPoint);

            return new EggClothoideEntity(suncInf, circle1.circle, circle2.circle, egg.axisLine);


        }

        public static EggClothoideEntity CalculateEggClothoideForImport(CircleEntity circle1, CircleEntity circle2, double parA, Point2d firstP, Point2d secondP, bool isClockWise)
        {


            double axisLineLength = circle1.circle.Radius - circle2.circle.Radius - circle1.circle.CenterPoint2D.GetDistanceTo(circle2.circle.CenterPoint2D);
            EggCalculationNew egg = new EggCalculationNew(circle1.circle.Radius, circle2.circle.Radius, axisLineLength, circle1.circle.GetCircularArc2d(), circle2.circle.GetCircularArc2d(), isClockWise);
            // Rebuilds the axis line from the given A. ClothoidParametar and CalcPoints are not
            // called here, so firstP and secondP come from the caller rather than from egg.
            var axLineInfo = egg.CalcLineInfoFromClothParameter(parA);

            EggClothoideInfo suncInf = new EggClothoideInfo(egg.R1, egg.R2, egg.L1, egg.L2, parA, egg.D, firstP, secondP, egg._startClotPoint);

            return new EggClothoideEntity(suncInf, circle1.circle, circle2.circle, axLineInfo);


        }




    }




}
