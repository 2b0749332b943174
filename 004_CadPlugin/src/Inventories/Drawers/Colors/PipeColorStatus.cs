/*
 * Chooses a pipe's colour from the Status of its Abwasser record. Status 0 follows the
 * Entwaesserungsart, 1 gets a fixed RGB colour, 3, 4 and 6 get light grey, and any other value
 * gets black. SetSewageObject must run before GetObjectColor, because obj is read here and a
 * missing object would throw.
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
    class PipeColorStatus : SewageObjectColor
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
                case 1:  // Wiederherzustellen
                    color = Color.FromRgb(204, 51, 0);
                    break;
                case 3:  // Stillgelegt
                case 4:  // Fiktiv
                case 6:  // Entwurf
                    color = Color.FromColor(System.Drawing.Color.LightGray);
                    break;
                // Every unlisted status, such as 2 or 5, ends here, so the null start value is
                // never returned.
                default:
                    color = Color.FromColorIndex(ColorMethod.ByColor, (short)ColorIndex.BLACK);
                    break;
            }

            return color;
        }
    }
}
