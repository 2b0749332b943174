/*
 * Describes one named station filter: an optional explicit list of station IDs and two lists of
 * name/value pairs whose Tag holds a DisplaySide. CalculateStations resolves the starting set
 * through the Provider. It then narrows that set by each condition and afterwards by each
 * intersection-point pair, so a station remains only if every pair matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Profiler.Construction;
using Profiler.Enums;

namespace Profiler.Select
{
    public class SingleSelection
    {
        public List<ID> Stations { get; private set; }
        public List<StringBoolPair> Conditions { get; private set; }
        public List<StringBoolPair> IntersectionPoints { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// The lists are stored as given, not copied; Conditions and IntersectionPoints must not be
        /// null because CalculateStations reads their Count.
        /// </summary>
        public SingleSelection(string name, List<ID> stations, List<StringBoolPair> conditions, List<StringBoolPair> intersectionPoints)
        {
            this.Name = name;
            Conditions = conditions;
            Stations = stations;
            IntersectionPoints = intersectionPoints;
        }

        public virtual List<Station> CalculateStations()
        {
            List<Station> stations;
            // With no explicit IDs the starting set is every station of every displayed axis; the
            // stations are counted first only to size the list.
            if (this.Stations == null)
            {
                int cnt = 0;
                foreach (Axis a in Profiler.Provider.Instance.GetDisplayedAxes())
                {
                    cnt += a.NumberOfStations;
                }
                stations = new List<Station>(cnt);
                foreach (Axis a in Profiler.Provider.Instance.GetDisplayedAxes())
                {
                    foreach (Station s in a.GetAllStations())
                    {
                        stations.Add(s);
                    }
                }
            }
            else
            {
                stations = new List<Station>(Stations.Count);
                foreach (ID stationID in Stations)
                {
                    stations.Add(Profiler.Provider.Instance.GetStation(stationID));
                }
            }

            // The capacity is only an estimate; the list grows as needed.
            List<Station> newStations = new List<Station>(stations.Count / 2);
            if (this.Conditions.Count > 0)
            {
                foreach (StringBoolPair condition in this.Conditions)
                {
                    string conditionName = condition.TextValue;
                    DisplaySide conditionSide = (DisplaySide)condition.Tag;
                    foreach (Station s in stations)
                    {
                        // A station passes when the condition applies to it and its value equals
                        // the pair's BoolValue; stations where the condition does not apply are
                        // dropped for either value.
                        if (Profiler.Condition.Conditions.Instance.ValidInStation(conditionName, conditionSide, s) &&
                                                        Profiler.Condition.Conditions.Instance.ConditionValue(conditionName, conditionSide, s) == condition.BoolValue)
                        {
                            newStations.Add(s);
                        }
                    }
                    // Each pass filters the survivors of the previous one: from 10 stations, a
                    // first condition keeping 6 and a second keeping 3 of those leaves 3.
                    stations = newStations;
                    newStations = new List<Station>(stations.Count);
                }
                newStations = new List<Station>(stations.Count / 2);
            }

            if (this.IntersectionPoints.Count > 0)
            {
                foreach (StringBoolPair intersectionPoint in this.IntersectionPoints)
                {
                    string intersectionPointName = intersectionPoint.TextValue;
                    DisplaySide intersectionPointSide = (DisplaySide)intersectionPoint.Tag;
                    foreach (Station s in stations)
                    {
                        // True keeps stations that have the named point on that side, false keeps
                        // those without it.
                        if ((s.GetPointForEdit(intersectionPointName, intersectionPointSide) != null) == intersectionPoint.BoolValue)
                        {
                            newStations.Add(s);
                        }
                    }
                    stations = newStations;
                    newStations = new List<Station>(stations.Count);
                }
            }

            return stations;
        }
    }
}
