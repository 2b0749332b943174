/*
 * Models straight and circular pipe segments that map a distance along the pipe to 3D positions. A
 * segment gets StartDistance from its caller and sets Length and EndDistance itself, so
 * consecutive segments chain their distance ranges. The arc finds its centre from three points,
 * then its sweep and turning direction. The interpolated arc splits that sweep into equal-angle
 * chords with linearly rising height and re-measures its length along the chords. A line segment
 * answers positions and clipped endpoints directly from its unit direction.
 */
using CadPlugin.Common;
using Autodesk.AutoCAD.DatabaseServices;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace CadPlugin.Inventories.Pipes.Segments
{
    /// <summary>
    /// Represents a arc (curved segment of a circle).
    /// Parameters of the arc are found by creating a circle from 3 points.
    /// </summary>
    class ArcSegment : Segment
    {
        public virtual Autodesk.AutoCAD.Geometry.Point3d MiddlePoint { get; private set; }
        public virtual Autodesk.AutoCAD.Geometry.Point2d CenterPoint { get; private set; }
        public double ArcAngleRad { get; private set; }
        public double Radius { get; private set; }
        public bool CounterClockwiseDirection { get; private set; }
        /// <summary>
        /// Values of parameters are in cad coordinate system.
        /// </summary>
        /// <param name="start">Start Point of arc.</param>
        /// <param name="end">End Point of Arc.</param>
        /// <param name="middle">
        /// Point between start and end point,
        /// doesnt need to be exact middle: arc will always go through it,
        /// but it is essential for determining the center of the arc.
        /// </param>
        public ArcSegment(Pipe pipe, Autodesk.AutoCAD.Geometry.Point3d start, Autodesk.AutoCAD.Geometry.Point3d end, Autodesk.AutoCAD.Geometry.Point3d middle, double startDistance) :
            base(CADGraphicsConverter.FromCADPoint(start), CADGraphicsConverter.FromCADPoint(end), startDistance)
        {
            MiddlePoint = middle;
            // The centre is found in plan from X and Y only; the Z values of the three points play
            // no part in it.
            CenterPoint = get3PointsCircleCenter(start, middle, end);
            var centerVector = CenterPoint.GetAsVector();
            var startVector = new Autodesk.AutoCAD.Geometry.Vector2d(start.X, start.Y) - centerVector;
            var endVector = new Autodesk.AutoCAD.Geometry.Vector2d(end.X, end.Y) - centerVector;
            var middleVector = new Autodesk.AutoCAD.Geometry.Vector2d(middle.X, middle.Y) - centerVector;
            FindAngleAndDirection(startVector, middleVector, endVector);
            var directVectorsAngle = startVector.GetAngleTo(endVector);

            // Radius is taken from the start point alone, since the centre is built so that all
            // three points lie on the same circle.
            Radius = startVector.Length;
            var angleDeg = ArcAngleRad * 180 / Math.PI;
            // Converting to degrees and back cancels out, so Length is Radius times ArcAngleRad:
            // radius 2 and a half-turn give 2π, about 6.283.
            Length = Radius * Math.PI * angleDeg / 180;
            EndDistance = StartDistance + Length;
            Debug.WriteLine(false, "Not handled length of the InterpolatedArc - length of the arc is not the same as length of interpolated arc - this can make problems with Station distance.");
        }

        static Autodesk.AutoCAD.Geometry.Point2d get3PointsCircleCenter(Autodesk.AutoCAD.Geometry.Point3d p1, Autodesk.AutoCAD.Geometry.Point3d p2, Autodesk.AutoCAD.Geometry.Point3d p3)
        {
            return get3PointsCircleCenter(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
        }
        static Autodesk.AutoCAD.Geometry.Point2d get3PointsCircleCenter(Autodesk.AutoCAD.Geometry.Point2d p1, Autodesk.AutoCAD.Geometry.Point2d p2, Autodesk.AutoCAD.Geometry.Point2d p3)
        {
            return get3PointsCircleCenter(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
        }

        /// <summary>
        /// Solves the two linear equations obtained by equating the squared distances from the
        /// centre to p1 and p2, and to p1 and p3. Collinear or coincident points make a denominator
        /// zero, the result becomes infinite or NaN, and an ArithmeticException is thrown. Example:
        /// (1,0), (0,1), (-1,0) give x = 0 / 4 = 0, the second branch gives y = 0, so the centre is
        /// (0,0).
        /// </summary>
        static Autodesk.AutoCAD.Geometry.Point2d get3PointsCircleCenter(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            double x;
            double y;
            // Despite its name, x holds the centre's Y coordinate and y below holds its X, which
            // is why the result is built as (y, x).
            x = (x1 - x2) * (x1 * x1 - x3 * x3 + y1 * y1 - y3 * y3) - (x1 - x3) * (x1 * x1 - x2 * x2 + y1 * y1 - y2 * y2);
            x /= 2 * ((y1 - y3) * (x1 - x2) - (x1 - x3) * (y1 - y2));
            // Divides by whichever X difference is larger in magnitude, to keep the denominator
            // away from zero; if both are zero the result is infinity or NaN and the checks below
            // throw.
            if (Math.Abs(x1 - x2) >= Math.Abs(x1 - x3))
                y = ((x1 * x1 - x2 * x2 + y1 * y1 - y2 * y2) - 2 * x * (y1 - y2)) / (2 * (x1 - x2));
            else
                y = ((x1 * x1 - x3 * x3 + y1 * y1 - y3 * y3) - 2 * x * (y1 - y3)) / (2 * (x1 - x3));
            if (Double.IsInfinity(x) || Double.IsNaN(x)) throw new ArithmeticException("Not possible to create a circle!");
            if (Double.IsInfinity(y) || Double.IsNaN(y)) throw new ArithmeticException("Not possible to create a circle!");
            return new Autodesk.AutoCAD.Geometry.Point2d(y, x);
        }

        /// <summary>
        /// GetAngleTo gives an unsigned angle between 0 and π, so the direction is found by
        /// rotating start clockwise by that angle. If the rotated vector lands on middle, within
        /// 0.01 rad, the arc runs clockwise; otherwise it runs counterclockwise. The sweep is the
        /// start-middle angle plus the end-middle angle, so it can reach 2π. For example, a quarter
        /// turn with its middle at 45° gives π/4 twice, so ArcAngleRad is π/2.
        /// </summary>
        void FindAngleAndDirection(Autodesk.AutoCAD.Geometry.Vector2d start, Autodesk.AutoCAD.Geometry.Vector2d middle, Autodesk.AutoCAD.Geometry.Vector2d end)
        {
            var angle = start.GetAngleTo(middle);
            var startRotated = start.RotateBy(-angle);
            CounterClockwiseDirection = false;
            var newAngle = startRotated.GetAngleTo(middle);
            if (newAngle > 0.01) CounterClockwiseDirection = true;
            var endAngle = end.GetAngleTo(middle);
            ArcAngleRad = angle + endAngle;
        }

        public override PositionVector? GetPositionAtDistance(double distance)
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<Point3d> GetPoints(double startDistance, double endDistance)
        {
            throw new NotImplementedException();
        }
        public override IEnumerable<Point3d> GetAllPoints()
        {
            throw new NotImplementedException();
        }



    }

    /// <summary>
    /// Approximates the arc by NumberOfInterpolationLines chords. Its vertices are stored as Start,
    /// then N rotated points, then End, so the list holds N + 2 points and vertex k lies k chord
    /// steps from the start.
    /// </summary>
    internal class InterpolatedArc : ArcSegment
    {
        public static int NumberOfInterpolationLines = 10; // user defined value of number of line used for approxaiming arc

        public virtual IList<Point3d> InterpolatedPoints { get; private set; }
        /// <summary>
        /// Guards interpolate so the points are built only once; Refresh clears it to force a
        /// rebuild on the next draw or lookup.
        /// </summary>
        private bool isInterpolated { get; set; }
        double interpolationStep = 0;
        /// <summary>
        /// Values of parameters are in cad coordinate system.
        /// </summary>
        /// <param name="start">Start Point of arc.</param>
        /// <param name="end">End Point of Arc.</param>
        /// <param name="middle">
        /// Point between start and end point,
        /// doesnt need to be exact middle: arc will always go through it,
        /// but it is essential for determining the center of the arc.
        /// </param>
        public InterpolatedArc(Pipe pipe, Autodesk.AutoCAD.Geometry.Point3d start, Autodesk.AutoCAD.Geometry.Point3d middle, Autodesk.AutoCAD.Geometry.Point3d end, double startDistance) :
            base(pipe, start, end, middle, startDistance)
        {
            // The point list must exist before interpolate runs, because interpolate appends to
            // it.
            isInterpolated = false;
            InterpolatedPoints = new List<Point3d>();
            interpolate();
            Debug.WriteLine(false, "Not handled length of the InterpolatedArc - length of the arc is not the same as length of interpolated arc - this can make problems with Station distance.");
            throw new NotImplementedException("Interpolated arc is not implemented!");
        }

        /// <summary>
        /// The list must be cleared as well as the flag because interpolate appends rather than
        /// replaces; without clearing, a rebuild would leave the old points in front.
        /// </summary>
        public virtual void Refresh()
        {
            isInterpolated = false;
            InterpolatedPoints.Clear();
        }

        public void Draw(Autodesk.AutoCAD.DatabaseServices.Polyline3d polyline)
        {
            if (!isInterpolated) interpolate();
            // Checks whether the polyline already has a vertex by enumerating at most one.
            var hasVertex = false;
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId e in polyline)
            {
                hasVertex = true;
                break;
            }

            if (!hasVertex)
            {
                polyline.AppendPoint(CADGraphicsConverter.ToCADPoint(this.StartPoint));
            }
            // When the polyline already has vertices, its last one is expected to be this arc's
            // start, so the first interpolated point, which equals StartPoint, is skipped to avoid
            // a repeated vertex.
            bool first = false;
            foreach (var p in this.InterpolatedPoints)
            {
                if (!first)
                {
                    first = true;
                    if (hasVertex) continue;
                }
                polyline.AppendPoint(CADGraphicsConverter.ToCADPoint(p));
            }
        }

        public void Draw(double startDistance, double endDistance, Autodesk.AutoCAD.DatabaseServices.Polyline3d entity)
        {
            if (!isInterpolated) interpolate();

            // Polyline is something like this:
            //   *  *    *    * *
            //  *    *  *  *   *
            // *      **    *  *
            if (startDistance <= EndDistance && endDistance >= StartDistance)
            {
                // Draws only the part that overlaps the requested range: the exact start and end
                // positions, plus the whole chord vertices that lie between them.
                var startIndex = 0;
                var endIndex = NumberOfInterpolationLines - 1;
                var startPoint = CADGraphicsConverter.ToCADPoint(StartPoint);
                var endPoint = CADGraphicsConverter.ToCADPoint(EndPoint);
                if (startDistance > StartDistance)
                {
                    // A | B | *C*D*E*F*G
                    var distanceFromStart = startDistance - StartDistance;
                    startIndex = (int)(distanceFromStart / interpolationStep);
                    startPoint = CADGraphicsConverter.ToCADPoint(GetPointAtDistance(startDistance).Value.Position);
                }
                if (endDistance < EndDistance)
                {
                    var distanceFromStart = endDistance - StartDistance;
                    endIndex = (int)(distanceFromStart / interpolationStep);
                    endPoint = CADGraphicsConverter.ToCADPoint(GetPointAtDistance(endDistance).Value.Position);
                }
                // Example with 10 chords of step 1: a range from 2.5 to 7.2 past StartDistance
                // gives startIndex 2 and endIndex 7. The polyline then gets the point at 2.5,
                // vertices 3 to 7, and the point at 7.2.
                entity.AppendPoint(startPoint);
                if (endIndex > startIndex)
                    entity.AppendPoint(CADGraphicsConverter.ToCADPoint(InterpolatedPoints[startIndex + 1]));
                for (int i = startIndex + 1; i < endIndex; i++)
                {
                    entity.AppendPoint(CADGraphicsConverter.ToCADPoint(InterpolatedPoints[i + 1]));
                }
                entity.AppendPoint(endPoint);
            }
        }

        public PositionVector? GetPointAtDistance(double distance)
        {
            if (!isInterpolated) interpolate();
            if (DoesBelongToSegment(distance))
            {
                var distanceFromStart = distance - StartDistance;
                // Finds the chord by counting whole steps, then moves along it by the remainder:
                // with step 1.5, a distance of 4 from the start falls on chord 2, 1 unit past
                // vertex 2, facing toward vertex 3.
                var index = (int)(distanceFromStart / interpolationStep);
                var point1 = InterpolatedPoints[index];
                var point2 = InterpolatedPoints[index + 1];
                var direction1 = point1.GetVectorTo(point2);
                var direction = direction1.GetUnitVector();
                var distanceToAdd = direction.Multiply(distanceFromStart - index * interpolationStep);
                return new PositionVector() { Direction = direction, Position = point1.Add(distanceToAdd) };
            }
            else return null;
        }

        /// <summary>
        /// Creates polyline that interpolates arc.
        /// </summary>
        void interpolate()
        {
            int numberOfInterpolationPoints = NumberOfInterpolationLines;

            // Length is rebuilt from the chords, replacing the true arc length set by the base
            // constructor.
            Length = 0;

            // The step is first the arc length per chord, so angleValue is ArcAngleRad / N in
            // degrees and angleValueGrad is the same angle back in radians: a quarter turn with 10
            // chords gives about 0.157 rad per step.
            interpolationStep = this.Radius * this.ArcAngleRad / numberOfInterpolationPoints;
            double angleValue = interpolationStep * 180 / Radius / Math.PI; //Angle of each line arc
            var angleValueGrad = angleValue * Math.PI / 180;

            // The loop rotates by the negated step, so clockwise arcs turn by a negative angle,
            // while counterclockwise arcs, whose step is negated here, turn by a positive one.
            if (CounterClockwiseDirection) angleValueGrad *= -1;

            // Height rises linearly: each chord adds one N-th of the Z difference, tracked in Ypk.
            var height = this.EndPoint.Z - this.StartPoint.Z;
            var heightDifference = height / numberOfInterpolationPoints;
            var Ypk = StartPoint.Z;
            var startCoordinateVector = new Autodesk.AutoCAD.Geometry.Vector2d(StartPoint.X, StartPoint.Y) - CenterPoint.GetAsVector();

            InterpolatedPoints.Add(StartPoint);
            for (int i = 0; i < numberOfInterpolationPoints; i++)
            {
                startCoordinateVector = startCoordinateVector.RotateBy(-angleValueGrad);
                Ypk += heightDifference;
                var newPoint = new Point3d(CenterPoint.X + startCoordinateVector.X,
                                           CenterPoint.Y + startCoordinateVector.Y, Ypk);
                InterpolatedPoints.Add(newPoint);
            }

            // Chords are shorter than the arc, so this Length is less than Radius times
            // ArcAngleRad. All chords share the same angle and height steps, so they all have the
            // same length.
            for (int i = 1; i < InterpolatedPoints.Count; i++)
            {
                var distance = InterpolatedPoints[i].GetVectorTo(InterpolatedPoints[i - 1]).Length;
                Length += distance;
            }

            // EndPoint is appended after the last rotated point, so a lookup at exactly
            // EndDistance still finds a vertex at index + 1.
            InterpolatedPoints.Add(EndPoint);
            // Step and end distance recomputed from the chord length, so station distances map
            // onto the drawn chords.
            interpolationStep = Length / numberOfInterpolationPoints;
            EndDistance = StartDistance + Length;
            isInterpolated = true;
        }

    }


    /// <summary>
    /// Segment of a pipe that is simple straight line.
    /// </summary>
    class LineSegment : Segment
    {
        /// <summary>
        /// Unit vector from start to end, used to place points by distance.
        /// </summary>
        Vector3d direction { get; set; }
        public LineSegment(Point3d start, Point3d end, double startDistance) : base(start, end, startDistance)
        {
            var vector = start.GetVectorTo(end);
            Length = vector.Length;
            EndDistance = StartDistance + Length;
            direction = vector.GetUnitVector();
        }

        public override IEnumerable<Point3d> GetAllPoints()
        {
            var points = new List<Point3d>();
            points.Add(StartPoint);
            points.Add(EndPoint);
            return points;
        }

        /// <summary>
        /// Clips the requested range to the segment and returns its two endpoints, or an empty list
        /// when the ranges do not overlap. For example, a segment spanning 10 to 15 asked for 12 to
        /// 20 yields the point 2 units along it, then EndPoint.
        /// </summary>
        public override IEnumerable<Point3d> GetPoints(double startDistance, double endDistance)
        {
            var points = new List<Point3d>();
            if (startDistance > EndDistance || endDistance < StartDistance) return points;
            Point3d startPoint;
            if (startDistance < StartDistance) startPoint = StartPoint;
            else startPoint = GetPositionAtDistance(startDistance).Value.Position;

            Point3d endPoint;
            if (endDistance > EndDistance) endPoint = EndPoint;
            else endPoint = GetPositionAtDistance(endDistance).Value.Position;
            points.Add(startPoint);
            points.Add(endPoint);
            return points;
        }

        public override PositionVector? GetPositionAtDistance(double distance)
        {
            // Both ends are inclusive, so a distance equal to one segment's EndDistance and the
            // next segment's StartDistance is answered by both.
            if (distance < this.StartDistance || distance > this.EndDistance) return null;
            var distanceFromStart = distance - this.StartDistance;

            return new PositionVector()
            {
                Direction = direction,
                Position = this.StartPoint.Add(direction.Multiply(distanceFromStart))
            };
        }
    }
}
