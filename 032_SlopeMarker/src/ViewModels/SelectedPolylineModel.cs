/*
 * Pairs a polyline's object ID with a length value.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.ViewModels
{
    internal class SelectedPolylineModel
    {
        public double Length { get; set; }
        public ObjectId PolylineId { get; set; }
    }
}
