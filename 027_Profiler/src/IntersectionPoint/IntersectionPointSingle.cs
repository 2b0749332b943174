/*
 * Finds where a construction line meets a second line, or the ground or humus level, in a
 * station's cross-section, and makes sure the station holds a point with this object's name and
 * side. ApplyIntersectionPoint computes the position first. It then adds the point to the station,
 * or only refreshes the station if such a point already exists. CalculatePosition turns both lines
 * into point lists, trims a level polyline to the point's side, mirrors it for the left side, and
 * hands both lists to FindIntersectionPoint. That method returns a true crossing when one exists;
 * otherwise it returns a fallback point and sets isAlternative.
 */
using Format066Holder;
using Profiler.Construction;
using Profiler.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Profiler.IntersectionPoint
{
    using Profiler.Construction;
    using System;

    public class IntersectionPointSingle : IIntersectionPoint
    {
        public string firstLine;
        public string secondLine;
        public string name;
        public DisplaySide side;

        /// <summary>
        /// True when the first line is one of the three level names tested here; the existence and
        /// position checks further down special-case only GroundLevel and HumusLine.
        /// </summary>
        public bool IsFirstLineMainLevelline
        {
            get
            {
                if (firstLine == "GroundLevel" || firstLine == "HumusLine" || firstLine == "CrownOfTheRoad")
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Same three-name test as above, applied to the second line.
        /// </summary>
        public bool IsSecondLineMainLevelline
        {
            get
            {
                if (secondLine == "GroundLevel" || secondLine == "HumusLine" || secondLine == "CrownOfTheRoad")
                {
                    return true;
                }
                return false;
            }
        }

        #region Properties

        /// <summary>
        /// Assigned only by the constructor, from -1, 0 and the name and side given at that time.
        /// </summary>
        public ID MyID
        {
            get; private set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the four values as given, with no checks, so null or empty names are kept.
        /// </summary>
        public IntersectionPointSingle(string name, DisplaySide side, string firstLine, string secondLine)
        {
            this.name = name;
            this.side = side;
            this.firstLine = firstLine;
            this.secondLine = secondLine;
            this.MyID = new ID(-1, 0, name, side);
        }
        #endregion

        #region Edit

        /// <summary>
        /// Replaces the four stored values in place; MyID is not touched and keeps the name and
        /// side from construction.
        /// </summary>
        internal void EditIntersectionPoint(string name, DisplaySide side, string firstLine, string secondLine)
        {
            this.name = name;
            this.side = side;
            this.firstLine = firstLine;
            this.secondLine = secondLine;
        }

        #endregion

        #region Actions

        /// <summary>
        /// Nova tacka koja postoji ili se kreira
        /// </summary>
        /// <param name="station"></param>
        public void ApplyIntersectionPoint(Station station)
        {
            // The position is computed before the station is changed; if the station returns no
            // line for a name, dereferencing it throws here and nothing is added.
            CalculatePosition(station);
            // The new point always starts from point "A", with a fixed DEGREE parameter and no
            // condition; only its name and side come from this object.
            PointData newPoint = new PointData()
            {
                Name = this.name,
                Side = this.side,
                FromPoint = "A",
                Parameter = new PointParameter(Enums.PointParameterType.DEGREE, 0, 1, 0, false),
                MyCondition = null,
            };
            // The lookup is by name and side only, so an existing point with that pair is left as
            // it is and the station is just refreshed.
            if (station.GetPointForEdit(newPoint.Name, newPoint.Side) == null)
            {
                station.AddConstructionObject(newPoint);
            }
            else
            {
                station.Refresh();
            }

        }
        public void ApplyIntersectionPoint(List<Station> stations)
        {
            // Applies to each station in list order; an exception on one stops the loop, and the
            // stations before it stay changed.
            foreach (Station s in stations) ApplyIntersectionPoint(s);
        }

        #endregion
        #region Getters

        public string Name
        {
            get
            {
                return name;
            }
        }
        public string FirstLine
        {
            get
            {
                return firstLine;
            }
        }
        public string SecondLine
        {
            get
            {
                return secondLine;
            }
        }

        public DisplaySide Side
        {
            get
            {
                return side;
            }
        }
        #endregion

        /// <summary>
        /// Matches only on this point's own side; a line with the same name on the other side gives
        /// false.
        /// </summary>
        public bool IsLineUsed(string name, DisplaySide side)
        {
            if (side == this.side)
                if (firstLine == name || secondLine == name) return true;
            return false;
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure: the first line, then the second
        /// line, then the point itself.
        /// </summary>
        internal bool DoesIntersectionPointExistInStation(Station station)
        {
            bool exists = true;
            string Glevel = "GroundLevel";
            string hum = "HumusLine";
            // GroundLevel and HumusLine are not looked up as lines, so they count as present;
            // CrownOfTheRoad and every other name must exist as a line on this side.
            if (!(firstLine == Glevel || firstLine == hum)) { exists = station.GetLineForEdit(this.firstLine, side) != null; }
            if (!exists) return false;
            if (!(secondLine == Glevel || secondLine == hum)) { exists = station.GetLineForEdit(secondLine, side) != null; }
            if (!exists) return false;
            return station.GetPointForEdit(name, side) != null;
        }



        /// <summary>
        /// Overload that drops the isAlternative flag.
        /// </summary>
        public Point2D CalculatePosition(Station station)
        {
            bool b;
            return CalculatePosition(station, out b);
        }

        public Point2D CalculatePosition(Station station, out bool isAlternative)
        {
            List<Point2D> pts1 = null;
            List<Point2D> pts2 = null;
            string groudLevelName = "GroundLevel";
            string humuslineName = "HumusLine";

            // uvek zovemo nivelnetu liniju ispred, ako je firstLine nivelna, da bi zakljucak bio konzervativniji
            string l1 = this.firstLine;
            string l2 = this.secondLine;
            // If the first line is GroundLevel or HumusLine, the two names are swapped, so l1 is
            // read as a straight line from its start and end points.
            if (l1 == groudLevelName || l1 == humuslineName) { string s = l1; l1 = l2; l2 = s;  }

            ILineData l = station.GetLineForEdit(l1, this.side);
            IPointData p1 = station.GetPointForEdit(l.StartPoint, this.side);
            IPointData p2 = station.GetPointForEdit(l.EndPoint, this.side);
            Point2D pp1 = new Point2D(p1.Position);
            Point2D pp2 = new Point2D(p2.Position);
            pts1 = new List<Point2D>(new Point2D[] { pp1, pp2 });


            if (l2 == groudLevelName || l2 == humuslineName)
            {
                List<Point2D> ptsd = null;
                // The level points are copied into a new list, so the RemoveRange calls below do
                // not shorten the station's own collection.
                if (l2 == groudLevelName) ptsd = new List<Point2D>(station.GetGroundlevelPoints());
                else if (l2 == humuslineName) ptsd = new List<Point2D>(station.GetHumuslinePoints());


                // sad trazimo od strane od koje je linija
                // i brisemo sve ostalo od te najunutrasnje
                if (this.side == DisplaySide.LEFT)
                {
                    // Left side: i ends at the index of the first point with X > 0, or at the
                    // count if there is none. It is raised to at least 2, then moved one past that
                    // positive point, and everything from i on is dropped. Example with X = -10,
                    // -5, -2, 3, 8: the loop stops at i = 3; X = 3 is non-zero, so i = 4; the kept
                    // X values are -10, -5, -2, 3.
                    int i = 0;

                    // Nalazimo presecnu
                    foreach (Point2D pp in ptsd)
                    {
                        if (pp.X > 0) break;
                        ++i;
                    }

                    // moramo da imamo makar dve vecu od preseka
                    if (i < 2) i = 2;
                    
                    // ako smo na jednoj od krajnjih tacaka, onda ispitujemo da li jedna izvan podrucja moze da se kombinuje sa nasom linijom
                    int sc = ptsd.Count;
                    if (i < sc && !ptsd[i].X.IsZero())
                        ++i;

                    // skrcivanje liste
                    ptsd.RemoveRange(i, ptsd.Count - i);

                    // X-> -X
                    pts2 = new List<Point2D>(ptsd.Count);
                    // X is negated, so the kept left points get positive offsets and the one point
                    // across the axis gets a negative offset; the example becomes 10, 5, 2, -3.
                    foreach (Point2D pp in ptsd)
                        pts2.Add(new Point2D(-pp.X, pp.Y));
                }
                else if (side == DisplaySide.RIGHT)
                {
                    // Right side: i is the index of the first point with X >= 0. If at most one
                    // point lies there, i becomes count - 2 so that two points remain. One point
                    // left of the axis is kept when its X is non-zero, and then the first i points
                    // are dropped. Example with X = -10, -5, -2, 3, 8: i = 3; X = -2 is non-zero,
                    // so i = 2, leaving -2, 3, 8 unchanged.
                    int i = 0;

                    // Nalazimo presecnu
                    foreach (Point2D pp in ptsd)
                    {
                        if (pp.X >= 0) break;
                        ++i;
                    }
                    
                    // ako smo na jednoj od krajnjih tacaka, onda ispitujemo da li jedna izvan podrucja moze da se kombinuje sa nasom linijom
                    // u tom slucaju se uzima u obzir i lokalni indeks i dve duplo vece tacke od preseka (apsolutni indeksi krecu da se racunaju od nule)
                    if (ptsd.Count - i <= 1)   // desi se opsertavacija te stacionaze cije ciljne tacke nisu u okviru lomljene linije!
                        i = ptsd.Count - 2;

                    if (i > 0 && !ptsd[i - 1].X.IsZero())
                        --i;

                    // skrcivanje liste
                    ptsd.RemoveRange(0, i);

                    // X = X
                    pts2 = new List<Point2D>(ptsd.Count);
                    foreach (Point2D pp in ptsd)
                        pts2.Add(new Point2D(pp));
                }
                else throw new NotSupportedException();
            }
            else
            {
                // An ordinary second line is taken as its two end points, the same way as l1.
                l = station.GetLineForEdit(l2, this.side);
                p1 = station.GetPointForEdit(l.StartPoint, this.side);
                IPointData p4 = station.GetPointForEdit(l.EndPoint, this.side);
                pp1 = new Point2D(p1.Position);
                pp2 = new Point2D(p4.Position);
                pts2 = new List<Point2D>(new Point2D[] { pp1, pp2 });
            }

            // trazimo presecnu tacku
            Point2D pr = FindIntersectionPoint(pts1, pts2, out isAlternative);

            // za levu stranu stacionaze mozemo da izademo
            // desna strana stacionaze je podrazumevano >= 0
            if (pr.X < 0)
            {
                // A negative X is clamped to the axis; only X changes, and Y keeps the value found
                // at the original X.
                pr.X = 0;
            }


            return pr;
        }


        /// <summary>
        /// Pronalazi tacku preseka pravih. Ova DOSLO JE ALTERNATIVNO!
        /// </summary>
        /// <param name="l">Linija</param>
        /// <param name="polyline"></param>
        /// <param name="isAlternative">Govori da li je prosledjena tacka sledeca u mehanizmu papoteke ili tacka prsiekca</param>
        /// <returns>Tacka preseka</returns>
        public static Point2D FindIntersectionPoint(List<Point2D> l, List<Point2D> polyline, out bool isAlternative)
        {
            // problemPoint is the last-resort result. It uses l's first endpoint whose |X| exceeds
            // 0.0001, or the second endpoint otherwise, and takes the polyline's first point when
            // that X is negative and its last point when it is not. It is chosen before the sort,
            // so it follows the order the caller passed in.
            Point2D problemPoint;
            int problemIndex = 0;
            if (Math.Abs(l[0].X) > 0.0001) problemIndex = 0;
            else problemIndex = 1;
            if (l[problemIndex].X < 0) problemPoint = polyline[0]; else problemPoint = polyline[polyline.Count - 1];


            // The next two steps reorder the caller's lists in place: l is reordered so that l[0]
            // has the smaller X, and polyline is sorted by ascending X.
            Point2D tmp = null;


            // sredjivanje pocetka, zavrsetka
            if (l[0].X > l[1].X) { tmp = l[0]; l[0] = l[1]; l[1] = tmp; }
            // sortiranje lomljene linije
            polyline.Sort((p1, p2) => { if (p1.X < p2.X) return -1; else if (p1.X == p2.X) return 0; else return 1; });

            tmp = null;
            // Slope k1 and intercept h1 of l. A zero X difference is replaced by 0.0001, so a
            // vertical line gets a very steep finite slope instead of a division by zero.
            double denominator = l[1].X - l[0].X;
            denominator = denominator.IsZero() == false ? denominator : 0.0001;
            double k1 = (l[1].Y - l[0].Y) / denominator;
            double h1 = -k1 * l[0].X + l[0].Y;


            Point2D alternativePoint = null;

            // Segments are tested in X order. The first true crossing returns at once; the first
            // point where only l's extension meets a segment is kept as alternativePoint.
            for (int i = 0; i < polyline.Count - 1; ++i)
            {
                double yMin = polyline[i].Y, yMax = polyline[i + 1].Y; // setamo pomocne varijable
                if (polyline[i + 1].Y < yMin)
                {
                    yMax = yMin;
                    yMin = polyline[i + 1].Y;
                }
                double xi1 = polyline[i].X, xi2 = polyline[i + 1].X;
                double yi1 = polyline[i].Y, yi2 = polyline[i + 1].Y;
                double impY1 = k1 * xi1 + h1, impY2 = k1 * xi2 + h1;


                double xMin = 1, yMin1 = 1, yMin2 = 1;

                // provera: da li je koordinata na istom podrucju
                if (impY1 > yMax && impY2 > yMax) continue;
                // Together with the test above, this skips a segment when l's Y at both segment
                // ends lies on the same side of the segment's Y range, because l cannot cross it
                // there.
                if (impY1 < yMin && impY2 < yMin) continue;

                double k2, h2;

                // slucaj kad se sece
                // za svaki poligon
                denominator = polyline[i + 1].X - polyline[i].X;
                denominator = denominator.IsZero() == false ? denominator : 0.0001;
                k2 = (polyline[i + 1].Y - polyline[i].Y) / denominator;
                h2 = -k2 * polyline[i].X + polyline[i].Y;
                // Segments with the same slope as l, within the zero tolerance, have no single
                // crossing and are skipped.
                if ((k1 - k2).IsZero()) continue;   // ako je paralelno
                denominator = k1 - k2;
                denominator = Math.Abs(denominator) > 0.0001 ? denominator : 0.0001;
                // xMin solves k1 x + h1 = k2 x + h2, and yMin1 is l's Y at that X. Example: l from
                // (0,0) to (10,10) gives k1 = 1, h1 = 0; segment (2,5)-(8,5) gives k2 = 0, h2 = 5;
                // so xMin = 5 and yMin1 = 5.
                xMin = (h2 - h1) / denominator;
                yMin1 = k1 * xMin + h1;


                // X is cut to three decimals toward zero, so 5.12345 becomes 5.123; yMin1 is not
                // recomputed.
                xMin = (int)(xMin * 1000) / 1000.0;


                // provera: ako se ne secu tj X koordinate koja je zajednicka za prave nije u okviru odgovarajucih poligona
                if (!((xMin > xi1 && xMin < xi2) || (xMin < xi1 && xMin > xi2) || (xi1 == xi2 && xMin == xi1))) continue;

                // ispitujemo da li je X jedne od pocetnih koordinata negativan, jer tada tatka preseka nije presek vec sledecacka tacka u mehanizmu 
                // lomljene linije koja papoteka
                if (l[0].X <= xMin && l[1].X >= xMin)
                {

                    // A true crossing also needs xMin inside l's own X span and yMin1 inside the
                    // segment's Y range. In the example, 5 lies in 0..10 and 5 lies in 5..5, so
                    // (5,5) is returned with isAlternative false.
                    if ((yMin1 <= yi1 && yMin1 >= yi2) || (yMin1 >= yi1 && yMin1 <= yi2))
                    {
                        isAlternative = false;
                        return new Point2D(xMin, yMin1);
                    }

                }
                // Otherwise the crossing lies on l's extension; only the first such point in X
                // order is kept.
                if (alternativePoint == null) alternativePoint = new Point2D(xMin, yMin1);



            }// provera za svaki segment poligona zavrsena!

            // From here on, every return reports an alternative point.
            isAlternative = true;

            if (alternativePoint != null) return alternativePoint;


            // When no segment met even l's extension, l is intersected with two horizontal lines:
            // one at the first polyline point's Y and one at the last polyline point's Y.
            int lastIndex = polyline.Count - 1;
            {
                bool alt = false;
                double xMin = 0;
                double shortestLenght = 0;
                Point2D alternativeAlt = null;

                double xi1 = polyline[0].X, xi2 = polyline[1].X;
                double yi1 = polyline[0].Y, yi2 = polyline[1].Y;
                double k2 = 0, h2 = -k2 * xi1 + yi1;
                double yMin1 = k1 * xMin + h1;



                denominator = k1 - k2;
                denominator = denominator.IsZero() == false ? denominator : 0.0001;

                xMin = (h2 - h1) / denominator;
                yMin1 = k1 * xMin + h1;

                // The hit on the first horizontal counts only if it lies at or left of the first
                // point; its distance from that point is kept for the comparison below.
                if (xMin <= xi1) { alt = true; shortestLenght = xi1 - xMin; alternativeAlt = new Point2D(xMin, yMin1); }




                xi1 = polyline[lastIndex - 1].X; xi2 = polyline[lastIndex].X;
                yi1 = polyline[lastIndex - 1].Y; yi2 = polyline[lastIndex].Y;

                denominator = xi2 - xi1;
                denominator = denominator.IsZero() == false ? denominator : 0.0001;

                k2 = 0; // horizontalna linija uvek
                h2 = -k2 * xi2 + yi2;

                denominator = k1 - k2;
                denominator = denominator.IsZero() == false ? denominator : 0.0001;

                xMin = (h2 - h1) / denominator;
                yMin1 = k1 * xMin + h1;

                // The hit on the last horizontal counts only if it lies at or right of the last
                // point. When both hits count, the one nearer its polyline end wins, with the left
                // one winning a tie; when neither counts, problemPoint is returned. Example: l
                // (0,0)-(10,10) and polyline (20,30),(30,40): the left hit x = 30 is not <= 20,
                // the right hit x = 40 is >= 30, so (40,40) is returned.
                if (xMin >= xi2)
                {
                    if (alt == false)
                        return new Point2D(xMin, yMin1);
                    if (xMin - xi2 >= shortestLenght)
                    {
                        if (alternativeAlt != null)
                            return alternativeAlt;
                        return problemPoint;
                    }
                    else return new Point2D(xMin, yMin1);
                }
                else
                {
                    if (alternativeAlt != null)
                        return alternativeAlt;
                    return problemPoint;
                }

            }
        }



    }

}
