/*
 * Lets the user inspect a complex vehicle made by a ComplexBuilder, and optionally pick a point on
 * one of its parts, by drawing a temporary instance in the AutoCAD document. StateData handles
 * setup and teardown. Prepare swaps the shared layer settings so everything is drawn on a
 * temporary layer, rewrites the other layers' visibility data, creates and draws the vehicle, and
 * zooms to it. Dispose, through Restore, either moves kept entities to the original mark layer or
 * deletes the vehicle, then restores the view, layers and settings and deletes the temporary
 * layer. GetTracePoint follows the cursor with JigMouseTracker, and getPoint turns the chosen
 * position into a SingleTracePoint relative to one vehicle part.
 */
using Autotrack.Models.Drawing;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleModels;
using CadPlugin.Common;
using CadPlugin.Common.CAD;
using MyUtilities.Geometry;
using Ninject;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using DbEntity = Autodesk.AutoCAD.DatabaseServices.Entity;
using Point2d = MyUtilities.Geometry.Point2d;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
using Matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d;

namespace Autotrack.Models
{
    public class ComplexVehiclePreview
    {
        /// <summary>
        /// All four layer settings point here while a preview is open; restoreLayers deletes it
        /// afterwards.
        /// </summary>
        public static readonly string TempLayerName = "TALNORIO_temp_preview_layer";

        private Document doc { get; }

        public ComplexVehiclePreview(Document doc)
        {
            this.doc = doc;
        }

        public SingleTracePoint GetTracePoint(ComplexBuilder builder, SingleTracePoint existingPoint = null)
        {
            // The fill type on the shared settings is set to None for the preview and put back
            // before returning.
            GlobalSettings settings = myPlugin.DI.Get<GlobalSettings>();
            VehicleFillType fillType = settings.FillType;
            settings.FillType = VehicleFillType.None;

            SingleTracePoint point = null;
            using (StateData state = new StateData(this.doc, builder))
            {
                // false skips the start-point prompt, so the vehicle is placed at the origin,
                // matching getPoint's comparison of absolute Y values.
                state.Prepare(false);

                ComplexVehicle vehicle = state.Vehicle;
                var drawer = myPlugin.DI.Get<DrawManager>();
                drawer.Draw(vehicle, DrawParts.All);

                using (TransactionWrapper tr = this.doc.StartTransaction(true))
                {
                    foreach (VehicleDrawer vehicleDrawer in drawer.GetAllVehicleDrawers(vehicle))
                        foreach (var oid in vehicleDrawer.GetObjectIds())
                        {
                            var obj = tr.GetObjectWrite<DbEntity>(oid, false);
                            if (obj is Hatch)
                                continue;

                            // Every drawn entity except hatches is recoloured dark grey; hatches
                            // keep their colour.
                            obj.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Color.DarkGray);
                        }
                }

                // With no existing point, an empty array keeps the later erase call the same for
                // both cases.
                var existingPointOids = existingPoint is null ? new ObjectId[0] : drawExistingPoint(this.doc, builder, state.Vehicle, existingPoint);

                var mouseTracker = new JigMouseTracker(new Point3d());
                // The drag only tracks the cursor; the position used afterwards is LastPosition,
                // which lags one update behind the cursor.
                var result = this.doc.Editor.Drag(mouseTracker);
                if (result.Status == PromptStatus.OK)
                    point = getPoint(this.doc.Editor, state.Vehicle, builder, mouseTracker.LastPosition);

                // The red marker is erased inside the using block, before Dispose restores the
                // layers and removes the preview vehicle.
                deleteObjects(this.doc, existingPointOids);
            }

            settings.FillType = fillType;
            return point;
        }

        public void Preview(ComplexBuilder builder)
        {
            using (StateData state = new StateData(this.doc, builder))
            {
                // true lets the user choose where the vehicle is placed.
                state.Prepare(true);

                string message = "ENTER (Zeichne Fahrzeug und beende Dialog) oder ESC für Schließen";
                var promptOptions = new PromptStringOptions(message);
                var result = this.doc.Editor.GetString(promptOptions);
                // ENTER keeps the drawn vehicle, so Dispose moves its entities to the original
                // mark layer instead of deleting them; ESC leaves it to be deleted.
                if (result.Status == PromptStatus.OK)
                    state.KeepVehicle();
            }
        }

