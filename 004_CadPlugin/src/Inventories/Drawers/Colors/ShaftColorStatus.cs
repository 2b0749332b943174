/*
 * Chooses a shaft's colour from the Status of its Abwasser record: 0 follows the
 * Entwaesserungsart, 3 gets light grey, and all other values get black. Unlike the pipe variant,
 * statuses 1, 4 and 6 also end up black. SetSewageObject must run first.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using ACAD = Autodesk.AutoCAD;
using CadPlugin.Inventories.Colors;
using CadPlugin.Common;
using Isybau2015.Isybau2015.Colors;

namespace CadPlugin.Inventories.Drawers.Colors
{
    class ShaftColorStatus : SewageObjectColor
    {
        /// <summary>
        /// Gibt die Farbe für die Haltung
        /// </summary>
        /// <returns></returns>
        public override Autodesk.AutoCAD.Colors.Color GetObjectColor()
        {
            Color color = null;

            switch (obj.Abwasser.Status)
            {
                // Vorhanden: nach Entwässerungsart
                case 0:
                    color = ColorAssociations.GetEntwaesserungColor(obj.Abwasser.Entwaesserungsart);
                    break;
                case 3:  // Stillgelegt
                    color = Color.FromColor(System.Drawing.Color.LightGray);
                    break;
                // The default covers every other status, so the null start value is never
                // returned.
                default:
                    color = Color.FromColorIndex(ColorMethod.ByColor, (short)ColorIndex.BLACK);
                    break;
            }

            return color;
        }
    }
}
