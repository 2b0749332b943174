using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using MyUtilities.Geometry;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;

namespace CadPlugin.Profilers
{
    // class that represents the points on a specific level.
    // Not to be confused with ISYBAU levels!
    public class LevelLine
    {
        // integer that represents what linerange the points have to be added to in the .066 format
        public int Level;
        // string that represents the name of the linerange
        public string Name;
        // Points of the given level
        public List<Point3d> Points;

        /// <summary>
        /// The name defaults to an empty string, so lines built from bare points still carry a
        /// non-null name when they are written out.
        /// </summary>
        public LevelLine(int level, List<Point3d> points)
            : this(level, "", points)
        {
        }

        public LevelLine(int level, string name, List<Point3d> points)
        {
            Level = level;
            // The list is stored by reference, not copied, so later edits by the caller show up in
            // this line.
            Points = points;
            Name = name;
        }
    }
}
