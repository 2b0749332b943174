/*
 * Fits a vertical curve at the middle of three profile points and writes the fitted radius back
 * into the middle profile's Radius. Each point is taken as a (station, height) pair. Both methods
 * reject a middle Length below 0.0001 with a message-only result. Otherwise they place one tangent
 * point on the incoming leg and one on the outgoing leg around the middle point, then offset from
 * them perpendicular to each leg. Calculate1 intersects the two perpendicular lines, while
 * Calculate derives its distances from the angle between the legs and reports the offset point
 * itself. The returned diagnostics carry the reference points so they can be drawn.
 */
using FileConverter.Models.LandXML.Profiles;
using CadPlugin.Common;
using MyUtilities.Geometry;
using SharedUtilities.Geometry;
using System;
namespace FileConverter.Helpers
{
    class ParaCurveRadiusCalculator
    {
        public static ParaCurveDiagnostics Calculate1(LandXMLProfile previous, LandXMLProfile current, LandXMLProfile next)
        {
            Point2d p1 = new Point2d(previous.Station, previous.Height);
            Point2d p2 = new Point2d(current.Station, current.Height);
            Point2d p3 = new Point2d(next.Station, next.Height);

            Vector2d v12 = p1.GetVectorTo(p2);
            Vector2d v23 = p2.GetVectorTo(p3);
            Vector2d v12_unit = v12.GetUnitVector();
            Vector2d v23_unit = v23.GetUnitVector();

            // The early result leaves Current, Previous, Next and every reference point unset, and
            // Radius is not written.
            if (current.Length < 0.0001)
            {
                return new ParaCurveDiagnostics
                {
                    HasIntersection = false,
                    Message = $"Length {current.Length:0.00} is too small."
                };
            }

            // Tangent points sit half the curve length before and after the middle point, e.g.
            // Length 20 puts rp11 10 back along the incoming leg and rp21 10 along the outgoing
            // leg.
            double d = current.Length / 2.0;
            Point2d rp11 = p2.Add(v12_unit * d * -1);
            Point2d rp21 = p2.Add(v23_unit * d);

            // The full leg vectors, not the unit vectors, are rotated, so rp12 and rp22 lie one
            // leg length away; only their direction matters for the lines.
            v12 = v12.Rotate(90);
            v23 = v23.Rotate(90);

            Point2d rp12 = rp11.Add(v12);
            Point2d rp22 = rp21.Add(v23);

            Line2dParameters A = new Line2dParameters(rp11, rp12);
            Line2dParameters B = new Line2dParameters(rp21, rp22);

            bool calculateIntersection = true;
            ParaCurveDiagnostics output = new ParaCurveDiagnostics
            {
                Current = current,
                Previous = previous,
                Next = next,
                ReferencePoint11 = rp11.ToCADPoint(),
                ReferencePoint21 = rp21.ToCADPoint(),
                ReferencePoint12 = rp12.ToCADPoint(),
                ReferencePoint22 = rp22.ToCADPoint()
            };

            // Nearly equal slopes would make the divisor B.K - A.K close to zero, so no
            // intersection is computed and Radius stays untouched.
            if (Math.Abs(A.K - B.K) < 0.00001)
            {
                calculateIntersection = false;
                output.HasIntersection = false;
                output.Message = "Lines are parallel.";
            }

            Point2d intersection = default(Point2d);
            if (calculateIntersection)
            {
                output.HasIntersection = true;

                // Solves A.K*x + A.N = B.K*x + B.N for x.
                double intersection_x = (A.N - B.N) / (B.K - A.K);
                double intersection_y = A.K * intersection_x + A.N;

                intersection = new Point2d(intersection_x, intersection_y);

                Vector2d d1 = rp11.GetVectorTo(intersection);
                // Radius is measured from the tangent point rp11.
                double r1 = d1.Length;
                current.Radius = r1;
                output.IntersectionPoint = intersection.ToCADPoint();
            }

            return output;
        }

        public static ParaCurveDiagnostics Calculate(LandXMLProfile previous, LandXMLProfile current, LandXMLProfile next)
        {
            Point2d p1 = new Point2d(previous.Station, previous.Height);
            Point2d p2 = new Point2d(current.Station, current.Height);
            Point2d p3 = new Point2d(next.Station, next.Height);

            Vector2d v12 = p1.GetVectorTo(p2);
            Vector2d v23 = p2.GetVectorTo(p3);
            Vector2d v12_unit = v12.GetUnitVector();
            Vector2d v23_unit = v23.GetUnitVector();

            if (current.Length < 0.0001)
            {
                return new ParaCurveDiagnostics
                {
                    HasIntersection = false,
                    Message = $"Length {current.Length:0.00} is too small."
                };
            }

            // Angle at the middle point between the reversed incoming leg and the outgoing leg; a
            // straight grade gives about pi.
            double intersectAngle = v12.Negate().GetAngleRad(v23);
            // d1 is L / (2 cos(θ/2)) and d2 is L / (2 sin(θ/2)). For example, θ = 170° with Length
            // 20 gives d1 ≈ 114.7 and d2 ≈ 10.04. As θ nears pi, d1 grows without bound while d2
            // tends to L/2.
            double d1 = current.Length / (2 * Math.Cos(intersectAngle / 2));
            double d2 = current.Length / (2 * Math.Cos((Math.PI / 2) - (intersectAngle / 2)));
            

            Point2d rp11 = p2.Add(v12_unit * d2 * -1);
            Point2d rp21 = p2.Add(v23_unit * d2);

            // The perpendiculars are unit length here, so the offset below is exactly d1.
            v12 = v12.Rotate(-90).GetUnitVector();
            v23 = v23.Rotate(-90).GetUnitVector();

            Point2d rp12 = rp11.Add(v12 * d1);
            Point2d rp22 = rp21.Add(v23 * d1);

            ParaCurveDiagnostics output = new ParaCurveDiagnostics
            {
                Current = current,
                Previous = previous,
                Next = next,
                ReferencePoint11 = rp11.ToCADPoint(),
                ReferencePoint21 = rp21.ToCADPoint(),
                ReferencePoint12 = rp12.ToCADPoint(),
                ReferencePoint22 = rp22.ToCADPoint()
            };

            // On this path HasIntersection is set true whatever the angle, and rp12 is reported as
            // the intersection without being compared with rp22.
            output.HasIntersection = true;
            Point2d intersection = rp12;
            current.Radius = d1;
            output.IntersectionPoint = intersection.ToCADPoint();

            return output;
        }
    }
}
