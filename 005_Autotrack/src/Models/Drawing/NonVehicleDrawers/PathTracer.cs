/*
 * Records the path of one vehicle point as a single growing polyline. Enqueue samples the position
 * source into a queue. Draw appends all queued points to the polyline, creating it on the trace
 * layer the first time, and then empties the queue. Delete erases the polyline and resets its id,
 * so the next Draw starts a new line. UpdateColor recolors the line in its own transaction.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using Color = Autodesk.AutoCAD.Colors.Color;
using Autotrack.Models.Drawing.NonVehicleDrawers;
using Autotrack.Models.Drawing.VehicleDrawers;

namespace Autotrack.Models.Drawing.NonVehicleDrawers
{
    public class PathTracer : NonVehicleDrawer
    {
        public PathTracer(Vehicle vehicle, IPositionSource position, Autodesk.AutoCAD.Colors.Color color = null) : base(vehicle)
        {
            this.color = color ?? Color.FromColor(System.Drawing.Color.OrangeRed);
            positionSource = position;
        }

        /// <summary>
        /// Only R, G and B are copied, so the media color's alpha is dropped.
        /// </summary>
        public PathTracer(Vehicle vehicle, IPositionSource position, System.Windows.Media.Color color) : 
            this(vehicle,position,Color.FromColor(System.Drawing.Color.FromArgb(color.R,color.G,color.B))) { }

        private ObjectId polylineId = ObjectId.Null;
        private Color color;
        private IPositionSource positionSource;
        private List<Point2d> queue { get; } = new List<Point2d>();

        /// <summary>
        /// Creates the polyline only while no id is stored; later calls reopen the same entity for
        /// write, so points accumulate on one line.
        /// </summary>
        private Polyline initialize(TransactionWrapper tw)
        {
            Polyline line = null;

            if (polylineId.IsNull)
            {
                line = tw.CreateEntity<Polyline>(getSettings().Layers.Trace);
                line.Color = color;

                polylineId = line.ObjectId;
            }
            else { line = tw.GetObjectWrite<Polyline>(polylineId); }

            return line;
        }


        public override void Enqueue()
        {
            var position = positionSource.GetPosition(Vehicle);
            queue.Add(position);
        }

        public override void Draw(TransactionWrapper tw)
        {
            var curve = initialize(tw);
            curve.AddPoints(queue);
            queue.Clear();
        }

        /// <summary>
        /// The new color is stored even when no polyline exists yet, so a line created later uses
        /// it.
        /// </summary>
        public virtual void UpdateColor(Document doc, System.Drawing.Color newColor)
        {
            color = Color.FromColor(newColor);

            if (!polylineId.IsNull)
            {
                using (var tw = doc.StartTransaction(true))
                {
                    Entity entity = tw.GetObjectWrite<Entity>(polylineId);
                    entity.Color = color;
                }
            }
        }

        public override void Delete(Document doc)
        {
            if (polylineId.IsNull) return;
            doc.Erase(polylineId);
            // Clearing the queue stops points sampled before deletion from being appended to the
            // next polyline.
            queue.Clear();
            polylineId = ObjectId.Null;
        }

        public override IEnumerable<ObjectId> GetObjectIds()
        {
            if (polylineId.IsNull) yield break;
            yield return polylineId;
        }

        public override void Dispose() { }
    }
}
