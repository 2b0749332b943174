/*
 * Draws a circle showing the vehicle's current turning radius. The circle is created lazily on the
 * first Draw and centred on the position's pivot point, with a radius equal to the distance from
 * the pivot to the point supplied by the IPositionSource. It is hidden while the vehicle is not
 * turning. Delete erases it and resets the id, so the next Draw creates a new one.
 */
using System.Collections.Generic;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models.Drawing.NonVehicleDrawers
{
    public class TurnRadiusDrawer : NonVehicleDrawer
    {
        private ObjectId circleId { get; set; }

        private IPositionSource positionSource { get; }

        private Color color { get; }

        public TurnRadiusDrawer(Vehicle vehicle, IPositionSource positionSource, Color color = null) : base(vehicle)
        {
            this.positionSource = positionSource;
            // Without an explicit colour the circle is light gray.
            this.color = color ?? Color.FromColor(System.Drawing.Color.LightGray);
        }

        private void initialize(TransactionWrapper tw)
        {
            var circle = tw.CreateEntity<Circle>(getSettings().Layers.Trace);
            if (color != null)
                circle.Color = color;

            circle.Center = new Point3d();
            if (Vehicle.IsTurning)
            {
                // PivotPoint is read only while IsTurning, where it is expected to have a value.
                circle.Center = Vehicle.Position.PivotPoint.Value.ToCADPoint().GetAs3d();
                var center = circle.Center;
                var rad = center.GetVectorTo(positionSource.GetPosition(Vehicle).To3d()).Length;
                // The radius is assigned only above a tiny threshold, so a pivot that coincides
                // with the tracked point never sets a zero radius and the previous radius stays.
                if (rad > 0.000000001)
                    circle.Radius = rad;
            }
            circle.Visible = Vehicle.IsTurning;
            circleId = circle.ObjectId;
        }

        public override void Draw(TransactionWrapper tw)
        {
            if (circleId.IsNull)
                initialize(tw);

            var circle = tw.GetObjectWrite<Circle>(circleId);
            if (Vehicle.IsTurning)
            {
                circle.Visible = true;
                circle.Center = Vehicle.Position.PivotPoint.Value.ToCADPoint().GetAs3d();
                var rad = circle.Center.GetVectorTo(positionSource.GetPosition(Vehicle).To3d()).Length;
                if (rad > 0.000000001)
                    circle.Radius = rad;
            }
            else circle.Visible = false;
        }

        public override IEnumerable<ObjectId> GetObjectIds()
        {
            if (circleId.IsNull)
                yield break;
            yield return circleId;
        }

        public override void Delete(Document document)
        {
            if (circleId.IsNull)
                return;
            document.Erase(circleId);
            circleId = ObjectId.Null;
        }

        public override void Dispose() { }
    }
}
