/*
 * Carries the settings for one drawing run: the step handed to the intersection calculation,
 * whether diagnostics are drawn, and the layer, width scale and color used for short lines.
 */
using System.Drawing;

namespace SlopeMarker.Markings.Models
{
    public class PathConfig
    {
        public PathSectionSide ReferentSide { get; set; }

        public double LineStep { get; set; } = 1;
        public bool DrawDiagnostics { get; set; } = false;

        public string LayerShortLine { get; set; } = "123_ShortLine";
        public double ShortLineWidthScale { get; set; } = 0.5;
        public Color ShortLineColor { get; set; } = Color.Black;
    }
}