        void deleteObjects(Document doc, IEnumerable<ObjectId> oids)
        {
            doc.Erase(oids.ToArray());
        }

        private IEnumerable<ObjectId> drawExistingPoint(Document doc, ComplexBuilder builder, ComplexVehicle vehicle, SingleTracePoint existingPoint)
        {
            // Part 0 is the truck and trailer k is taken as part k+1; trailers are compared by
            // reference, and the last match wins.
            int vehicleIndexToHighlight = builder.TruckBuilder.Equals(existingPoint.Builder) ? 0 : -1;
            for (int i = 0; i < builder.TrailerBuilders.Count; i++)
            {
                var trailerBuilder = builder.TrailerBuilders[i];
                if (trailerBuilder == existingPoint.Builder)
                    vehicleIndexToHighlight = i + 1;
            }

            // If the existing point's builder is not in this vehicle, nothing is drawn.
            if (vehicleIndexToHighlight == -1)
                return new List<ObjectId>();

            var partVehicle = vehicle[vehicleIndexToHighlight];
            var startPoint = partVehicle.Position.FrontPoint.ToCADPoint().To3d();
            // The stored position is an offset from the part's front point, so the red line runs
            // from that front point to the traced point.
            var endPoint = startPoint.Add(existingPoint.Position.ToCADVector().To3d());

            List<ObjectId> oids = new List<ObjectId>();
            using (TransactionWrapper tr = doc.StartTransaction(false))
            {
                var line = tr.CreateEntity<Line>();
                line.StartPoint = startPoint;
                line.EndPoint = endPoint;
                line.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Color.Red);
                oids.Add(line.Id);
                tr.Commit();
            }

