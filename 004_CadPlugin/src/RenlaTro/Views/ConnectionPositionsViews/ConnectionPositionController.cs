/*
 * Shows the connection position dialog for a pipe joining either a main pipe or a shaft, and
 * writes the chosen angle back to the network. Each Update method collects diameters, names, a 3D
 * reference point and direction, and the start of the connection pipe's last segment into
 * InputData. The matching Get method projects that point to 2D, builds a CirclePositionCalculator
 * and shows ConnectionPositionView modally. Only a dialog closed with true replaces the stored
 * ConnectionPosition, and the returned bool tells whether that happened.
 * ConnectionPositionControllerNull overrides both Update methods to return false without showing a
 * dialog.
 */
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.RenlaTro.Views.ConnectionPositionsViews.Model;
using CadPlugin.RenlaTro.Networks;
using MyUtilities.Geometry;
using System.Linq;
using System.Threading;
using System.Windows;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using System.Globalization;

namespace CadPlugin.RenlaTro.Views.ConnectionPositionsViews {
  internal class ConnectionPositionControllerNull : ConnectionPositionController {
    public override bool UpdateAngleConnectionPipe(SewageNetwork network, int connectionPipeId) {
      return false;
    }
    public override bool UpdateAngleInputPipe(SewageNetwork network, int connectionPipeId) {
      return false;
    }
  }
  internal class ConnectionPositionController {
    public virtual bool UpdateAngleConnectionPipe(SewageNetwork network, int connectionPipeId) {
      //connection pipe      
      Pipe connectionPipe = network.GetPipeAny(connectionPipeId);
      // The main pipe is the end pipe of the connection pipe; cp.Distance2d locates the connection
      // along it.
      Pipe mainPipe = network.GetEndPipe(connectionPipe);

      //Connection position
      ConnectionPosition cp = network.GetConnectionPosition(connectionPipeId);

      //Direction along a pipe
      Vector3d direction = mainPipe.GetDirectionAtDistance2d(cp.Distance2d);

      //Point at a pipe
      Point3d point = mainPipe.GetPointAtDistance2d(cp.Distance2d);
      // The point is lifted by the main pipe's radius along Z; it becomes the origin of the 2D
      // frame in GetConnectionAngle.
      point = point.Add(new Vector3d(0, 0, mainPipe.Radius));

      var input = new InputData() {
        MainDiameter = mainPipe.Diameter,
        MainDirection = direction,
        MainElementName = mainPipe.Name,
        ConnectionPipeDiameter = connectionPipe.Diameter,
        ConnectionPoint = point,
        ConnectionPipeName = connectionPipe.Name,
        ConnectionPipeStartPoint = connectionPipe.Segments.Last().Start,
        InitialAngleDeg = cp.AngleDeg
      };
      // Null means the dialog was not confirmed, and the network is left untouched.
      double? result = GetConnectionAngle(input);
      if (result != null) {
        cp.AngleDeg = result.Value;
        network.ReplaceConnectionPosition(connectionPipeId, cp);
      }

      return result != null;
    }

    public virtual bool UpdateAngleInputPipe(SewageNetwork network, int inputPipeId) {
      //Connection pipe      
      Pipe connectionPipe = network.GetPipeAny(inputPipeId);
      Shaft shaft = network.GetEndShaft(connectionPipe);

      //Connection position
      ConnectionPosition cp = network.GetConnectionPosition(inputPipeId);



      // For a shaft the main direction is vertical and Distance2d is used as a height above
      // CenterSMP.
      var input = new InputData() {
        MainDiameter = shaft.Diameter,
        MainDirection = new Vector3d(0, 0, 1),
        MainElementName = shaft.Name,
        ConnectionPipeDiameter = connectionPipe.Diameter,
        ConnectionPoint = shaft.CenterSMP.Add(new Vector3d(0, 0, cp.Distance2d)),
        ConnectionPipeName = connectionPipe.Name,
        ConnectionPipeStartPoint = connectionPipe.Segments.Last().Start,
        InitialAngleDeg = cp.AngleDeg
      };
      double? result = GetInputAngle(input);
      if (result != null) {
        cp.AngleDeg = result.Value;
        network.ReplaceConnectionPosition(inputPipeId, cp);
      }

      return result != null;

    }

    private double? GetConnectionAngle(InputData input) {
      Model.IWorld2dConverter world = new Model.PipeWorld(input.MainDirection, input.ConnectionPoint);
      Point2d pointStart = world.ConvertTo2d(input.ConnectionPipeStartPoint);


      Model.CirclePositionCalculator calc = new Model.CirclePositionCalculator(input.MainDiameter, input.ConnectionPipeDiameter, pointStart);
      // Numbers in the dialog are formatted under the invariant culture; the caller's culture is
      // put back once ShowDialog returns.
      var currentCulture = Thread.CurrentThread.CurrentCulture;
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

      var view = new ConnectionPositionView(calc, input, ConnectionPositionView.ElementType.Pipe);
      bool? isWindowOk = view.ShowDialog();
      Thread.CurrentThread.CurrentCulture = currentCulture;
      double? result = null;
      // ShowDialog returns bool?, so both false and null give a null result.
      if (isWindowOk == true) {
        result = view.AngleDeg;
      }
      return result;
    }
    /// <summary>
    /// Same flow as GetConnectionAngle, but projects with a ShaftWorld and opens the view in Shaft
    /// mode.
    /// </summary>
    public double? GetInputAngle(InputData input) {
      Model.IWorld2dConverter world = new Model.ShaftWorld(input.ConnectionPoint);
      Point2d pointStart = world.ConvertTo2d(input.ConnectionPipeStartPoint);


      Model.CirclePositionCalculator calc = new Model.CirclePositionCalculator(input.MainDiameter, input.ConnectionPipeDiameter, pointStart);
      var currentCulture = Thread.CurrentThread.CurrentCulture;
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      var view = new ConnectionPositionView(calc, input, ConnectionPositionView.ElementType.Shaft);
      bool? isWindowOk = view.ShowDialog();
      Thread.CurrentThread.CurrentCulture = currentCulture;
      double? result = null;
      if (isWindowOk == true) {
        result = view.AngleDeg;
      }
      return result;


    }
  }
}
