using System.Collections.Generic;
using Format066Holder;
using Profiler.Drawing;
using Profiler.Settings;

namespace Profiler.Construction {

    /// <summary>
    /// Levelline
    /// </summary>
    public class Levelline : IDrawable {
        private List<Point2D> points;

        public double XMin { get; private set; }
        public double XMax { get; private set; }

        public double YMin { get; private set; }
        public double YMax { get; private set; }

        public int Level { get; private set; }
        public string Name { get; private set; }

        /// <summary> Constructs levelline from given table </summary>
        /// <param name="level">Level</param>
        /// <param name="name">Name</param>
        public Levelline(int level, string name) : this(level, name, new List<Point2D>()) {

        }

        public Levelline(int level, string name, List<Point2D> points) {
            this.Level = level;
            this.Name = name;
            // The list is kept by reference, so changes made by the caller or by AddPoint are seen
            // by both.
            this.points = points;
            bool firstPoint = false;
            // Bounds start from the first point. With an empty list they stay 0 until the first
            // AddPoint sets them from that point.
            foreach (Point2D point in points) {
                double x, y;
                if (!firstPoint) {
                    XMin = XMax = point.X;
                    YMin = YMax = point.Y;
                    firstPoint = true;
                    continue;
                }
                x = point.X;
                y = point.Y;
                // The else-if is enough because the bounds begin at an actual point, so one value
                // cannot be below the minimum and above the maximum at once.
                if (x < XMin) {
                    XMin = x;
                } else if (x > XMax) {
                    XMax = x;
                }

                if (y < YMin) {
                    YMin = y;
                } else if (y > YMax) {
                    YMax = y;
                }
            }
        }

        /// <summary> Returns coordinates of points on this levelline </summary>
        /// <remarks><para>Note that points in levelline are already computated with x = k.OfChainage</para></remarks>
        public virtual List<Point2D> GetPoints() {
            return points;
        }


        /// <summary>
        /// Adds new point to this level
        /// </summary>
        /// <param name="point">Point to add</param>
        public void AddPoint(Point2D point) {
            double x = point.X;
            double y = point.Y;
            if (x < XMin) {
                XMin = x;
            } else if (x > XMax) {
                XMax = x;
            }

            if (y < YMin) {
                YMin = y;
            } else if (y > YMax) {
                YMax = y;
            }

            if (points.Count == 0) {
                XMin = XMax = x;
                YMin = YMax = y;
            }

            // Finds the first point with a smaller X and inserts before it, which keeps the list
            // in descending X. Equal X values go after the existing ones.
            int i = 0;
            foreach (Point2D p in points) {
                // Compares against the existing points, so with X values 5, 2 an added 3 lands at
                // index 1.
                if (x - p.X > 0) {
                    break;
                }
                i++;
            }
            if (i == points.Count) {
                points.Add(point);
                return;
            }
            points.Insert(i, point);
        }

        public void AddPoints(List<Point2D> pointList) {
            foreach (Point2D point in pointList) {
                this.AddPoint(point);
            }
        }

        /// <summary> 
        /// Draws the levelline
        /// </summary>
        /// <param name="drawer"></param>
        public void Draw(IDrawer drawer) {
            Point2D previousPoint = null;
            foreach (Point2D point in points) {
                // Draws one segment for each pair of neighbouring points, so fewer than two points
                // draw nothing.
                if (!ReferenceEquals(previousPoint, null)) {
                    drawer.DrawLine(previousPoint.X, previousPoint.Y, point.X, point.Y, AppSettings.LevelLineDraw);
                }
                previousPoint = point;
            }
        }
    }
}
