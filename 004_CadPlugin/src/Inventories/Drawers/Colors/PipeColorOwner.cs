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
    class PipeColorOwner : SewageObjectColor
    {
        /// <summary>
        /// Gibt die Farbe für die Haltung, optional bei vollfarbe die Farbe kleiner Sanierungsgrad
        /// </summary>
        /// <returns></returns>
        public override Autodesk.AutoCAD.Colors.Color GetObjectColor()
        {
            Color color;
            var owner = SewageObjectHelpers.GetOwner(obj.Abwasser);

            // The owner test is exact and case sensitive; only "K" gets the drainage type colour.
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
