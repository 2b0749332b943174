/*
 * Maps a CutFill value to a drawing color: Cut gets brown and every other value gets dark green.
 */
using SlopeMarker.Markings.Models;
using Autodesk.AutoCAD.Colors;

namespace SlopeMarker.ViewModels
{
    internal class CutFillColorSource
    {
        /// <summary>
        /// These are public static fields, so a change to them affects all later GetColor calls.
        /// </summary>
        public static Color CutColor = Color.FromColor(System.Drawing.Color.Brown);
        public static Color FillColor = Color.FromColor(System.Drawing.Color.DarkGreen);

        public static Color GetColor(CutFill type)
        {
            return type == CutFill.Cut ? CutColor : FillColor;
        }
    }
}
