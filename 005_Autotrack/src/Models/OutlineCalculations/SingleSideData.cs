/*
 * Builds, for one side of a single vehicle or a vehicle combination, the outline points of each
 * vehicle as position sources, and answers side-dependent geometric questions about them. Either
 * constructor fills Data with one SingleVehicleData per vehicle, in vehicle order.
 * SetVehicleNormal stores the sideways normal that IsPointBehindVehicle measures against, so it
 * must run before that test. IsSegmentPl1MoreOut decides which of two polylines lies further out
 * at their first intersection. ProcessedPoints and LastTestPoints are only emptied here, in
 * Restart.
 */
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models.OutlineCalculations
{
    public class SingleSideData
    {
        public List<Point2d> ProcessedPoints = new List<Point2d>();
        public List<Point2d> LastTestPoints { get; set; }
        = new List<Point2d>();
        public Side Side { get; }

        /// <summary>
        /// Stays the zero vector until SetVehicleNormal runs.
        /// </summary>
        public Vector2d VehicleNormal { get; private set; }

        public List<SingleVehicleData> Data { get; }
			= new List<SingleVehicleData>();

        /// <summary>
        /// Adds one entry per vehicle of the combination, in the combination's order, so Data[i]
        /// belongs to vehicle[i].
        /// </summary>
        public SingleSideData(Side side, ComplexVehicle vehicle)
        {
            Side = side;

            for (int i = 0; i < vehicle.Count; i++)
            {
                Vehicle v = vehicle[i];

                double preMaxWidth = v.Dimensions.MaxWidth;
                // A connection trailer takes the width of the vehicle in front while its outline
                // points are read, so its outline matches that vehicle's width; a connection
                // trailer at index 0 would read vehicle[-1].
                if (v is Vehicles.ConnectionTrailer)
                    v.Dimensions.MaxWidth = vehicle[i - 1].Dimensions.MaxWidth;

                // ToList reads all points while the borrowed width is in place, before the next
                // line puts the trailer's own width back.
                var trailerPoints = v.Geometry.GetPoints(side).ToList();
                v.Dimensions.MaxWidth = preMaxWidth;
                // Each outline point is converted to a CAD point and wrapped as a fixed position
                // source holding its vector.
                var positionSource = trailerPoints.Select(x => new CustomPositionSource(CADGraphicsConverter.ToCADPoint(x).GetAsVector())).ToArray();
                Data.Add(new SingleVehicleData(positionSource));
            }
        }

        /// <summary>
        /// A single vehicle yields exactly one Data entry.
        /// </summary>
        public SingleSideData(Side side, Vehicle v)
        {
            Side = side;

            var trailerPoints = v.Geometry.GetPoints(side).ToList();
            var position_v2 = trailerPoints.Select(x => new CustomPositionSource(CADGraphicsConverter.ToCADPoint(x).GetAsVector())).ToArray();
            Data.Add(new SingleVehicleData(position_v2));
        }

        /// <summary>
        /// Keeps Data, Side and VehicleNormal, so the same outline can be processed again from an
        /// empty state.
        /// </summary>
        public void Restart()
        {
            ProcessedPoints.Clear();
            LastTestPoints.Clear();
        }

        /// <summary>
        /// The normal is the driving direction turned +90 degrees for Left and -90 for Right; any
        /// other Side leaves the previous normal.
        /// </summary>
        public void SetVehicleNormal(Vehicle v)
        {
            switch (Side)
            {
                case Side.Left:
                    VehicleNormal = (v.Position.Direction.Rotate(90)).ToCADVector();
                    break;
                case Side.Right:
                    VehicleNormal = (v.Position.Direction.Rotate(-90)).ToCADVector();
                    break;
            }
        }

        /// <summary>
        /// Measures the angle in degrees from VehicleNormal to the vector from the rearmost vehicle
        /// point to the test point and compares it with 1, with the direction of the comparison set
        /// by Side.
        /// </summary>
        public bool IsPointBehindVehicle(Point2d mostRearVehiclePoint, Point2d testPoint)
        {
            var vectorToPoint = mostRearVehiclePoint.GetVectorTo(testPoint);
            // A test point that coincides with the rear point within 1e-9 gives no direction, so
            // it throws instead of returning a result.
            if (vectorToPoint.Length < 1e-9)
                throw new System.NotSupportedException("Vector length is too small for calculation");

            var angleToPoint = VehicleNormal.FromCADVector().GetAngleDeg(vectorToPoint.FromCADVector());
            bool pointBehind = false;
            switch (Side)
            {
                case Side.Left:
                    pointBehind = angleToPoint >= 1;
                    break;
                case Side.Right:
                    pointBehind = angleToPoint <= 1;
                    break;
            }
            return pointBehind;
        }

        /// <summary>
        /// Decides the side of intersection using the direction both polylines come from, and falls
        /// back to the direction they continue in when the incoming directions cannot tell them
        /// apart.
        /// </summary>
        public bool IsSegmentPl1MoreOut(Polyline pl1, Polyline pl2, Point3dCollection intersectionPoints)
        {
            Func<double, bool> checkAngle
                = (angle) =>
                {
                    bool pl1More = false;
                    switch (Side)
                    {
                        case Side.Left:
                            pl1More = angle > 0; break;
                        case Side.Right:
                            pl1More = angle < 0;
                            break;
                    }
                    return pl1More;
                };
            Func<double, bool> checkAngleForZero
                = (angle) =>
                {
                    bool pl1More = false;
                    switch (Side)
                    {
                        case Side.Left:
                            pl1More = angle > 1E-10;
                            break;
                        case Side.Right:
                            pl1More = angle < -1E-10; 
                            break;
                    }
                    return pl1More;
                };
            bool pl1More;
            // Only the first intersection is used, so the collection must hold at least one point.
            var intersection = intersectionPoints[0];
            // edges of path that can be outside offset
            double parameterPl1 = pl1.GetParameterAtPoint(intersection);
            double parameterPl2 = pl2.GetParameterAtPoint(intersection);
            // Truncating the parameter gives the start vertex of the segment holding the
            // intersection; at parameter 2.4 the vector points back to vertex 2.
            Vector2d vectorPl1Before = intersection.To2d().GetVectorTo(pl1.GetPoint2dAt((int)parameterPl1));
            Vector2d vectorPl2Before = intersection.To2d().GetVectorTo(pl2.GetPoint2dAt((int)parameterPl2));
            bool specialIntersection = false;

            // At parameter exactly 2.0 the intersection sits on vertex 2 and the vector is zero,
            // so vertex 1 is used; at vertex 0 there is nothing earlier and the case is marked
            // special.
            if (vectorPl1Before.Length < 1e-10)
            {
                if ((int)parameterPl1 > 0)
                    vectorPl1Before = intersection.To2d().GetVectorTo(pl1.GetPoint2dAt((int)parameterPl1 - 1));
                else
                    specialIntersection = true;
            }
            if (vectorPl2Before.Length < 1e-10)
            {
                if ((int)parameterPl2 > 0)
                    vectorPl2Before = intersection.To2d().GetVectorTo(pl2.GetPoint2dAt((int)parameterPl2 - 1));
                else
                    specialIntersection = true;
            }
            // checkAngle turns the signed angle into the answer: a positive angle means pl1 is
            // further out on the left, a negative one on the right.
            double angle = vectorPl1Before.FromCADVector().GetAngleDeg(vectorPl2Before.FromCADVector());
            pl1More = checkAngle(angle);

            // With no usable incoming direction, or with parallel incoming directions, the
            // outgoing directions decide instead.
            if (specialIntersection || System.Math.Abs(angle) < 1e-10)
            {
                // The point at the next whole parameter lies after the intersection on each
                // polyline.
                Vector2d vectorPl1After = intersection.To2d().GetVectorTo(pl1.GetPointAtParameter((int)parameterPl1 + 1).To2d());
                Vector2d vectorPl2After = intersection.To2d().GetVectorTo(pl2.GetPointAtParameter((int)parameterPl2 + 1).To2d());
                // A zero outgoing vector means the intersection lies on that vertex, so the
                // following vertex is tried if one exists before the end.
                if (vectorPl1After.Length < 1e-10)
                {
                    if ((int)parameterPl1 < pl1.NumberOfVertices - 2)
                        vectorPl1After = intersection.To2d().GetVectorTo(pl1.GetPoint2dAt((int)parameterPl1 + 1));
                }
                if (vectorPl2After.Length < 1e-10)
                {
                    if ((int)parameterPl2 < pl2.NumberOfVertices - 2)
                        vectorPl2After = intersection.To2d().GetVectorTo(pl2.GetPoint2dAt((int)parameterPl2 + 2));
                }
                // The outgoing check is used only if both vectors have length.
                bool correctAfterVectors = vectorPl1After.Length >= 1e-10 && vectorPl2After.Length >= 1e-10;

                //           \
                //           /\
                //          /  \
                if (specialIntersection && !correctAfterVectors)
                {
                    // A special intersection has neither an incoming nor an outgoing direction to
                    // compare, so no answer can be given.
                    throw new Exceptions.OuterPathCalculationException("Not possible to check vectors before and after intersection point!");
                }
                else if (correctAfterVectors)
                {
                    // Uses a 1e-10 tolerance, so nearly parallel outgoing directions give false
                    // for both sides.
                    angle = vectorPl1After.FromCADVector().GetAngleDeg(vectorPl2After.FromCADVector());
                    pl1More = checkAngleForZero(angle);
                }
            }

            // If the outgoing vectors were unusable and the case was not special, the result from
            // the incoming directions stands.
            return pl1More;
        }
    }
}
