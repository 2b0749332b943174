/*
 * Gives every structure one fixed colour, the BLACK entry of the AutoCAD colour index, whatever
 * object was passed to SetSewageObject.
 */
using Autodesk.AutoCAD.Colors;
using CadPlugin.Inventories.Colors;
using Isybau2015.Isybau2015.Colors;

namespace CadPlugin.Inventories.Drawers.Colors
{
    /// <summary>
    /// Standardfarbe des Bauwerks
    /// </summary>
    class DefaultColor : SewageObjectColor
    {
        /// <summary>
        /// Farbe des Bauwerks
        /// </summary>
        /// <returns></returns>
        public override Autodesk.AutoCAD.Colors.Color GetObjectColor()
        {
            // ColorMethod.ByColor makes the colour belong to the entity itself, not taken from its
            // layer or block.
            return Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, (short)ColorIndex.BLACK);
        }
    }
}
