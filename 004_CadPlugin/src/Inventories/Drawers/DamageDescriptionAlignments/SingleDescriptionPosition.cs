using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Inventories.Damages;

namespace CadPlugin.Inventories.Drawers.DamageDescriptionAlignments
{
    /// <summary>
    /// Objekt für eine einzelne Schadensbeschreibung
    /// </summary>
    class SingleDescriptionPosition
    {
        /// <summary>
        /// Position des Schadens: stark ausgerichtet!
        /// </summary>
        public virtual Point3d Position { get; set; }

        /// <summary>
        /// Text des Schadens
        /// </summary>
        public virtual string Text { get; set; }

        /// <summary>
        /// Schadensklasse für Farbe
        /// </summary>
        public DamageClass DamageClass { get; set; }

        /// <summary>
        /// Textabstand vom Mittelpunkt
        /// </summary>
        public double MiddleTextDistance { get; set; }

        /// <summary>
        /// Farbe des Textes
        /// </summary>
        public Color TextColor { get; set; }

        /// <summary>
        /// Winkel des Textes in rad
        /// </summary>
        public double RotationRad { get; set; }

        /// <summary>
        /// Winkel des Textes in degree
        /// </summary>
        public double RotationDeg
        {
            get
            {
                // For example, π/2 rad gives 90°.
                return this.RotationRad * 180.0 / System.Math.PI;
            }
            set
            {
                // Only RotationRad is stored; setting the degree value overwrites it.
                this.RotationRad = ((value) * System.Math.PI / 180.0);
            }
        }
    }
}
