/*
 * Pairs a point with a distance and an open list of diagnostic messages.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Models.Calculations
{
    class CalculationPoint
    {
        public Point3d Point { get; }

        public double Distance { get; }

        public List<string> Messages { get; } = new List<string>();

        public CalculationPoint(Point3d point, double distance)
        {
            this.Point = point;
            this.Distance = distance;
        }

        /// <summary>
        /// Returns the same instance, so a message can be chained straight after construction.
        /// </summary>
        public CalculationPoint AddMessage(string msg)
        {
            Messages.Add(msg);
            return this;
        }
    }
}
