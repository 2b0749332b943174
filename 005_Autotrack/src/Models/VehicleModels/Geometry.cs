/*
 * Describes a vehicle body outline as ordered points for its left and right sides, from front to
 * rear, in coordinates where Y points forward. Each Geometry reads the dimensions of the vehicle
 * set through AssignVehicle, so that call must come before GetPoints. RectangleGeometry builds a
 * plain box from those dimensions. CustomGeometry keeps a one-sided layout mirrored into two
 * sides, and when points are requested it shifts and stretches them along Y to match the vehicle's
 * front length and total length.
 */
using Autotrack.Models.VehicleBuilders;
using MyUtilities.Geometry;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Autotrack.Models.VehicleModels
{
    /// <summary>
    /// Defines the geometry symmetrical to X axis and asymmetrical to Y axis, including pivot point and the wheels.
    /// </summary>
    public abstract class Geometry
    {
        /// <summary>
        /// The vehicle is left out of the JSON and must be assigned again after deserialization.
        /// </summary>
        [JsonIgnore]
        protected Vehicle vehicle { get; private set; }

        /// <summary>
        /// Sets the vehicle for calculations.
        /// </summary>
        public void AssignVehicle(Vehicle v) => vehicle = v;

        /// <summary>
        /// Gets ordered points for the defined side.
        /// </summary>
        public abstract IEnumerable<Point2d> GetPoints(Side side);
    }

    public class RectangleGeometry : Geometry
    {
        public override IEnumerable<Point2d> GetPoints(Side side)
        {
            var pts = new List<Point2d>();
            var direction = Vector2d.YAxis;
            Point2d pnt = new Point2d(0, 0);
            Point2d p;
            // Example: FrontLength 1, WheelBase 4, RearLength 2 and width 2 give a front corner at
            // Y 1, half a width out, and a rear corner at Y -5.
            double w = vehicle.Dimensions.MaxWidth;
            Vector2d dir;
            switch (side)
            {
                case Side.Left:
                    dir = direction.Rotate(90);
                    p = pnt.Add(direction * vehicle.Dimensions.FrontLength).Add(dir * w / 2);
                    pts.Add(p);
                    // The rear corner lies a whole body length behind the front corner, so the
                    // outline runs from Y = FrontLength to Y = -(WheelBase + RearLength).
                    p = p.Add(direction * -(vehicle.Dimensions.FrontLength + vehicle.Dimensions.WheelBase + vehicle.Dimensions.RearLength));
                    pts.Add(p);
                    break;
                case Side.Right:
                    dir = direction.Rotate(-90);
                    p = pnt.Add(direction * vehicle.Dimensions.FrontLength).Add(dir * w / 2);
                    pts.Add(p);
                    p = p.Add(direction * -(vehicle.Dimensions.FrontLength + vehicle.Dimensions.WheelBase + vehicle.Dimensions.RearLength));
                    pts.Add(p);
                    break;
            }
            return pts;
        }

        public override bool Equals(object obj)
        {
            return true;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }

    public class CustomGeometry : Geometry
    {
        /// <summary>
        /// Both lists are serialized even though they are private, and the private JSON constructor
        /// lets Json.NET rebuild them.
        /// </summary>
        [JsonProperty]
        private List<Point2d> leftPointsFromFront { get; set; } //the list of left points defining geometry of the body.
        [JsonProperty]
        private List<Point2d> rightPointsFromFront { get; set; } //the list of rigth points defining geometry of the body.

        [JsonConstructor]
        private CustomGeometry() { }

        /// <summary>
        /// Creates the geometry for the trailer.
        /// </summary>
        /// <param name="layoutPointsFromFront">Points defining the trainglular layout.</param>
        /// <param name="centerPoint">Optional center of the trainlane layout. If provided - the layoutPointsFromFront will be moved by the transformation vector provided in this parameter.</param>
        public CustomGeometry(List<Point2d> layoutPointsFromFront, Point2d? centerPoint = null)
        {
            // The input is copied, so the caller's list is never shifted. An empty list makes
            // layoutPoints[0] throw.
            var layoutPoints = layoutPointsFromFront.ToList();
            if (centerPoint.HasValue)
            {
                // Subtracting the centre moves it to the origin, which makes the Y axis the split
                // line between the two sides.
                var center = centerPoint.Value.GetAsVector().Negate();

                for (int i = 0; i < layoutPoints.Count; i++)
                    layoutPoints[i] = layoutPoints[i].Add(center);
            }

            // Every point must lie strictly on the same side of X = 0 as the first one. If the
            // first point has X exactly 0, this check is skipped.
            if (layoutPoints[0].X < 0)
            {
                foreach (var point in layoutPoints)
                {
                    if (point.X >= 0)
                        throw new System.NotSupportedException(
                            "Provided layout points must not cross split line (parallel to Y axis)");
                }
            }
            else if (layoutPoints[0].X > 0)
            {
                foreach (var point in layoutPoints)
                {
                    if (point.X <= 0)
                        throw new System.NotSupportedException(
                            "Provided layout points must not cross split line (parallel to Y axis)");
                }
            }

            // The first point must be strictly in front of the last one, since Y decreases toward
            // the rear.
            if (layoutPoints.First().Y <= layoutPoints.Last().Y)
                throw new System.NotSupportedException(
                    "Provided layout points must go from front towards rear.");

            var left = new List<Point2d>();
            var right = new List<Point2d>();
            // The sign flips each point to X <= 0 for the left list and to its mirror image for
            // the right. Example: (2,5),(3,0) give left (-2,5),(-3,0) and right (2,5),(3,0).
            var signX = layoutPoints[0].X < 0 ? 1 : -1;
            for (int i = 0; i < layoutPoints.Count; i++)
            {
                var sign = signX;
                var point = layoutPoints[i];
                left.Add(new Point2d(sign * point.X, point.Y));
                sign *= -1;
                right.Add(new Point2d(sign*point.X, point.Y));
            }
            leftPointsFromFront = left;
            rightPointsFromFront = right;
        }


        public override IEnumerable<Point2d> GetPoints(Side side)
        {
            List<Point2d> points = null;
            switch (side)
            {
                case Side.Left: points = leftPointsFromFront.ToList(); break;
                case Side.Right: points = rightPointsFromFront.ToList(); break;
            }

            // Working on a copy, the outline is moved along Y so its first point sits at
            // FrontLength.
            if (points[0].Y != vehicle.Dimensions.FrontLength) // needs to be recalculated
            {
                var move = new Vector2d(0, vehicle.Dimensions.FrontLength - points[0].Y);
                for (int i = 0; i < points.Count; i++)
                    points[i] = points[i].Add(move);
            }
            //need to adjust for total length

            var totalLength = vehicle.Dimensions.GetTotalLength(false);
            var currentTotalLength = points.First().Y - points.Last().Y;

            if (System.Math.Abs(totalLength - currentTotalLength) > 0.001)
            {
                var start = points.First().Y;
                // Y offsets from the first point are scaled and X stays unchanged. Example: Y
                // values 1 and -4 with a total length of 8 give scale 1.6, so -4 becomes 1 - 8 =
                // -7.
                var scale = totalLength / currentTotalLength;
                for (int i = 0; i < points.Count; i++)
                {
                    var p = points[i];
                    var d = p.Y - start;
                    var offset = d * scale;
                    points[i] = new Point2d(p.X, offset + start);
                }
            }
            return points;
        }

        public override bool Equals(object obj)
        {
            CustomGeometry other = obj as CustomGeometry;
            if (other == null)
                return false;
            // first - check sizes
            if (leftPointsFromFront.Count != other.leftPointsFromFront.Count ||
                rightPointsFromFront.Count != other.rightPointsFromFront.Count)
                return false;
            for (int i = 0; i < leftPointsFromFront.Count; i++)
            {
                var point = leftPointsFromFront[i];
                var otherPoint = other.leftPointsFromFront[i];
                // Points are compared for exact equality, so two layouts that differ only by
                // rounding are not equal.
                if (point != otherPoint)
                    return false;
            }

            for (int i = 0; i < rightPointsFromFront.Count; i++)
            {
                var point = rightPointsFromFront[i];
                var otherPoint = other.rightPointsFromFront[i];
                if (point != otherPoint)
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
