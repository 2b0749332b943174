/*
 * Draws one tire as a closed outline, with a hatch fill when the fill type is not None, and moves
 * it step by step each time the vehicle is redrawn. The first Draw call runs Initialize, which
 * centres the tire on the vehicle position plus the position source's offset, pointing along +Y.
 * Later Draw calls build one transform from the stored CurrentPosition and CurrentDirection to the
 * new ones, apply it to the outline and the hatch, and then store the new values. Delete clears
 * the ids, so the next Draw builds the tire again.
 */
using Autotrack.Config.Global;
using Autotrack.Models.Drawing;
using CadPlugin.Common;
using Ninject;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using MyUtilities.Geometry;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Vector2d = Autodesk.AutoCAD.Geometry.Vector2d;
using Matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;

namespace Autotrack.Models.Drawing.VehicleDrawers.Parts {
    public class Wheel : Drawer {

        /// <summary>
        /// Null until the first Draw; Draw and GetObjectIds use it to tell whether the tire exists
        /// yet.
        /// </summary>
        private ObjectId polylineId;
        /// <summary>
        /// Stays null when the fill type is None, so the hatch steps in Draw and GetObjectIds are
        /// skipped.
        /// </summary>
        private ObjectId hatchId;

        /// <summary>
        /// Draw moves the tire by the difference from this position and CurrentDirection, so both
        /// must match what the entities show.
        /// </summary>
        public Point2d CurrentPosition { get; private set; }
        public Vector2d CurrentDirection { get; private set; }
        public WheelSide Side { get; }

        protected IPositionSource positionSource { get; }

        public Wheel(Vehicle vehicle, IPositionSource source, WheelSide side) : base(vehicle) {
            this.positionSource = source;
            this.Side = side;
        }

        private void Initialize(TransactionWrapper tw) {
            var polyline = tw.CreateEntity<Polyline>(getSettings().Layers.Vehicle);
            polyline.Closed = true;

            double length = 0;
            double width = 0;

            // A side other than Front or Rear leaves both sizes at zero.
            switch (Side) {
                case WheelSide.Front:
                    length = this.Vehicle.Dimensions.FrontTireLength;
                    width = this.Vehicle.Dimensions.FrontTireWidth;
                    break;
                case WheelSide.Rear:
                    length = this.Vehicle.Dimensions.RearTireLength;
                    width = this.Vehicle.Dimensions.RearTireWidth;
                    break;
                default:
                    break;
            }

            MyUtilities.Geometry.Point2d position = this.Vehicle.Position.Position.Add(positionSource.Offset.FromCADVector());
            var axisVector = Vector2d.XAxis.MultiplyBy(width);

            var points = new List<PolylineVertex<Point2d>>();
            // The outline is built around the origin. For width 0.3 and length 1.0 the corners are
            // (-0.15,-0.5), (-0.15,0.5), (0.15,0.5) and (0.15,-0.5).
            var point = new Point2d(-(width / 2), -(length / 2));

            points.Add(new PolylineVertex<Point2d>(point));
            point = point.Add(Vector2d.YAxis.MultiplyBy(length));
            points.Add(new PolylineVertex<Point2d>(point, -0.3));
            point = point.Add(axisVector);
            points.Add(new PolylineVertex<Point2d>(point));
            point = point.Add(Vector2d.YAxis.MultiplyBy(-length));
            points.Add(new PolylineVertex<Point2d>(point));

            polyline.AddPoints(points.ToArray());

            // One displacement moves the centred outline into place. It lies along +Y, which is
            // why CurrentDirection starts as YAxis.
            var matrix = Matrix3d.Displacement(position.GetAsVector().ToCADVector().To3d());
            polyline.TransformBy(matrix);

            this.CurrentPosition = position.ToCADPoint();
            CurrentDirection = Vector2d.YAxis;

            this.polylineId = polyline.ObjectId;

            var settings = myPlugin.DI.Get<GlobalSettings>();
            // The outline gets the tire colour only when a fill is drawn.
            if (settings.FillType != VehicleFillType.None) {
                polyline.Color = Color.FromColor(settings.ColorSettings.TireColor);

                var hatch = tw.CreateEntity<Hatch>(settings.Layers.Vehicle);

                // Only the two hatch types set the pattern: lines at a right angle, 0.05 apart.
                // Any other non-None value keeps the hatch's default pattern.
                switch (settings.FillType) {
                    case VehicleFillType.CustomHatch:
                    case VehicleFillType.SolidHatch:
                        hatch.SetHatchPattern(HatchPatternType.UserDefined, "_U");
                        hatch.PatternAngle = (System.Math.PI / 2);
                        hatch.PatternScale = 1;
                        hatch.PatternDouble = false;
                        hatch.PatternSpace = 0.05;
                        break;

                    case VehicleFillType.None:
                    default:
                        break;
                }

                // The outline is the hatch's single, associative boundary loop, and the hatch is
                // evaluated only after that loop is added.
                hatch.Associative = true;
                hatch.AppendLoop(HatchLoopTypes.Default, new ObjectIdCollection([polyline.Id]));
                hatch.Color = Color.FromColor(settings.ColorSettings.TireHatchColor);
                hatch.EvaluateHatch(true);

                this.hatchId = hatch.Id;
            }
        }

        /// <summary>
        /// Gives the direction the tire should face after this Draw; by default this is the
        /// vehicle's own direction.
        /// </summary>
        protected virtual Vector2d GetNewDirection() {
            return this.Vehicle.Position.Direction.ToCADVector();
        }

        public override void Draw(TransactionWrapper tw) {
            if (this.polylineId.IsNull) {
                Initialize(tw);
            }

            Point2d newPosition = positionSource.GetPosition(Vehicle);
            Vector2d displacement = CurrentPosition.GetVectorTo(newPosition);
            // The rotation about the old centre is post-multiplied, so it acts before the
            // displacement: the tire turns in place and then moves to newPosition.
            Matrix3d matrix = Matrix3d.Displacement(displacement.To3d());

            var newDirection = GetNewDirection();
            double angle = CurrentDirection.FromCADVector().GetAngleRad(newDirection.FromCADVector());
            matrix = matrix.PostMultiplyBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, CurrentPosition.To3d()));

            var polyline = tw.GetObjectWrite<Polyline>(polylineId);
            polyline.TransformBy(matrix);
            polyline.DowngradeOpen();

            // The hatch gets the same matrix so it stays on its outline.
            if (!hatchId.IsNull) {
                var hatch = tw.GetObjectWrite<Hatch>(hatchId);
                hatch.TransformBy(matrix);
                hatch.DowngradeOpen();
            }

            // Storing the new state makes the next call's transform relative to this one.
            this.CurrentPosition = newPosition;
            CurrentDirection = newDirection;
        }

        public override IEnumerable<ObjectId> GetObjectIds() {
            // Yields nothing before the first Draw, and yields the hatch id only when a hatch was
            // created.
            if (polylineId.IsNull) yield break;

            yield return polylineId;
            if (!hatchId.IsNull) yield return hatchId;
        }

        public override void Delete(Document doc) {
            doc.Erase([polylineId, hatchId]);

            // With the ids cleared, the next Draw calls Initialize and creates fresh entities.
            this.polylineId = ObjectId.Null;
            this.hatchId = ObjectId.Null;
        }

        public override void Dispose() { }
    }
}