            return oids;
        }

        SingleTracePoint getPoint(Editor ed, ComplexVehicle vehicle, ComplexBuilder builder, Point3d pt)
        {
            int vehicleIndex = -1;
            Vehicle foundVehicle = null;
            for (int i = 0; i < vehicle.Count; i++)
            {
                Vehicle current = vehicle[i];
                double rd = 0;
                // rd is the overhang behind the rear point: the larger of a positive RearLength
                // and the size of a negative RearAttachDistance, or 0. For rear Y -10 and
                // RearLength 2, restY is -12.
                if (current.Dimensions.RearLength > 0)
                    rd = current.Dimensions.RearLength;
                if (current.Dimensions.RearAttachDistance < 0)
                    if (Math.Abs(current.Dimensions.RearAttachDistance) > rd)
                        rd = Math.Abs(current.Dimensions.RearAttachDistance);
                var restY = current.Position.RearPoint.Y - rd;
                // Absolute Y values are compared, so parts are tested in order moving away from
                // the origin. With restY -12, a point at Y -13 lies beyond this part and the loop
                // moves on, while Y -11 selects it.
                if (Math.Abs(restY) < Math.Abs(pt.Y))
                    continue;

                foundVehicle = current;
                vehicleIndex = i;

                if (i + 1 < vehicle.Count)
                {
                    var next = vehicle[i + 1];
                    double fd = 0;
                    if (next.Dimensions.FrontLength > 0)
                        fd = next.Dimensions.FrontLength;
                    // endY extends the next part's front point by its FrontLength. Next front Y
                    // -11 with FrontLength 1 gives endY -10, so Y -11 lies inside both parts and
                    // the user is asked which one to use.
                    var endY = next.Position.FrontPoint.Y + fd;
                    if (Math.Abs(endY) < Math.Abs(pt.Y))
                    {
                        //ask user for vehicle
                        var prompt = "Verwende Fahrzeug-Teil";
                        // Keywords are the 1-based part numbers i+1 and i+2, and the first is the
                        // default.
                        var keys = new PromptKeywordOptions($"{prompt} {i + 1} or {i + 2}?");
                        keys.Keywords.Add($"{i + 1}");
                        keys.Keywords.Add($"{i + 2}");
                        keys.AllowArbitraryInput = false;
                        keys.AllowNone = false;
                        keys.Keywords.Default = keys.Keywords[0].DisplayName;
                        var result = ed.GetKeywords(keys);
                        if (result.Status != PromptStatus.OK)
                            return null;
                        // The chosen keyword is turned back into a 0-based part index.
                        vehicleIndex = int.Parse(result.StringResult) - 1;
                        foundVehicle = vehicle[vehicleIndex];
                    }
                }
                // The first part whose rear extent reaches the point ends the search; if none
                // does, null is returned below.
                break;
            }
            if (foundVehicle is null)
                return null;

            // Index 0 maps to the truck builder; any other index to the trailer builder that made
            // that part (a drawbar trailer makes two: its drawbar and its body).
            BuilderBase foundBuilder = builder.TruckBuilder;
            // With a two-part drawbar trailer T0 and a one-part trailer T1, parts 1 and 2 map to
            // T0. For part 3, the loop assigns T0, advances part to 3, then assigns T1.
            for (int i = 0, part = 1; i < builder.TrailerBuilders.Count && part <= vehicleIndex; part += builder.TrailerBuilders[i++].NumberOfBuilders)
                foundBuilder = builder.TrailerBuilders[i];
            // Position is the vector from the chosen part's front point to the picked point, in
            // the plugin's 2D coordinates.
            return new SingleTracePoint(doc)
            {
                Builder = foundBuilder,
                Position = foundVehicle.Position.FrontPoint.GetVectorTo(pt.To2d().FromCADPoint()),
                VehicleIndex = vehicleIndex,
            };
        }

        class StateData : IDisposable
        {
            private ComplexBuilder builder;
            private DrawManager drawer;

            public string CurrentLayer { get; set; }
            public IEnumerable<LayerVisibilityData> Layers { get; set; }
            public CadPlugin.Common.DrawingViewState State { get; set; }
            private LayerSettings layerSettings { get; set; }
            public ComplexVehicle Vehicle { get; set; }
            public Document doc { get; }
            private ComplexBuilderFactory factory { get; }
            private GlobalSettings settings { get; }

            /// <summary>
            /// isPrepared and isRestored make Dispose call Restore only after Prepare and only if
            /// Restore has not already run.
            /// </summary>
            private bool isPrepared = false;
            private bool isRestored = false;
            private bool notDeleteVehicle = false;

            public StateData(Document doc, ComplexBuilder builder)
            {
                this.settings = myPlugin.DI.Get<GlobalSettings>();
                this.factory = myPlugin.DI.Get<ComplexBuilderFactory>();
                this.drawer = myPlugin.DI.Get<DrawManager>();
                this.builder = builder;
                this.doc = doc;
            }

            public void Prepare(bool userSelectStartPosition = false)
            {
                // The original mark layer is created before the settings are swapped, so
                // restoreView can later move kept entities onto it.
                this.doc.Database.AddLayerIfDoesntExist(settings.Layers.Mark);

                this.layerSettings = settings.Layers;
                // This settings object is shared, so while the preview is open every layer name
                // read from it resolves to the temporary layer; the originals are put back in
                // Restore.
                settings.Layers = new LayerSettings
                {
                    Vehicle = TempLayerName,
                    Mark = TempLayerName,
                    Outline = TempLayerName,
                    Trace = TempLayerName
                };

                prepareLayers();
                prepareVehicle(builder, userSelectStartPosition);
                this.isPrepared = true;
            }

            public void Restore()
            {
                // The view and vehicle are handled before the layers, so kept entities are off the
                // temporary layer before restoreLayers deletes it.
                restoreView();
                restoreLayers();
                settings.Layers = layerSettings;
                this.isRestored = true;
            }

            void prepareLayers()
            {
                // Layer data is read before the temporary layer exists, so the list restored later
                // does not include it.
                IEnumerable<LayerVisibilityData> layers = doc.GetAllLayersData();
                var currentLayer = doc.GetCurrentLayer();
                doc.Database.AddLayerIfDoesntExist(TempLayerName);
                doc.SetCurrentLayer(TempLayerName);
                // Each original layer gets new visibility data built from its name and two fixed
                // flags; the saved list is what restoreLayers applies back.
                doc.SetLayersData(layers.Select(x => new LayerVisibilityData(x.Name, true, false)).ToList());
                this.CurrentLayer = currentLayer;
                this.Layers = layers;
            }

            void prepareVehicle(ComplexBuilder builder, bool userSelectStartPoint)
            {
                Point2d startPoint = new Point2d();
                if (userSelectStartPoint)
                {
                    var message = "Wähle Position (ENTER für (0,0)):";
                    var pOptions = new PromptPointOptions(message);
                    // With AllowNone, ENTER gives a non-OK status and the vehicle stays at (0,0).
                    pOptions.AllowNone = true;
                    var point = doc.Editor.GetPoint(pOptions);
                    if (point.Status == PromptStatus.OK)
                        startPoint = point.Value.To2d().FromCADPoint();
                }

                var vehicle = factory.CreateInstance(builder, startPoint);

                var drawer = myPlugin.DI.Get<DrawManager>();
                drawer.Draw(vehicle, DrawParts.All);

                // For total length 20 and FrontLength 1, displayscaling is 26 and the zoom centre
                // sits at start Y - 9.
                double displayscaling = vehicle.TotalLength * 1.3;
                var truckDimensions = vehicle.First().Dimensions;
                var zoom = 0 - vehicle.TotalLength / 2 + truckDimensions.FrontLength;
                // The returned state is what restoreView later passes to SetView.
                var restoreState = doc.Editor.ZoomTo(new MyUtilities.Geometry.Point3d(startPoint.X, startPoint.Y + zoom, 0), 10, displayscaling);

                this.Vehicle = vehicle;
                this.State = restoreState;
            }

            void restoreLayers()
            {
                // The current layer is set back before the temporary layer is deleted, since
                // AutoCAD cannot delete the current layer.
                doc.SetLayersData(this.Layers);
                doc.SetCurrentLayer(this.CurrentLayer);
                doc.Database.DeleteLayers(TempLayerName);
                doc.Editor.Regen();
            }

            public void KeepVehicle()
            {
                notDeleteVehicle = true;
            }

            void restoreView()
            {
                // For a kept vehicle, its entities move to the original mark layer and its drawers
                // are removed; otherwise the factory deletes the vehicle.
                if (notDeleteVehicle)
                {
                    var drawer = myPlugin.DI.Get<DrawManager>();
                    var vehicle = this.Vehicle;
                    using (TransactionWrapper tr = doc.StartTransaction(true))
                    {
                        var allIds = drawer.GetAllVehicleDrawers(vehicle).SelectMany(x => x.GetObjectIds());
                        foreach (var oid in allIds)
                        {
                            var obj = tr.GetObjectWrite<DbEntity>(oid, false);
                            obj.Layer = layerSettings.Mark;
                        }
                    }

                    drawer.RemoveDrawers(vehicle);
                }
                else
                    this.factory.DeleteComplexVehicle(this.Vehicle);

                doc.Editor.SetView(this.State);
            }

            public void Dispose()
            {
                if (this.isPrepared && !this.isRestored)
                    Restore();
            }
        }
    }

    /// <summary>
    /// Follows the cursor during Editor.Drag and draws a line from the start point to the cursor.
    /// </summary>
    public class JigMouseTracker : DrawJigBase
    {
        public Point3d LastPosition { get; private set; }
        private Point3d previous { get; set; }

        public JigMouseTracker(Point3d start) : base(start)
        {
            LastPosition = start;
            previous = start;
        }

        protected override void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, Autodesk.AutoCAD.GraphicsInterface.WorldGeometry draw)
        {
            // LastPosition takes the value from the previous update, so it trails the cursor by
            // one update; after the first update it is still the start point.
            LastPosition = previous;
            previous = this.CurrentPosition;
            draw.WorldLine(startPosition, CurrentPosition);
        }
    }
}
