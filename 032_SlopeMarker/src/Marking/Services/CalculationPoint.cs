/*
 * Holds a point with the distance it was measured at and a list of free-text messages; AddMessage
 * returns the same instance, so messages can be chained onto a newly created point.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Services
{
    internal class CalculationPoint
    {
        public Point3d Point { get; }
        public double Distance { get; }
        public List<string> Messages { get; } = new List<string>();

        public CalculationPoint(Point3d point, double distance)
        {
            Point = point;
            Distance = distance;
        }

        public CalculationPoint AddMessage(string msg)
        {
            Messages.Add(msg);
            return this;
        }
    }
}
