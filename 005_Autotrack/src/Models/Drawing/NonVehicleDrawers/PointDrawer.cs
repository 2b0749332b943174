/*
 * Marks sampled positions of one vehicle point as separate DBPoint entities. Enqueue stores each
 * position at z 0 in a queue. Draw turns every queued position into a point on the trace layer and
 * keeps its id, so Delete can erase them all and GetObjectIds can report them.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autotrack.Models.Drawing.NonVehicleDrawers;
using Autotrack.Models.Drawing.VehicleDrawers;
using Color = Autodesk.AutoCAD.Colors.Color;

namespace Autotrack.Models.Drawing.NonVehicleDrawers
{
    public class PointDrawer : NonVehicleDrawer
    {
        private IPositionSource position { get; }
        private Color color;
        private List<ObjectId> points = new List<ObjectId>();
        private List<Point3d> queue { get;  } = new List<Point3d>();


        public PointDrawer(Vehicle vehicle, IPositionSource p, System.Drawing.Color? color = null) : base(vehicle)
        {
            this.position = p;
            // Without a color, the points are drawn red.
            this.color = Color.FromColor(color ?? System.Drawing.Color.Red);
        }

        public override void Dispose() { }

        public override void Enqueue()
        {
            var position = this.position.GetPosition(Vehicle).GetAs3d(0);
            queue.Add(position);
        }

        public override void Draw(TransactionWrapper tw)
        {
            foreach (var position in queue)
            {
                var point = tw.CreateEntity<DBPoint>(getSettings().Layers.Trace);
                point.Position = position;
                point.Color = color;
                points.Add(point.ObjectId);
            }
            // Clearing the queue makes each sample produce exactly one point.
            queue.Clear();
        }

        public override void Delete(Document document)
        {
            // All points are erased in one call, and the id list is then emptied so later Draws
            // start fresh.
            document.Erase(points.ToArray());
            points.Clear();
        }

        public override IEnumerable<ObjectId> GetObjectIds()
        {
            // Returns the live list itself, so callers see ids that Draw adds later.
            return points;
        }
    }
}
