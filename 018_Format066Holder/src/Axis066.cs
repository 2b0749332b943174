/*
 * Keeps a named, numbered axis with its stations in one list, in the order they were added.
 */
using System.Collections.Generic;

namespace Format066Holder
{
    public class Axis066
    {
        private List<Station066> _stations = new List<Station066>();

        /// <summary>
        /// Id defaults to 0 when only a name is given.
        /// </summary>
        public Axis066(string name) : this(name, 0)
        {
        }

        public Axis066(string name, int id)
        {
            this.Name = name;
            this.Id = id;
        }

        public string Name { get; set; }

        public int Id { get; set; }

        public void AddStation(Station066 station)
        {
            _stations.Add(station);
        }

        /// <summary>
        /// Appends in the given order and keeps duplicates.
        /// </summary>
        public void AddStations(List<Station066> stations)
        {
            _stations.AddRange(stations);
        }

        /// <summary>
        /// Returns the internal list itself, so caller changes alter this axis's stations.
        /// </summary>
        public List<Station066> GetStations()
        {
            return _stations;
        }
    }
}
