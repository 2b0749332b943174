/*
 * Shows a line from a vehicle point to the vehicle's turning pivot, kept as one Line entity whose
 * id the drawer stores. Draw creates the line on first use. On every call it then moves the ends
 * to the current point and pivot while the vehicle turns, or hides the line when it does not.
 * CloneEntities copies a visible line into a new entity that this drawer does not track.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using System.Collections.Generic;
using System.Drawing;
using Autotrack.Models;
using Autotrack.Models.Drawing.NonVehicleDrawers;
using Autotrack.Models.Drawing.VehicleDrawers;
using Color = Autodesk.AutoCAD.Colors.Color;


namespace Autotrack.Models.Drawing.NonVehicleDrawers
{
    public class PivotLineDrawer : NonVehicleDrawer, INonVehicleDrawerCloneable
    {
        private ObjectId lineId { get; set; }
        private IPositionSource positionSource { get; }
        private Color color { get; }

        public PivotLineDrawer(Vehicle vehicle, IPositionSource positionSource, Color color = null) : base(vehicle)
        {
            this.positionSource = positionSource;
            // A null color is allowed; the line then keeps the color it is created with.
            this.color = color;
        }

        private void Initialize(TransactionWrapper tw)
        {
            Line line = tw.CreateEntity<Line>(getSettings().Layers.Trace);
            if (color != null) line.Color = color;
            line.StartPoint = positionSource.GetPosition(Vehicle).GetAs3d();
            // PivotPoint.Value is read only while IsTurning. Otherwise the end stays at the origin
            // and the line is created hidden.
            line.EndPoint = new Point3d();
            if(Vehicle.IsTurning) line.EndPoint = Vehicle.Position.PivotPoint.Value.ToCADPoint().GetAs3d();
            line.Visible = Vehicle.IsTurning;

            lineId = line.ObjectId;
        }

        public override void Draw(TransactionWrapper tw)
        {
            // A freshly created line is reopened for write right away, so the same update below
            // applies to new and existing lines.
            if (lineId.IsNull) Initialize(tw);

            Line line = tw.GetObjectWrite<Line>(lineId);

            if (Vehicle.IsTurning)
            {
                line.Visible = true;
                line.StartPoint = positionSource.GetPosition(Vehicle).GetAs3d();
                line.EndPoint = Vehicle.Position.PivotPoint.Value.ToCADPoint().GetAs3d();
            }
            else line.Visible = false;
        }


        public override void Delete(Document document)
        {
            if (lineId.IsNull) return;
            document.Erase(lineId);
            // Resetting the id makes the next Draw create a new line instead of opening the erased
            // one.
            lineId = ObjectId.Null;
        }

        public override IEnumerable<ObjectId> GetObjectIds()
        {
            if (lineId.IsNull) yield break;
            yield return lineId;
        }

        public override void Dispose() { }

        /// <summary>
        /// Copies the current line into a new entity that is not tracked by this drawer. It
        /// requires that Draw has already created the line. A hidden line (the vehicle is not
        /// turning) is not copied.
        /// </summary>
        public IEnumerable<Entity> CloneEntities(TransactionWrapper tw)
        {
            var originalLine = tw.GetObjectRead<Line>(this.lineId);
            if (!originalLine.Visible) return new Line[0];
            var clonedLine = tw.CreateEntity<Line>();
            clonedLine.StartPoint = originalLine.StartPoint;
            clonedLine.EndPoint = originalLine.EndPoint;
            clonedLine.Color = originalLine.Color;
            // Returns the clone to read mode before it is handed to the caller.
            clonedLine.DowngradeOpen();

            return new Line[] { clonedLine };
        }
    }
}
