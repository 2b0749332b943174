/*
 * Keeps, across all displayed axes, the stations where one intersection point exists and whose
 * position calculation reports the requested alternative state. It ignores the base class's
 * explicit station list and conditions. It throws NullReferenceException when it holds no pair or
 * when the named point does not exist.
 */
using Profiler.Enums;
using Profiler.Construction;
using System.Collections.Generic;
using Profiler.IntersectionPoint;

namespace Profiler.Select
{
    internal class SingleSelectionAlternativePoints : SingleSelection
    {
        internal SingleSelectionAlternativePoints(string name, StringBoolPair intersectionPoint, bool isAlternativePoint) : base(name, null, new List<StringBoolPair>(), new List<StringBoolPair> { intersectionPoint })
        { 
            IsAlternative = isAlternativePoint;
        }
        internal bool IsAlternative { get; private set; }

        public override List<Station> CalculateStations()
        {
            if (IntersectionPoints.Count == 0)
            {
                throw new System.NullReferenceException();
            }

            string ipName = IntersectionPoints[0].TextValue;
            DisplaySide ipSide = (DisplaySide)IntersectionPoints[0].Tag;
            IntersectionPointSingle ilp = Profiler.IntersectionPoint.IntersectionPoints.Instance.DoesIntersectionPointExist(ipName, ipSide) ? Profiler.IntersectionPoint.IntersectionPoints.Instance.GetIntersectionPoint(ipName, ipSide) : null;

            if (ilp == null)
            {
                throw new System.NullReferenceException();
            }

            List<Station> stations = new List<Station>();
            Provider p = Provider.Instance;
            foreach (Axis a in p.GetDisplayedAxes())
            {
                foreach (Station s in a.GetAllStations())
                {
                    // Stations lacking the point are skipped before any position is computed; only
                    // the out flag of CalculatePosition decides whether a station is kept.
                    if (ilp.DoesIntersectionPointExistInStation(s))
                    {
                        bool b;
                        ilp.CalculatePosition(s, out b);
                        if (b == IsAlternative)
                        {
                            stations.Add(s);
                        }
                    }
                }
            }

            return stations;
        }
    }
}
