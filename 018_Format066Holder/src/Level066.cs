/*
 * Holds a numbered level's points in a list that stays ordered by X as long as points arrive
 * through AddPoint or AddObjects.
 */
using System.Collections.Generic;

namespace Format066Holder
{
    public class Level066
    {
        public Level066(string name, int levelNumber) :
            this(name, levelNumber, new List<Point2D>())
        { }

        /// <summary>
        /// The given list is stored as is, unsorted, so its order and any later changes by the
        /// caller carry over.
        /// </summary>
        public Level066(string name, int levelNumber, List<Point2D> points)
        {
            Name = name;
            LevelNumber = levelNumber;
            Points = points;
        }

        public string Name
        {
            get;
            private set;
        }

        public int LevelNumber
        {
            get;
            private set;
        }

        public int NumberOfPoints
        {
            get
            {
                return Points.Count;
            }
        }

        public List<Point2D> Points
        {
            get;
            private set;
        }

        /// <summary>
        /// Finds the insert position by X. An empty list or an X below the first point takes a fast
        /// path, and an X no less than the last X minus 0.000001 appends. Otherwise the point goes
        /// before the first point with a larger X, so equal X values keep arrival order; for
        /// example, X 1, 3, then 2 gives 1, 2, 3.
        /// </summary>
        public void AddPoint(Point2D p)
        {
            int posId = 0;
            if (Points.Count == 0)
            {
                Points.Add(p);
                return;
            }
            else if (Points[0].X > p.X)
            {
                Points.Insert(0, p);
                return;
            }
            else if (Points[Points.Count - 1].X <= p.X + 0.000001)
            {
                Points.Add(p);
                return;
            }
            else
            {
                foreach (var tmpP in Points)
                {
                    if (tmpP.X > p.X)
                    {
                        break;
                    }
                    posId++;
                }
                Points.Insert(posId, p);
            }
        }

        public void ClearObjects()
        {
            Points.Clear();
        }

        public void AddObjects(List<Point2D> points)
        {
            foreach (var p in points)
            {
                AddPoint(p);
            }
        }

        public List<Point2D> GetPoints()
        {
            return Points;
        }
    }
}
