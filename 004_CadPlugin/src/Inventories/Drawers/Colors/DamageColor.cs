using Autodesk.AutoCAD.Colors;
using CadPlugin.Inventories.Colors;
using Isybau2015.Isybau2015.Colors;

namespace CadPlugin.Inventories.Drawers.Colors
{
    /// <summary>
    /// Angabe der Farben für die Schadens-Klassen
    /// </summary>
    class DamageColor : ColorBase
    {
        /// <summary>
        /// Farbe einer bestimmten Schadens-Klasse
        /// </summary>
        /// <param name="dg">Schadens-Klasse</param>
        /// <returns></returns>
        public virtual Color GetDamageColor(DamageClass dg)
        {
            // default colors
            return ColorAssociations.GetDamageClassColor(dg);
        }
    }
}
