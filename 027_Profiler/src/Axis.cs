/*
 * Keeps the stations of one road axis in a list, plus a map from station ID to list position and a
 * map from station number to ID. Both AddNewStation overloads update all three together, and
 * SortStations rebuilds the position map after reordering. Level-line setters and checks go to
 * every station in the list, and MinValues and MaxValues fold each station's own bounds into one
 * bounding box for the axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Profiler.Construction;
using Format066Holder;
using Profiler.Enums;

namespace Profiler
{
    /// <summary>
    /// Axis
    /// </summary>
    public class Axis
    {
        private int stationIdAssigner;

        /// <summary>
        /// List of stations where each station represents a cross-section in a certain distance from the beginning of the road.
        /// </summary>
        private List<Station> stations;

        /// <summary>
        /// Dictionary which stores indexes to stations in collection stations. Is used for easy access to each station.
        /// </summary>
        private Dictionary<ID, int> stationsIndexes;

        /// <summary>
        /// Seeds the result from the first station rather than from the origin, then keeps the
        /// smaller coordinate of each later station, X and Y separately; stations with minima (5,
        /// -2) and (3, 1) give (3, -2). With no stations the result stays (0, 0).
        /// </summary>
        internal Point2D MinValues()
        {
            Point2D min = new Point2D(0, 0);
            bool first = false;
            foreach (Station st in stations)
            {
                Point2D minimum = st.MinValues();
                if (!first)
                {
                    first = true;
                    min.X = minimum.X;
                    min.Y = minimum.Y;
                }
                else
                {
                    if (min.X > minimum.X)
                    {
                        min.X = minimum.X;
                    }
                    if (min.Y > minimum.Y)
                    {
                        min.Y = minimum.Y;
                    }
                }
            }
            return min;
        }

        /// <summary>
        /// Mirrors MinValues but keeps the larger X and Y separately, so maxima (5, -2) and (3, 1)
        /// give (5, 1); an axis with no stations gives (0, 0).
        /// </summary>
        internal Point2D MaxValues()
        {
            Point2D max = new Point2D(0, 0);
            bool first = false;
            foreach (Station st in stations)
            {
                Point2D maximum = st.MaxValues();
                if (!first)
                {
                    first = true;
                    max.X = maximum.X;
                    max.Y = maximum.Y;
                }
                else
                {
                    if (max.X < maximum.X)
                    {
                        max.X = maximum.X;
                    }
                    if (max.Y < maximum.Y)
                    {
                        max.Y = maximum.Y;
                    }
                }
            }
            return max;
        }

        /// <summary>
        /// Axis constructor.
        /// </summary>
        public Axis(int id)
        {
            this.MyId = id;
            this.stationIdAssigner = 0;
            this.stations = new List<Station>();
            this.stationsIndexes = new Dictionary<ID, int>();
            this.stationsDistancesId = new Dictionary<int, ID>();
        }

        /// <summary>
        /// Axis constructor with name.
        /// </summary>
        public Axis(int id, string name)
            : this(id)
        {
            Name = name;
        }

        /// <summary>
        /// Axis ID is assigned by program provider and granted loading axis that is made in another project.
        /// </summary>
        public int MyId
        {
            get;
            private set;
        }
        /// <summary>
        /// Name of axis.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        private Dictionary<int, ID> stationsDistancesId
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the live list itself, so adding or removing through it does not update the two
        /// lookup maps.
        /// </summary>
        public List<Station> GetAllStations()
        {
            return stations;
        }

        public int NumberOfStations
        {
            get
            {
                if (stations == null)
                {
                    return 0;
                }
                return stations.Count;
            }
        }

        /// <summary>
        /// Lookup goes through ID.Equals, which compares axis, station number, name and side, so
        /// the key must match all four; an unknown ID throws a plain Exception.
        /// </summary>
        public Station GetStation(ID id)
        {
            if (!stationsIndexes.ContainsKey(id))
            {
                throw new System.Exception();
            }
            return stations[stationsIndexes[id]];
        }

        public Station AddNewStation(int stationID)
        {
            // Stations made here get an empty name and the MIDDLE side, so GetStation must be
            // given an ID built the same way.
            ID id = new ID(MyId, stationID, "", DisplaySide.MIDDLE);

            Station station = new Station(id, this);
            stations.Add(station);
            // A station number already present makes Dictionary.Add throw ArgumentException.
            stationsDistancesId.Add(stationID, id);
            // The station was just appended, so its position is Count - 1.
            stationsIndexes.Add(id, stations.Count - 1);
            return station;
        }
        public void AddNewStation(Station s)
        {
            stations.Add(s);
            stationsDistancesId.Add(s.MyID.StationId, s.MyID);
            stationsIndexes.Add(s.MyID, stations.Count - 1);
        }

        /// <summary>
        /// Orders stations by ascending station number, then rewrites every position in the ID map,
        /// because the old positions point at the wrong stations after sorting; numbers 30, 10, 20
        /// end as 10, 20, 30 at positions 0, 1, 2.
        /// </summary>
        public void SortStations()
        {
            stations.Sort((s1, s2) => s1.MyID.StationId - s2.MyID.StationId);
            for (int i = 0; i < stations.Count; ++i)
            {
                stationsIndexes[stations[i].MyID] = i;
            }
        }

        public void SetCrownOfTheRoad(int level)
        {
            foreach (Station st in stations)
            {
                st.SetCrownOfTheRoad(level);
            }
        }

        public void SetGroundLevel(int level)
        {
            foreach (Station st in stations)
            {
                st.SetGroundLevel(level);
            }
        }

        public void SetHumusLine(int level)
        {
            foreach (Station st in stations)
            {
                st.SetHumusLine(level);
            }

        }

        /// <summary>
        /// True only if every station has the level line; an axis with no stations returns true.
        /// </summary>
        public bool DoesLevellineExist(int level)
        {
            foreach (Station st in stations)
            {
                if (!st.DoesLevellineExists(level))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A name is allowed on the axis only if each station allows it for that side; with no
        /// stations any name passes.
        /// </summary>
        public bool IsNameAllowed(string name, DisplaySide side)
        {
            foreach (Station station in this.stations)
            {
                if (!station.IsNameAllowed(name, side))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
