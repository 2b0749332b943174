using KSopt.Exceptions;
using MyUtilities.Geometry;
using MyUtilities.Helpers;
using System;
using static MyUtilities.Geometry.GeometryCalculation;

namespace CadPlugin.RenlaTro.Views.ConnectionPositionsViews.Model {
    /// <summary>
    /// Places a round connection pipe against a circular main pipe centred on the origin of a 2D
    /// section, with the connection starting from a point outside the circle.
    /// GetConnectionPointClosest turns an angle into a bottom point on the circle and draws a lower
    /// edge from the connection start to it. It offsets that edge by one ConnectionDiameter to get
    /// an upper edge, then picks one of three cases. In the first, the upper edge is clipped to the
    /// circle; in the other two, the edges are rebuilt from the tangent points through the private
    /// helpers. The start point's side of the centre (sign of X) mirrors every perpendicular
    /// rotation.
    /// </summary>
    public class CirclePositionCalculator {
        
        public double MainDiameter { get; private set; }

        public double Radius => MainDiameter / 2d;

        public double ConnectionDiameter { get; private set; }
        public double ConnectionRadius => ConnectionDiameter / 2d;

        public Point2d ConnectionStart { get; private set; }

        /// <summary>
        /// Negative X means the start lies left of the main pipe's centre, and the rotation
        /// directions of the perpendicular offsets below are flipped.
        /// </summary>
        public bool IsLeftSide => ConnectionStart.X < 0;

        
        public CirclePositionCalculator(double mainDiameter, double connectionDiameter, Point2d connectionStart) {
            MainDiameter = mainDiameter;
            ConnectionDiameter = connectionDiameter;
            ConnectionStart = connectionStart;
        }

        /// <summary>
        /// Calculate the angle of the circle where the point lies
        /// </summary>
        /// <param name="pt">The point, which is the start of the connection pipe</param>
        public double GetAngleDeg(Point2d pt) {
            // The circle centre is the origin, so the point's position vector is its radius
            // direction, and the angle is measured from the +X axis.
            Vector2d toCenter = pt.GetAsVector();
            return Vector2d.XAxis.GetAngleDeg(toCenter);
        }

        /// <summary>
        /// Get pt coordinates of a circle 
        /// </summary>
        public Point2d GetFromAngle(double angleDeg) {
            // Example: MainDiameter 1.0 and angle 0 give (0.5, 0); angle 90 gives roughly (0,
            // 0.5).
            double angleRad = MyUtilities.Helpers.Calculations.DegreesToRadians(angleDeg);
            double x = Math.Cos(angleRad) * Radius;
            double y = Math.Sin(angleRad) * Radius;
            return new Point2d(x, y);
        }

        public CalculatedConnectionPoint GetConnectionPointClosest(double angleDeg) {
            Vector2d connToCenter = ConnectionStart.GetAsVector();
            Point2d pt = GetFromAngle(angleDeg);
            Vector2d ptToConn = pt.GetVectorTo(ConnectionStart);
            // Rotating the lower edge's direction by 90, mirrored for the left side and scaled to
            // ConnectionDiameter, gives an upper edge parallel to the lower one and one diameter
            // away.
            Vector2d perpendicular = Matrix2d.CreateRotation(90).Transform(ptToConn);
            if (IsLeftSide)
                perpendicular = perpendicular.Negate();
            perpendicular = perpendicular.GetUnitVector().Multiply(ConnectionDiameter);
            Point2d topPipeStart = ConnectionStart.Add(perpendicular);
            Point2d topConnection = pt.Add(perpendicular);

            double mainRadius = MainDiameter / 2d;

            // Precondition: the start must not lie inside the main circle; otherwise a
            // PathException is thrown before any case is chosen.
            if(mainRadius > connToCenter.Length) 
                throw new PathException("Connection pipe start point is inside main pipe!", null);
            
            Point2d startOfPipeEnd = pt;
            // A connection at least as wide as the main pipe always takes the upper-tangent case.
            bool upper = MainDiameter <= ConnectionDiameter;
            bool lower = false;
            
            if (!upper) {
                Vector2d ptr = pt.GetVectorTo(ConnectionStart);
                // If the edge from pt towards the start turns more than 90 degrees from the
                // outward radius at pt, the straight edge would cut through the main pipe. The
                // sign of the angle and the side then choose the upper or the lower tangent case.
                double angBetween = ptr.GetAngleDeg(pt.GetAsVector());

                if (angBetween > 90) {
                    if (IsLeftSide)
                        upper = true;
                    else
                        lower = true;
                } else if (angBetween < -90)  {
                    if (IsLeftSide)
                        lower = true;
                    else
                        upper = true;
                }

            }

            // Neither case applies, so the upper edge line is cut by the circle and the crossing
            // nearer to topPipeStart becomes the top connection. If the line misses the circle,
            // the code falls back to the lower case.
            if (!(upper || lower)) {
                Point2d iv = new Point2d();
                Tuple<Point2d, Point2d> intersections =
                    GetIntersectionArcLine(iv, MainDiameter / 2d, topPipeStart, topConnection);
                if (intersections == null) {
                    lower = true;
                } else {
                    Vector2d v1 = intersections.Item1.GetVectorTo(topPipeStart);
                    Vector2d v2 = intersections.Item2.GetVectorTo(topPipeStart);
                    Point2d closestInt = v1.Length < v2.Length ? intersections.Item1 : intersections.Item2;
                    topConnection = closestInt;
                }
            }
            

            if (upper) {
                // wenn besteht die oberen drauf liegen, bestimme den Tangent Punkt zwischen die Rohrendpunkte
                Point2d bottomEnd = GetEndPointMin();
                startOfPipeEnd = bottomEnd;
                topPipeStart = GetTopStart(bottomEnd);

                // zweite stelle zu rechnen, der Rohrkomponente Endpunkt
                Point2d iv = new Point2d();
                Vector2d ptToCenter = bottomEnd.GetVectorTo(iv);
                ptToCenter = ptToCenter.GetUnitVector();
                Vector2d ptToCentDiam = ptToCenter.Multiply(ConnectionDiameter);
                // One ConnectionDiameter from the tangent point towards the centre gives the far
                // end of the upper edge, which is used when that edge does not reach the circle.
                Point2d secPipeStart = bottomEnd.Add(ptToCentDiam);

                iv = new Point2d();
                // When the top edge does not meet the circle, it ends opposite the tangent point.
                Tuple<Point2d, Point2d> intersections = GetIntersectionArcLine(iv, Radius, topPipeStart, secPipeStart);
                if (intersections == null) {
                    topConnection = secPipeStart;
                } else {
                    Vector2d v1 = intersections.Item1.GetVectorTo(ConnectionStart);
                    Vector2d v2 = intersections.Item2.GetVectorTo(ConnectionStart);
                    // A line crosses the circle twice; the crossing nearer to ConnectionStart is
                    // the one on the connection side.
                    Point2d closestInt = v1.Length < v2.Length ? intersections.Item1 : intersections.Item2;
                    topConnection = closestInt;
                }



            } else if (lower) {
                // Lower case: the higher tangent point fixes the top connection, the bottom point
                // is derived from it, and the upper edge start is derived from that bottom point.
                topConnection = GetEndPointMax(); // das ist der gesuchte Punkt
                startOfPipeEnd = GetBottomPoint(topConnection);
                topPipeStart = GetTopStart(startOfPipeEnd);
            }
            
            CalculatedConnectionPoint res = new CalculatedConnectionPoint {
                BottomConnection = startOfPipeEnd, 
                TopStart = topPipeStart, 
                TopConnection = topConnection,
                Up = ConnectionStart.GetVectorTo(topPipeStart),
                Downstream = ConnectionStart.GetVectorTo(startOfPipeEnd)};
            return res;
        }


