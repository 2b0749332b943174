using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autotrack;
using Autotrack.Models;
using Autotrack.Models.Drawing;
using Autotrack.Models.Drawing.NonVehicleDrawers;
using Autotrack.Models.OutlineCalculations;
using Autotrack.Models.PathTracking;
using Autotrack.Models.VehicleModels;
using Autotrack.Runners;
using Autotrack.Views.DashboardView.Models;
using Ninject;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Autotrack.Tests
{
    /// <summary>
    /// The plug-in the host loads from this test assembly beside "Autotrack acad": what 123TRACK's
    /// windows do after the user's choices (WPF does not run here), on the active drawing.
    /// </summary>
    public class TrackTestCommands
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary> Vehicle (standard name), start point, direction and offset for ATPATH. </summary>
        public static string VehicleName = "Sattelzug (2020)";
        public static MyUtilities.Geometry.Point2d Start = new MyUtilities.Geometry.Point2d(0, 0);
        public static MyUtilities.Geometry.Vector2d Direction = MyUtilities.Geometry.Vector2d.YAxis;
        public static double Offset;
        public static bool WithTracePoint;
        /// <summary> The selector's settings (layer names, fill) as the user set them. </summary>
        public static System.Action<GlobalSettings> Configure;

        /// <summary> The vehicle and model of the last ATPATH. </summary>
        public static ComplexVehicle Vehicle;
        public static DashboardModel Model;

        /// <summary>
        /// The start of 123DCNeu (tryStart123Track): a new kernel for the drawing with the
        /// standard vehicles and the last vehicles file.
        /// </summary>
        [CommandMethod("ATINIT")]
        public static void Init() => myPlugin.InitializeFor(Doc);

        /// <summary>
        /// The selector's "Vorschau" (VehicleSelectorController.Window_PreviewVehicle) for
        /// VehicleName: the start point and ENTER (keep) or *cancel* come from the script.
        /// </summary>
        [CommandMethod("ATPREVIEW")]
        public static void Preview()
        {
            myPlugin.InitializeFor(Doc);
            myPlugin.DI.Get<GlobalSettings>().Layers.InitializeLayers(Doc);
            var builder = myPlugin.DI.Get<BuilderManager>().CustomBuilders.First(x => x.Name == VehicleName);
            new ComplexVehiclePreview(Doc).Preview(builder);
        }

        /// <summary>
        /// "Fahren" (Window_Drive, Manual) with VehicleName at the origin heading north: the drive
        /// window's speed slider at 5 m/s and its wheel at -20° (left) for ManualMilliseconds,
        /// then "Stop" and "Markieren".
        /// </summary>
        [CommandMethod("ATMANUAL")]
        public static void Manual()
        {
            myPlugin.InitializeFor(Doc);
            myPlugin.DI.Get<GlobalSettings>().Layers.InitializeLayers(Doc);
            var builder = myPlugin.DI.Get<BuilderManager>().CustomBuilders.First(x => x.Name == VehicleName);
            var factory = myPlugin.DI.Get<ComplexBuilderFactory>();
            var drawManager = myPlugin.DI.Get<DrawManager>();
            Vehicle = factory.CreateInstance(builder, Start, Direction);
            // The pivot lines of CreateWindow: front and rear wheel centres and the Ackermann
            // point, each to the turn centre.
            var lines = new System.Collections.Generic.List<Autotrack.Models.Drawing.VehicleDrawers.NonVehicleDrawer>();
            foreach (var vehicle in Vehicle)
            {
                foreach (var position in new[] { AxlePositionSource.AxlePosition.FrontLeftWheelCenter, AxlePositionSource.AxlePosition.FrontRightWheelCenter,
                    AxlePositionSource.AxlePosition.RearLeftWheelCenter, AxlePositionSource.AxlePosition.RearRightWheelCenter })
                    lines.Add(new PivotLineDrawer(vehicle, new AxlePositionSource(vehicle, position)));
                lines.Add(new PivotLineDrawer(vehicle, new CustomPositionSource(new Autodesk.AutoCAD.Geometry.Vector2d(0, -vehicle.Dimensions.AckermannWheelbase))));
            }
            drawManager.AddDrawers(Vehicle, lines);
            drawManager.Draw(Vehicle, DrawParts.All);
            var calc = new OutlineCalculator(Vehicle);
            drawManager.AddDrawers(Vehicle, new[] { new OutlineDrawer(Vehicle.FrontVehicle, calc) });
            Model = new DashboardModel(Vehicle);

            var runner = new ManualRunner(Doc, Vehicle, calc);
            Vehicle.Speed = new Speed(0, SpeedUnit.MS);
            var drive = new Autotrack.Views.DriveView.DriveModel(Vehicle, runner);
            Vehicle.Steer(-20);
            Pivot = Vehicle.FrontVehicle.Position.PivotPoint.Value;
            var task = runner.Start();
            drive.Speed = 5;
            System.Threading.Thread.Sleep(ManualMilliseconds);
            runner.Stop();
            task.Wait();
            drawManager.Mark(builder, Vehicle, factory);
        }

        /// <summary>
        /// "Maus" (Window_Drive, Mouse) with VehicleName at the origin heading north: the vehicle
        /// follows to each point picked (script lines); an empty line ends the runner.
        /// </summary>
        [CommandMethod("ATMOUSE")]
        public static void Mouse()
        {
            myPlugin.InitializeFor(Doc);
            myPlugin.DI.Get<GlobalSettings>().Layers.InitializeLayers(Doc);
            var builder = myPlugin.DI.Get<BuilderManager>().CustomBuilders.First(x => x.Name == VehicleName);
            var factory = myPlugin.DI.Get<ComplexBuilderFactory>();
            var drawManager = myPlugin.DI.Get<DrawManager>();
            Vehicle = factory.CreateInstance(builder, Start, Direction);
            drawManager.Draw(Vehicle, DrawParts.All);
            var calc = new OutlineCalculator(Vehicle);
            drawManager.AddDrawers(Vehicle, new[] { new OutlineDrawer(Vehicle.FrontVehicle, calc) });
            Vehicle.Speed = new Speed(1, SpeedUnit.MS);
            var tracker = new MiddlePathTracker(Vehicle, null);
            var follower = new MouseFollower(Doc, builder, Vehicle, calc, tracker);
            var runner = new MouseFollowRunner(Doc, follower);
            runner.SpeedData.FastCalculation = true;
            runner.Start().Wait();
            runner.Stop();
        }

        /// <summary>
        /// The selector's "Profil" (VehicleSelectorController.VehicleWindow_ProfileVehicle) for
        /// VehicleName: its block is inserted and dragged to the picked point (script line).
        /// </summary>
        [CommandMethod("ATBLOCK")]
        public static void Block()
        {
            myPlugin.InitializeFor(Doc);
            var builder = myPlugin.DI.Get<BuilderManager>().CustomBuilders.First(x => x.Name == VehicleName);
            new Autotrack.Models.Blocks.Drawings.BlockDrawManager().DrawBlock(Doc, builder);
        }

        public static int ManualMilliseconds = 1000;
        public static MyUtilities.Geometry.Point2d Pivot;

        /// <summary>
        /// Start (DashboardController.CreateWindow) with the vehicle placed at Start, then "Pfad"
        /// (Window_Drive, Path): the user picks the polyline (next script line), an empty line
        /// ends the runner. Runs with the drive window's fast calculation on.
        /// </summary>
        [CommandMethod("ATPATH")]
        public static void Path()
        {
            myPlugin.InitializeFor(Doc);
            var settings = myPlugin.DI.Get<GlobalSettings>();
            Configure?.Invoke(settings);
            settings.Layers.InitializeLayers(Doc);
            if (VehicleName.EndsWith("(2001)"))
                myPlugin.DI.Get<BuilderManager>().LoadStandard2001(false, true);   // the selector's "Standard 2001"
            var builder = myPlugin.DI.Get<BuilderManager>().CustomBuilders.First(x => x.Name == VehicleName);
            var factory = myPlugin.DI.Get<ComplexBuilderFactory>();
            var drawManager = myPlugin.DI.Get<DrawManager>();
            Vehicle = factory.CreateInstance(builder, Start, Direction);
            drawManager.Draw(Vehicle, DrawParts.All);
            var calc = new OutlineCalculator(Vehicle);
            drawManager.AddDrawers(Vehicle, new[] { new OutlineDrawer(Vehicle.FrontVehicle, calc) });
            Vehicle.Speed = new Speed(1, SpeedUnit.MS);
            Model = new DashboardModel(Vehicle) { TrackOffset = Offset };
            if (WithTracePoint)
            {
                // The trace points window's "Hinzufügen" (DashboardController.selectTracePoints):
                // the point is picked on a preview of the vehicle (next script line).
                var newPosition = new ComplexVehiclePreview(Doc).GetTracePoint(builder, null);
                Model.TracePoints = new[] { newPosition };
                var position = new CustomPositionSource(CADGraphicsConverter.ToCADVector(newPosition.Position));
                var tracer = new PathTracer(Model.Vehicle[newPosition.VehicleIndex], position);
                newPosition.Drawer = tracer;
                drawManager.AddDrawers(Model.Vehicle, new[] { tracer });
            }

            Model.StatesRunner.MoveToEnd();
            var tracker = new FrontAxlePathTracker(Model.Vehicle, Model.TrackOffset, null);
            var runner = new PathRunner(Doc, Model.Vehicle, calc, tracker);
            runner.SpeedData.FastCalculation = true;
            runner.Start().Wait();
            runner.Stop();
            Model.StatesRunner.RefreshStates();
        }
    }
}
