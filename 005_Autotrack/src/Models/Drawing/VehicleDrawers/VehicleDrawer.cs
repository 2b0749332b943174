/*
 * Draws a vehicle body: a closed polyline chassis, an optional hatch bound to it, optional attach
 * markers, and the front and rear axles with their wheels. Subclasses call InitializeChasis,
 * drawOrUpdateAttach and DrawWheels inside an open transaction. AlignToNewPosition then carries
 * the drawn entities from the stored CurrentPosition and CurrentDirection to the vehicle's new
 * front point and direction, and stores that pose. Delete erases every entity, resets the ids and
 * the pose, and deletes the axles, so the next draw rebuilds from scratch.
 */
using Ninject;
using Autotrack.Models.Drawing.VehicleDrawers.Parts;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autotrack.Models.Drawing.VehicleDrawers
{
    public abstract class VehicleDrawer : Drawer
    {
        /// <summary>
        /// The pose the drawn entities currently have; AlignToNewPosition moves entities away from
        /// it and then overwrites it.
        /// </summary>
        public Point2d CurrentPosition { get; protected set; }
        public Vector2d CurrentDirection { get; protected set; } = Vector2d.YAxis;
        public bool DrawRearAttachPoint { get; }
        protected ObjectId chasisId { get; set; }
        protected ObjectId rearAttachId { get; set; }
        protected ObjectId frontAttachId { get; set; }
        protected ObjectId rearAttachCircleId { get; set; }
        private ObjectId hatchId { get; set; }
        private List<Axle> FrontAxles { get; } = new List<Axle>();
        private List<Axle> RearAxles { get; } = new List<Axle>();
        /// <summary>
        /// Defaults until AssignColor replaces them; colors are read only when the chassis and
        /// hatch are created.
        /// </summary>
        private System.Drawing.Color hatchColor = System.Drawing.Color.LightGray;
        private System.Drawing.Color chasisColor = System.Drawing.Color.Black;
        protected VehicleDrawer(Vehicle vehicle, bool drawRearAttachPoint = false) : base(vehicle)
        {
            DrawRearAttachPoint = drawRearAttachPoint;
        }

        public void AssignColor(VehicleColor color, int vehicleIndex, int totalVehicles)
        {
            // The hatch color can differ by the vehicle's index among all vehicles, while the
            // chassis color is shared.
            hatchColor = color.GetForVehicleIndex(vehicleIndex, totalVehicles);
            chasisColor = color.ChasisColor;
        }
        public void SetChasisHatchColorIndex(Document doc, int index = 0x100)
        {
            // Does nothing while no hatch exists, as with fill type None or before the chassis is
            // drawn; otherwise it opens its own transaction on the document.
            if (hatchId.IsNull)
                return;

            using var tw = doc.StartTransaction(true);
            var hatch = tw.GetObjectWrite<Entity>(hatchId, false);
            hatch.ColorIndex = index;
        }

        protected void InitializeChasis(TransactionWrapper tw)
        {
            // Runs once: an existing chassis id makes later calls do nothing until Delete resets
            // it.
            if (!chasisId.IsNull)
                return;

            var leftPoints = Vehicle.Geometry.GetPoints(VehicleBuilders.Side.Left);
            var rightPoints = Vehicle.Geometry.GetPoints(VehicleBuilders.Side.Right);

            var chasis = tw.CreateEntity<Polyline>(getSettings().Layers.Vehicle);
            chasis.Closed = true;
            // The outline goes along the left side and back along the right, e.g. L1 L2 L3 then R3
            // R2 R1, and Closed joins R1 to L1, giving one loop that does not cross itself.
            var points = leftPoints.Concat(rightPoints.Reverse());
            chasis.AddPoints(points.Select(x => x.ToCADPoint()).ToArray());
            chasis.Color = Color.FromColor(chasisColor);
            chasisId = chasis.ObjectId;

            CreateHatch(tw, chasis);

            // Moving the hatch to the bottom of the model space draw order keeps it under other
            // entities such as the outline and the wheels.
            if (!hatchId.IsNull)
            {
                var drawOrderTable = tw.GetObjectWrite<DrawOrderTable>(tw.ModelSpace.DrawOrderTableId, false);
                var collection = new ObjectIdCollection(new[] { hatchId });
                drawOrderTable.MoveToBottom(collection);
            }
        }
        protected void CreateHatch(TransactionWrapper tw, Polyline chasis)
        {
            var settings = myPlugin.DI.Get<GlobalSettings>();
            // With fill type None no hatch is made and hatchId stays null, which the other methods
            // check.
            if (settings.FillType != VehicleFillType.None)
            {
                var hatch = tw.CreateEntity<Hatch>(settings.Layers.Vehicle);
                switch (settings.FillType)
                {
                    case VehicleFillType.CustomHatch:
                        // A user-defined pattern of lines at 45 degrees, 0.5 apart, doubled into a
                        // crosshatch.
                        hatch.SetHatchPattern(HatchPatternType.UserDefined, "_U");
                        hatch.PatternAngle = Math.PI / 4;
                        hatch.PatternScale = 1;
                        hatch.PatternDouble = true;
                        hatch.PatternSpace = 0.5;
                        break;

                    case VehicleFillType.SolidHatch:
                        hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                        break;
                }
                hatch.Associative = true;
                // The chassis polyline is the hatch's only boundary loop.
                hatch.AppendLoop(HatchLoopTypes.Default, new ObjectIdCollection(new[] { chasis.Id }));

                hatch.Color = Color.FromColor(hatchColor);

                hatch.EvaluateHatch(true);
                
                hatchId = hatch.Id;
            }
        }

        public void DrawWheels(TransactionWrapper tw)
        {
            foreach (var axle in FrontAxles)
                axle.Draw(tw);
            foreach (var axle in RearAxles)
                axle.Draw(tw);
        }

        public override IEnumerable<ObjectId> GetObjectIds()
        {
            var list = new List<ObjectId>()
            {
                rearAttachId,
                rearAttachCircleId,
                chasisId
            };
            if (!hatchId.IsNull)
                list.Add(hatchId);
            if (!frontAttachId.IsNull)
                list.Add(frontAttachId);

            foreach (var axle in FrontAxles)
                list.AddRange(axle.GetObjectIds());
            foreach (var axle in RearAxles)
                list.AddRange(axle.GetObjectIds());

            // Ids still null, such as attach entities never created, are filtered out along with
            // any empty axle results.
            return list.Where(x => !x.IsNull).ToList();
        }
        public void AddFrontAxle(double frontDistance)
        {
            var axle = new Axle(Vehicle, AxleWheelSetup.FrontSingleSteer, frontDistance);
            FrontAxles.Add(axle);
        }
        /// <summary>
        /// Only drops the axles from the list; nothing is erased or disposed here.
        /// </summary>
        public void ClearFrontAxles()
        {
            FrontAxles.Clear();
        }
        public void AddRearAxleSteerable(double rearDistance)
        {
            var axle = new Axle(Vehicle, AxleWheelSetup.RearSingleSteer, rearDistance);
            RearAxles.Add(axle);
        }
        public void AddRearAxle(double rearDistance, bool doubleWheels = false)
        {
            Axle axle;
            if (doubleWheels)
                axle = new Axle(Vehicle, AxleWheelSetup.RearDouble, rearDistance);
            else
                axle = new Axle(Vehicle, AxleWheelSetup.RearSingle, rearDistance);

            RearAxles.Add(axle);
        }
        public void ClearRearAxles()
        {
            RearAxles.Clear();
        }

        public void AlignToNewPosition(TransactionWrapper tw, params ObjectId[] ids)
        {
            var dAng = CurrentDirection.FromCADVector().GetAngleRad(Vehicle.Position.Direction);
            var rotationMatrix = Matrix3d.Rotation(dAng, Vector3d.ZAxis, CurrentPosition.GetAs3d(0d));
            var vector = CurrentPosition.GetVectorTo(Vehicle.Position.FrontPoint.ToCADPoint());
            // PreMultiplyBy applies the displacement after the rotation. Entities first turn about
            // the old position by the angle between the old and new directions, then shift from
            // the old position to the new front point; an old position (0,0) and a new front point
            // (10,0) give a shift of (10,0) after the turn.
            rotationMatrix = rotationMatrix.PreMultiplyBy(Matrix3d.Displacement(vector.To3d(0d)));
            var idList = new List<ObjectId>(ids);
            if (!hatchId.IsNull)
                idList.Add(hatchId);

            foreach (var id in idList)
            {
                var obj = tw.GetObjectWrite<Entity>(id, false);
                obj.TransformBy(rotationMatrix);
            }

            // Storing the new pose makes the next call move the entities relative to this one.
            CurrentPosition = Vehicle.Position.FrontPoint.ToCADPoint();
            CurrentDirection = Vehicle.Position.Direction.ToCADVector();
        }

        protected virtual void drawOrUpdateAttach(TransactionWrapper tw)
        {
            if (!DrawRearAttachPoint)
                return;

            Line line;
            if (rearAttachId.IsNull)
            {
                var attach = tw.CreateEntity<Line>(getSettings().Layers.Vehicle);
                attach.StartPoint = Vehicle.Position.RearPoint.ToCADPoint().To3d(0d);
                attach.EndPoint = Vehicle.Position.RearPoint.ToCADPoint().GetAs3d(0.1);
                rearAttachId = attach.ObjectId;

                var rearAttachCircle = tw.CreateEntity<Circle>(getSettings().Layers.Vehicle);
                rearAttachCircle.Center = attach.StartPoint;
                rearAttachCircle.Diameter = 0.15;
                rearAttachCircleId = rearAttachCircle.Id;
            }
            // A negative FrontLength adds a front attach line whose two ends are both set to the
            // front point, so it has zero length; the starting coordinates at creation are
            // replaced right away.
            if (Vehicle.Dimensions.FrontLength < 0)
            {
                Line front = null;
                if (frontAttachId.IsNull)
                {
                    front = tw.CreateEntity<Line>(getSettings().Layers.Vehicle);
                    front.StartPoint = new Point3d();
                    front.EndPoint = new Point3d(1, 0, 0);
                    frontAttachId = front.Id;
                }
                else
                    front = tw.GetObjectWrite<Line>(frontAttachId, false);

                front.StartPoint = Vehicle.Position.FrontPoint.GetAsPoint3d().ToCADPoint();
                front.EndPoint = Vehicle.Position.FrontPoint.GetAsPoint3d().ToCADPoint();
            }

            line = tw.GetObjectWrite<Line>(rearAttachId, false);
            line.StartPoint = Vehicle.Position.RearPoint.ToCADPoint().To3d(0d);
            // The rear attach line runs from the rear point along the vehicle direction for
            // RearAttachDistance, ending at z 0.1. For example, rear point (0,-5), direction (0,1)
            // and distance 1 give an end at (0,-4), where the circle is then centered.
            var distance = Vehicle.Position.Direction.GetUnitVector() * Vehicle.Dimensions.RearAttachDistance;
            line.EndPoint = Vehicle.Position.RearPoint.Add(distance).ToCADPoint().To3d(0.1);
            var c = tw.GetObjectWrite<Circle>(rearAttachCircleId, false);
            c.Center = line.EndPoint;
        }
        public override void Delete(Document doc)
        {
            // frontAttachId is erased and reset, like the other ids.
            doc.Erase(new[] { rearAttachId, rearAttachCircleId, chasisId, hatchId, frontAttachId });
            frontAttachId = ObjectId.Null;
            CurrentPosition = new Point2d();
            CurrentDirection = Vector2d.YAxis;
            rearAttachId = ObjectId.Null;
            rearAttachCircleId = ObjectId.Null;
            hatchId = ObjectId.Null;
            chasisId = ObjectId.Null;
            // Deleting the axles clears their wheels so the next DrawWheels rebuilds them; the
            // axle lists themselves are kept.
            foreach (var axle in FrontAxles)
                axle.Delete(doc);
            foreach (var axle in RearAxles)
                axle.Delete(doc);
        }

        public override void Dispose()
        {
        }
    }
}
