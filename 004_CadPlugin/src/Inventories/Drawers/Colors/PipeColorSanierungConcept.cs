using Autodesk.AutoCAD.Colors;
using CadPlugin.Inventories.Colors;
using Isybau2015.Isybau2015.Colors;
using Color = Autodesk.AutoCAD.Colors.Color;

namespace CadPlugin.Inventories.Drawers.Colors
{
    /// <summary>
    /// Haltungs-Farbe nach Konzept, basierend auf Art der Maßnahme
    /// </summary>
    class PipeColorSanierungConcept : SewageObjectColor
    {
        /// <summary>
        /// Gibt die Farbe für die Haltung, optional bei vollfarbe die Farbe kleiner Sanierungsgrad
        /// </summary>
        /// <returns></returns>
        public override Autodesk.AutoCAD.Colors.Color GetObjectColor()
        {
            // Pipes without rehabilitation data fall back to the "no measure" colour.
            var colorMassnahme = ArtMassnahmeColors.NoMassnahmeColor;

            // Depends on SetSewageObject having been called before, so that obj is set.
            if (obj.Abwasser.Sanierung != null)
                colorMassnahme = ArtMassnahmeColors.GetArtMassnahmeColor(obj.Abwasser.Sanierung.ArtMassnahme);

            return Color.FromColor(colorMassnahme);
        }
    }
}
