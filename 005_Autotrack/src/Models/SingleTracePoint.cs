using Autodesk.AutoCAD.ApplicationServices;
using Autotrack.Models.Drawing;
using Autotrack.Models.VehicleBuilders;
using MyUtilities.Geometry;

namespace Autotrack.Models
{
    /// <summary>
    /// A trace point: a point fixed on one unit of the vehicle (Position from its front point),
    /// whose path is drawn while driving.
    /// </summary>
    public class SingleTracePoint
    {
        public Document Document { get; }
        public string Name { get; set; }
        public BuilderBase Builder { get; set; }
        public Vector2d Position { get; set; }
        public int VehicleIndex { get; set; }
        public System.Windows.Media.Color Color { get; set; }
        public System.Windows.Media.Brush Brush { get; set; }
        public Drawer Drawer { get; set; }

        public SingleTracePoint(Document doc)
        {
            Document = doc;
        }
    }
}
