using System;

namespace Format066Holder
{
    public class Point2D
    {
        public virtual double X
        { get; set; }

        public virtual double Y
        { get; set; }

        /// <summary>
        /// gets a distance to other point
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public virtual double DistanceToPoint(Point2D point)
        {
            var dx = this.X - point.X;
            var dy = this.Y - point.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// get slope in radians to selected poin from current one
        /// </summary>
        /// <param name="p">destination point</param>
        /// <param name="slope"></param>
        public void SlopeToPoint(Point2D p, ref double slope)
        {
            var devnull = 0.0;
            SlopeToPoint(p, ref slope, ref devnull);
        }

        /// <summary>
        /// an overload to count slope and lenght
        /// </summary>
        /// <param name="p"></param>
        /// <param name="slope"></param>
        /// <param name="lenght"></param>
        public void SlopeToPoint(Point2D p, ref double slope, ref double lenght)
        {
            double _x = p.X - this.X;
            double _y = p.Y - this.Y;
            // A vertical direction gives π/2 to avoid division by zero. Atan returns values
            // between −π/2 and π/2, so opposite directions give the same slope. For example,
            // targets at (1,1) and (−1,−1) from the origin both give π/4.
            if (_x == 0) slope = Math.PI / 2; else slope = Math.Atan(_y / _x);
            lenght = Math.Sqrt(_x * _x + _y * _y);
        }
        public Point2D(Point2D point)
        {
            this.X = point.X;
            this.Y = point.Y;
        }
        public Point2D(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }
        /// <summary>
        /// Coordinates are truncated, so points equal under Equals get equal hashes. For example,
        /// (1.2, 3.9) and (1.7, 3.1) both hash to 4.
        /// </summary>
        public override int GetHashCode()
        {
            return ((int)this.X) + (int)this.Y;
        }

        /// <summary>
        /// Doubles are compared exactly, with no tolerance.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as Point2D;
            if (o != null && o.X == this.X && o.Y == this.Y)
            {
                return true;
            }
            return false;
        }

        public static Point2D operator +(Point2D p1, Point2D p2)
        {
            return new Point2D(p1.X + p2.X, p1.Y + p2.Y);
        }

        public override string ToString()
        {
            return "x = " + this.X.ToString() + " , y = " + this.Y.ToString();
        }
    }
}
