using Autodesk.AutoCAD.Colors;
using CadPlugin.Inventories.Colors;
using CadPlugin.Common;
using Isybau2015.Isybau2015.Colors;
using Color = Autodesk.AutoCAD.Colors.Color;

namespace CadPlugin.Inventories.Drawers.Colors
{
    /// <summary>
    /// Haltungs-Farbe nach Eigentümer
    /// </summary>
    class ShaftColorOwner : SewageObjectColor
    {
        /// <summary>
        /// Gibt die Farbe für die Haltung, optional bei vollfarbe die Farbe kleiner Sanierungsgrad
        /// </summary>
        /// <returns></returns>
        public override Autodesk.AutoCAD.Colors.Color GetObjectColor()
        {
            Color color;
            var owner = SewageObjectHelpers.GetOwner(obj.Abwasser);

            // Only owner "K" is coloured by drainage type; every other value, null included, is
            // grey.
            if (owner == "K")
            {
                color = ColorAssociations.GetEntwaesserungColor(obj.Abwasser.Entwaesserungsart);
            }
            else
                color = Color.FromColor(System.Drawing.Color.Gray);

            return color;
        }
    }
}
