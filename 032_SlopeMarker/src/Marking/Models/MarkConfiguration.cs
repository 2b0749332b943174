/*
 * Settings for marking: short-line layer, step, width scale, colour and a diagnostic switch.
 */
using System.Drawing;

namespace SlopeMarker.Marking.Models;

internal class MarkConfiguration
{
    public string LayerShortLine { get; set; } = "123_ShortLine";
    public double Step { get; set; } = 1.0;
    public double ShortLineWidthScale { get; set; } = 0.5;
    public bool Diagnosing { get; set; } = false;
    public Color ShortLineColor { get; set; } = Color.Black;
}
