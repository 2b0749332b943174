using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Inventories.Damages;

namespace CadPlugin.Inventories.Drawers.DamageDescriptionAlignments
{
    /// <summary>
    /// Layout result for one station: the anchor position, the station distance and the damage
    /// texts placed around it. Texts starts empty and is filled by the aligner.
    /// </summary>
    class StationDamageDescriptionAligned
    {
        /// <summary>
        /// Winkel des Textes
        /// </summary>
        public virtual double AngleDeg { get; set; }

        /// <summary>
        /// Obere linke Ecke
        /// </summary>
        public virtual Point2d TopLeft { get; private set; }

        /// <summary>
        /// Untere linke Ecke
        /// </summary>
        public virtual Point2d BottomLeft { get; private set; }

        /// <summary>
        /// Position
        /// </summary>
        public PositionVector Position { get; private set; }


        /// <summary>
        /// This point is set from outside after construction; the constructor leaves it at its
        /// default value.
        /// </summary>
        public Point3d PositionTextMerge { get; set; }

        /// <summary>
        /// Alle Schadenstexte des Bereiches
        /// </summary>
        public virtual IList<SingleDescriptionPosition> Texts { get; private set; }

        /// <summary>
        /// Station
        /// </summary>
        public double Distance { get; private set; }

        /// <summary>
        /// Texts always starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public StationDamageDescriptionAligned(PositionVector p, double distance)
        {
            this.Texts = new List<SingleDescriptionPosition>();
            this.Position = p;
            this.Distance = distance;
        }
    }
}