        private Point2d GetEndPointMin() {
            Point2d center = new Point2d();
            // Of the two tangent points from ConnectionStart, the one with the smaller Y is kept;
            // on equal Y, Item1 wins.
            Tuple<Point2d, Point2d> tps = GetTangentPointsWithPoint(center, Radius, ConnectionStart);
            Point2d t1;
            if (tps.Item1.Y <= tps.Item2.Y)
                t1 = tps.Item1;
            else
                t1 = tps.Item2;
            return t1;

        }

        private Point2d GetEndPointMax() {
            
            // suche die zwei Tangenten und nimm den Punkt der höher liegt
            Point2d center = new Point2d();
            Tuple<Point2d, Point2d> tps = GetTangentPointsWithPoint(center, Radius, ConnectionStart);
            // Strict comparison, so on equal Y, Item2 is returned.
            return tps.Item1.Y > tps.Item2.Y ? tps.Item1 : tps.Item2;
        }

        private Point2d GetBottomPoint(Point2d topPoint) {
            double conDn = topPoint.GetVectorTo(ConnectionStart).Length;
            double conDiam = ConnectionDiameter;
            // The start-to-top distance is the hypotenuse and ConnectionDiameter the adjacent
            // side, so this distance must be at least the diameter for Math.Acos to be defined.
            // Example: distance 2 and diameter 1 give acos(0.5) = 60 degrees.
            double angleRad = Math.Acos(conDiam / conDn); // Cos (deg) = Durch / Hyp
            double angleDeg = MyUtilities.Helpers.Calculations.RadiansToDegrees(angleRad);


            Vector2d toTopPointDir = ConnectionStart.GetVectorTo(topPoint).GetUnitVector();
            Matrix2d createRotation = Matrix2d.CreateRotation(-angleDeg);
            Vector2d transform = createRotation.Transform(toTopPointDir).Multiply(ConnectionDiameter);

            if (IsLeftSide)
                transform = transform.Negate();
            // Stepping back from the top point along the rotated direction, one diameter long and
            // mirrored on the left side, gives a point that fixes the direction of the lower edge
            // from ConnectionStart.
            Point2d end = topPoint.Add(transform.Negate());

            Point2d iv = new Point2d();
            Tuple<Point2d, Point2d> intersections = GetIntersectionArcLine(iv, MainDiameter / 2d, ConnectionStart, end);
            Vector2d v1 = intersections.Item1.GetVectorTo(ConnectionStart);
            Vector2d v2 = intersections.Item2.GetVectorTo(ConnectionStart);
            // The tolerance of 0.0001 favours Item1 when both crossings are about equally far from
            // ConnectionStart.
            return v1.Length < v2.Length + 0.0001 ? intersections.Item1 : intersections.Item2;
        }

        /// <summary>
        /// Calculate up distance pt
        /// </summary>
        private Point2d GetTopStart(Point2d bottomEnd) {
            Vector2d ptToEnd = ConnectionStart.GetVectorTo(bottomEnd);
            ptToEnd = ptToEnd.GetUnitVector();

            // The start-to-bottom direction is turned 90 degrees, in the direction set by the
            // side, and scaled to ConnectionDiameter. The upper edge therefore starts exactly one
            // diameter beside the lower edge's start.
            Matrix2d rot90 = Matrix2d.CreateRotation(IsLeftSide ? 90 : -90);
            Vector2d rotDir = rot90.Transform(ptToEnd);
            rotDir = rotDir.Multiply(ConnectionDiameter);
            return ConnectionStart.Add(rotDir);
        }
    }
}
