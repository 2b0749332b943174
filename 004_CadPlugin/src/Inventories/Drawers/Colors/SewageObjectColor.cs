using Autodesk.AutoCAD.Colors;

namespace CadPlugin.Inventories.Drawers.Colors
{
    /// <summary>
    /// Base-Klasse für die Farbe der Haltung
    /// </summary>
    abstract class SewageObjectColor : ColorBase
    {
        /// <summary>
        /// Farbe der Haltung
        /// </summary>
        /// <returns></returns>
        public abstract Color GetObjectColor();
    }
}
