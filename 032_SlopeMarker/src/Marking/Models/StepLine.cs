/*
 * Records a drawn step line, whether it is short, and its distance.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Marking.Models;

internal class StepLine
{
    public Line LineId { get; set; }
    public bool IsShort { get; set; }
    public double Distance { get; set; }
}
