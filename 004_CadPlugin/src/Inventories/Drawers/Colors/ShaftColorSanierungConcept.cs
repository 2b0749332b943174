using Autodesk.AutoCAD.Colors;
using CadPlugin.Inventories.Colors;
using Isybau2015.Isybau2015.Colors;
using Color = Autodesk.AutoCAD.Colors.Color;

namespace CadPlugin.Inventories.Drawers.Colors
{
    /// <summary>
    /// Haltungs-Farbe nach Konzept, basierend auf Art der Maßnahme
    /// </summary>  
    class ShaftColorSanierungConcept : SewageObjectColor
    {
        /// <summary>
        /// Gibt die Farbe für das Bauwerk, optional bei vollfarbe die Farbe kleiner Sanierungsgrad
        /// </summary>
        /// <returns></returns>
        public override Autodesk.AutoCAD.Colors.Color GetObjectColor()
        {
            // Objects without rehabilitation data get the "no measure" colour.
            var colorMassnahme = ArtMassnahmeColors.NoMassnahmeColor;

            // obj must already have been set through SetSewageObject, or this line throws on a
            // null obj.
            if (obj.Abwasser.Sanierung != null)
                colorMassnahme = ArtMassnahmeColors.GetArtMassnahmeColor(obj.Abwasser.Sanierung.ArtMassnahme);

            return Color.FromColor(colorMassnahme);
        }
    }
}
