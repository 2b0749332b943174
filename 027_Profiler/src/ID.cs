using System;
using Profiler.Enums;
using Profiler.Construction;

namespace Profiler
{
    /// <summary>
    /// ID used to search different construction objects. Axis, Station, and StationLine, StationPoint, StationPolyline...
    /// </summary>
    public class ID : IActionData
    {
        /// <summary>
        /// Axis id.
        /// </summary>
        public int AxisID;
        /// <summary>
        /// Station id
        /// </summary>
        public int StationId;
        /// <summary>
        /// Name of station object.
        /// </summary>
        public string ObjectName;
        /// <summary>
        /// Can be DisplaySide.LEFT, DisplaySide.RIGHT and DisplaySide.MIDDLE in order to determine where this object is related to axis.
        /// </summary>
        public DisplaySide ObjectSide;

        public ID(int axis, int station, string name, DisplaySide side)
        {
            this.AxisID = axis;
            this.StationId = station;
            this.ObjectName = name;
            ObjectSide = side;
        }

        public ID(ID id)
        {
            this.AxisID = id.AxisID;
            this.StationId = id.StationId;
            this.ObjectName = id.ObjectName;
            this.ObjectSide = id.ObjectSide;
        }

        /// <summary>
        /// Only the name length is hashed, so ids that differ only in axis, station or side land in
        /// the same bucket. This is consistent with Equals, since equal ids have equal names.
        /// </summary>
        public override int GetHashCode()
        {
            return ObjectName.Length;
        }

        public override bool Equals(object obj)
        {
            ID test = obj as ID;
            if (test == null)
            {
                return false;
            }
            if (AxisID != test.AxisID)
            {
                return false;
            }

            if (StationId != test.StationId)
            {
                return false;
            }
            // CompareTo uses culture-aware comparison, and ObjectName must not be null here or
            // this throws.
            if (ObjectName.CompareTo(test.ObjectName) != 0)
            {
                return false;
            }
            if (ObjectSide != test.ObjectSide)
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            // Name and side are left out, so different ids can print the same text. Example:
            // "Axis= 1Station= 20".
            return "Axis= " + AxisID.ToString() + "Station= " + StationId.ToString();
        }
    }
}
