/*
 * Computes where branch pipes meet a main pipe or a shaft, and the angles they form. Both point
 * methods build a horizontal and a vertical axis across the host and pass them, with an angle and
 * a diameter, to CircleProfile.GetPoint. GetPoint returns the point at that angle on the host's
 * circular outline. CalculateConnectionPoint first checks the distance along the pipe and takes
 * the pipe's local direction from two nearby points. CalculateInputPoint uses world X and Y around
 * the shaft centre, raised by the given height.
 */
using CadPlugin.RenlaTro.Calculations.Connections.Profiles;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using KSopt.Exceptions;
using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro.Calculations.Connections
{
    public class PipeConnectionCalculation
    {

        public static double GetConnectionPipeAngleDeg(Vector3d mainPipe, Vector3d connectionPipe)
        {
            Vector3d horizontalMainModelVector;
            Vector3d verticalMainModelVector;
            var unitVector = mainPipe.GetUnitVector();
            // A main pipe with no plan extent would make the cross product with Z zero, so world X
            // and Y serve as cross-section axes instead.
            if (unitVector.GetAs2d().Length < 1E-06)
            {
                horizontalMainModelVector = Vector3d.XAxis;
                verticalMainModelVector = Vector3d.YAxis;
            }
            else
            {
                // Horizontal is perpendicular to the pipe and to Z, so it is level; vertical is
                // perpendicular to both and has a Z component of 1 minus the squared Z of the unit
                // direction, so it never points down.
                horizontalMainModelVector = (unitVector.CrossProduct(Vector3d.ZAxis)).GetUnitVector();
                verticalMainModelVector = horizontalMainModelVector.CrossProduct(unitVector).GetUnitVector();

            }

            // For the orthonormal pair above, horizontal × vertical equals the negated pipe
            // direction, so after Negate the model's second axis runs along the main pipe.
            var normalVector = horizontalMainModelVector.CrossProduct(verticalMainModelVector);
            normalVector = normalVector.Negate();
            ModelSpace3d mainModelSpace = new ModelSpace3d(horizontalMainModelVector, normalVector, verticalMainModelVector, new Point3d());
            // The connection direction is reversed and brought into the main pipe's frame; zeroing
            // Y drops its part along the main pipe and leaves its projection on the cross-section.
            var unitConnection = connectionPipe.Negate().GetUnitVector();
            var connectionModelPoint = mainModelSpace.WorldToModel(unitConnection.GetAsPoint());
            connectionModelPoint = new Point3d(connectionModelPoint.X, 0, connectionModelPoint.Z);
            double angle = 0.0;

            ModelSpace2d mainModelSpace2d = new ModelSpace2d(
                Vector2d.XAxis,
                Vector2d.YAxis,
                new Point2d(0, 0));
            // The angle is measured in the cross-section from the horizontal axis toward the
            // vertical one, using model X and Z.
            angle = Vector2d.XAxis.GetAngleDeg(new Vector2d(connectionModelPoint.X, connectionModelPoint.Z));
            return angle;
        }

        public static double GetInputShaftAngleDeg(Vector3d inputPipe)
        {
            // Reversing the direction measures the side the pipe comes from, in plan only: Z is
            // ignored.
            inputPipe = inputPipe.Negate();
            Vector2d v2D = inputPipe.GetAs2d();
            Vector2d axis = new Vector2d(1, 0);
            return axis.GetAngleDeg(v2D);
        }

        /// <summary>
        /// Calculates point for connection pipe
        /// </summary>
        public static Point3d CalculateConnectionPoint(ConnectionPosition parameters, Pipe mainPipe)
        {


            // Distance2d is a plan distance along the pipe; a value past Length2d throws
            // PathException, while a value equal to it is accepted.
            if (parameters.Distance2d > mainPipe.Length2d)
                throw new PathException("Distance of connection " + parameters.Distance2d.ToString("0.00") +
                    " is longer than pipe length" + $"{mainPipe.Length2d} with id {mainPipe.Id}");

            Point3d connectionPoint = new Point3d();
            double minMaxDelta = 0.01;
            // The direction is taken from points 0.01 before and after the connection, and near
            // the ends the offset on that side is dropped. With Distance2d 0.05: 0.05 − 0.01 =
            // 0.04 ≤ 0.05, so minDelta is 0 and the points are at 0.05 and 0.06. With Distance2d
            // at Length2d, maxDelta is 0.
            double minDelta = (parameters.Distance2d - minMaxDelta) <= 0.05 ? 0 : minMaxDelta;
            double maxDelta = (parameters.Distance2d + minMaxDelta) < mainPipe.Length2d ? minMaxDelta : 0;
            var pipePreviousPoint = mainPipe.GetPointAtDistance2d(parameters.Distance2d - minDelta);
            var pipeNextPoint = mainPipe.GetPointAtDistance2d(parameters.Distance2d + maxDelta);
            var pipeVector = pipePreviousPoint.GetVectorTo(pipeNextPoint);
            Vector3d verticalAxis;
            Vector3d horizontalAxis;
            // A vertical section, or one where both offsets dropped to 0 so the two points
            // coincide, has no plan direction; world Y and X are then used.
            if (pipeVector.GetAs2d().Length < 1E-06)
            {
                horizontalAxis = Vector3d.YAxis;
                verticalAxis = Vector3d.XAxis;
            }
            else
            {
                horizontalAxis = pipeVector.CrossProduct(Vector3d.ZAxis).GetUnitVector();
                verticalAxis = (horizontalAxis.CrossProduct(pipeVector).GetUnitVector());
            }
            var mainPipeConnectionPoint = mainPipe.GetPointAtDistance2d(parameters.Distance2d);
            var profileParameters = new CircleProfileParameters()
            {
                AngleDeg = parameters.AngleDeg,
                AxisHorizontal = horizontalAxis,
                AxisVertical = verticalAxis,
                Center = mainPipeConnectionPoint,
                Diameter = mainPipe.Diameter
            };
            // GetPoint goes from the horizontal axis toward the vertical one by AngleDeg, at half
            // the diameter. Z is then raised by the radius. Example: AngleDeg 90 on a level pipe
            // of diameter 0.3 gives 0.15 up plus 0.15, i.e. 0.3 above the pipe point.
            connectionPoint = CircleProfile.GetPoint(profileParameters);
            connectionPoint = connectionPoint.Add(new Vector3d(0, 0, mainPipe.Radius));
            return connectionPoint;

        }

        /// <summary>
        /// Calculates input point on shaft
        /// </summary>
        public static Point3d CalculateInputPoint(ConnectionPosition parameters, Shaft mainShaft)
        {
            Point3d inputPoint = new Point3d();
            // Distance2d is used here as a height above CenterSMP, not a distance along a pipe.
            var shaftInputPoint = mainShaft.CenterSMP.Add(new Vector3d(0, 0, parameters.Distance2d));
            Vector3d verticalAxis = Vector3d.YAxis;
            Vector3d horizontalAxis = Vector3d.XAxis;
            // The circle lies in the horizontal plane: AngleDeg 0 points along +X and 90 along +Y.
            // With diameter 1 and angle 90, the point is 0.5 from the raised centre in +Y.
            var profileParameters = new CircleProfileParameters()
            {
                AngleDeg = parameters.AngleDeg,
                AxisHorizontal = horizontalAxis,
                AxisVertical = verticalAxis,
                Center = shaftInputPoint,
                Diameter = mainShaft.Diameter
            };
            
            inputPoint = CircleProfile.GetPoint(profileParameters);
            return inputPoint;

        }

    }
}
