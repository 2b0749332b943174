/*
 * Chooses the drawing color for a pipe or shaft from layout settings. A custom color source always
 * uses the fixed colors in the settings.
 */
using CadPlugin.RenlaTro.SewageElements;
using SewageUtilities.Helpers;
using Autodesk.AutoCAD.Colors;

namespace BrameFen.CADModels.Layouts
{
    internal class LayoutColorSource
    {
        public ILayoutSettings Settings { get; }

        public LayoutColorSource(ILayoutSettings settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// A custom source, or a null pipe, gives the settings' pipe color. Otherwise the color
        /// follows the pipe's Entwaesserungsart through SewageColorsDefinitions.
        /// </summary>
        public Color GetColor(Pipe pipe)
        {
            //Entwaesserungsart
            if (Settings.ColorSource == SewageColorSource.Custom || pipe == null)
                return Settings.Colors.PipeColor;

            return SewageColorsDefinitions.GetEntwaesserungsartColor(pipe.Entwaesserungsart);
        }

        /// <summary>
        /// Outside the custom source, every non-null shaft is drawn black.
        /// </summary>
        public Color GetColor(Shaft shaft)
        {
            if (Settings.ColorSource == SewageColorSource.Custom || shaft == null)
                return Settings.Colors.ShaftColor;

            return Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Black);
        }
    }
}
