/*
 * Draws the vehicle's bicycle model as line segments from the front point to the rear Ackermann
 * point. Enqueue captures one segment per call without touching the drawing. Draw turns every
 * queued pair into a Line on the trace layer, remembers its id and empties the queue, so each pair
 * is drawn once. Delete erases all drawn lines.
 */
using System;
using System.Collections.Generic;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models.Drawing.NonVehicleDrawers
{
    public class VehicleBicycleModel : NonVehicleDrawer
    {
        private List<ObjectId> objects = new List<ObjectId>();


        private List<Tuple<Point3d, Point3d>> queue { get; } = new List<Tuple<Point3d, Point3d>>();

        public VehicleBicycleModel(Vehicle vehicle) : base(vehicle)
        {
        }

        public override void Enqueue()
        {
            var p1 = Vehicle.Position.FrontPoint.ToCADPoint().GetAs3d();
            var p2 = Vehicle.Position.RearAckermannPoint.ToCADPoint().GetAs3d();
            queue.Add(new Tuple<Point3d, Point3d>(p1, p2));
        }

        public override void Draw(TransactionWrapper tw)
        {
            foreach (var tpl in queue)
            {
                var line = tw.CreateEntity<Line>(getSettings().Layers.Trace);
                line.StartPoint = tpl.Item1;
                line.EndPoint = tpl.Item2;
                objects.Add(line.Id);
            }
            queue.Clear();
        }

        public override void Delete(Document document)
        {
            document.Erase(objects.ToArray());
            objects.Clear();
        }

        /// <summary>
        /// Returns the live list, not a snapshot.
        /// </summary>
        public override IEnumerable<ObjectId> GetObjectIds() => objects;

        public override void Dispose() { }
    }
}
