/*
 * Keeps axes keyed and ordered by their Id, so GetAllAxes returns a fresh list sorted by Id.
 */
using System.Collections.Generic;
using System.Linq;

namespace Format066Holder
{
    public class AxesHolder
    {
        private SortedDictionary<int, Axis066> axes = new SortedDictionary<int, Axis066>();

        public int CrownOfTheRoad;

        public int GroundLevel;

        public int HumusLine;

        /// <summary>
        /// An axis whose Id is already present throws instead of replacing the stored one, and
        /// RemoveAxis also matches by Id, not by instance.
        /// </summary>
        public void AddAxis(Axis066 axis)
        {
            if (axes.ContainsKey(axis.Id))
            {
                throw new System.Exception();
            }
            axes.Add(axis.Id, axis);
        }

        public List<Axis066> GetAllAxes()
        {
            return axes.Values.ToList();
        }

        public void RemoveAxis(Axis066 axis)
        {
            if (axes.ContainsKey(axis.Id))
            {
                axes.Remove(axis.Id);
            }
        }
    }
}
