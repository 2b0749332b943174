/*
 * Shows a modeless WPF slider window over the debug results of a vehicle movement and draws the
 * selected iteration into the drawing on a temporary layer. The constructor creates the layer and
 * sets the point display mode. StartShow binds the model and subscribes to its changes and to the
 * window closing, and every model property change runs Redraw. Redraw erases each entity tracked
 * in drawnEntities. It then draws either the created layout or error, or one sub-iteration, plus
 * the track and the optional final outline, and records the new ids. Closing the window erases the
 * tracked entities and deletes the layer.
 */
using CAD = CadPlugin.Common.CAD;
using Autotrack.debugging;
using CadPlugin;
using CadPlugin.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Autotrack.debugging
{
    internal class OutlineSliderController
    {
        /// <summary>
        /// This is the layer every debug entity is created on. W_Closed deletes this layer, so it
        /// must not name a layer that holds real content.
        /// </summary>
        public const string TempLayer = "123auto_layer_debug";
        /// <summary>
        /// Resolves to whichever document is active when it is read, unlike ownerDoc; only the
        /// constructor reads it.
        /// </summary>
        private Document doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>
        /// The drawing that was active when the controller was built; the temp layer and cleanup
        /// belong to it.
        /// </summary>
        private readonly Document ownerDoc = Application.DocumentManager.MdiActiveDocument;

        private OutlineSliderModel model;

        /// <summary>
        /// Holds the ids of entities drawn and not yet erased. Redraw and W_Closed erase each one
        /// and then clear the list, so ids never carry over between passes.
        /// </summary>
        List<ObjectId> drawnEntities = new List<ObjectId>();

        /// <summary>
        /// Needs an active document, because the layer is added to its database. It also sets
        /// PDMODE, which controls how the DBPoint markers drawn later are displayed. Only the
        /// iteration list is copied from the result into the model.
        /// </summary>
        public OutlineSliderController(VehicleMovementResult_Debug result)
        {
            CADLayerHelper.AddLayerIfDoesntExist(doc.Database, TempLayer);
            CAD.SystemVariables.SetSystemVariable("PDMODE", 2);


            model = new OutlineSliderModel()
            {
                Iterations = result.Iterations,
            };
        }

        /// <summary>
        /// Shows the window as modeless, owned by the AutoCAD main window, and returns it at once.
        /// Nothing is drawn until the model first raises PropertyChanged.
        /// </summary>
        public Window StartShow()
        {
            OutlineSliderWindow w = new OutlineSliderWindow();

            w.DataContext = model;
            model.PropertyChanged += Model_PropertyChanged;
            w.Closed += W_Closed;
            Application.ShowModelessWindow(Application.MainWindow.Handle, w);

            return w;
        }

        /// <summary>
        /// Any property change, whatever its name, triggers a full erase and redraw.
        /// </summary>
        private void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Redraw();
        }

        private void W_Closed(object sender, EventArgs e)
        {
            // The handler uses ownerDoc rather than the active document, so cleanup lands in the
            // drawing where the entities were created, even if the user has switched drawings. The
            // document is locked because the call comes from a modeless window.
            using(ownerDoc.LockDocument())
            using (TransactionWrapper tw = ownerDoc.StartTransaction())
            {
                foreach (ObjectId id in drawnEntities)
                    tw.GetObjectWrite<Entity>(id).Erase();

                drawnEntities.Clear();

                tw.Commit();
            }

            CADLayerHelper.DeleteLayers(ownerDoc.Database, TempLayer);
        }


        /// <summary>
        /// Creates a polyline on the temp layer, adds the points in their given order and sets its
        /// colour. A null colour falls back to black. The caller must add the returned id to
        /// drawnEntities, or the polyline is never erased.
        /// </summary>
        private Polyline DrawPolyline(TransactionWrapper tw, IEnumerable<Point2d> points, Color? color = null)
        {
            Polyline p = tw.CreateEntity<Polyline>(TempLayer);

            p.AddPoints(points);
            

            p.Color = Autodesk.AutoCAD.Colors.Color.FromColor((Color)(color ?? Color.Black));

            return p;
        }

        private void Redraw()
        {
            // The erase runs in its own committed transaction before the new drawing transaction,
            // so old entities disappear even when nothing new is drawn.
            using(ownerDoc.LockDocument())
            {
                using (TransactionWrapper tw = ownerDoc.StartTransaction())
                {
                    foreach (ObjectId id in drawnEntities)
                        tw.GetObjectWrite<Entity>(id).Erase();
                    drawnEntities.Clear();

                    tw.Commit();
                }

                // With no iteration selected, the drawing is left empty after the erase.
                if (model.SelectedIteration == null)
                    return;

                using (TransactionWrapper tw = ownerDoc.StartTransaction())
                {
                    // A SubIterationIndex of -1 shows the iteration's overall result rather than
                    // one of its sub-iterations.
                    if(model.SubIterationIndex == -1) // draw error
                    {
                        // The created layout is drawn only when there is no error and its left
                        // side has at least one point. Any other case takes the error branch.
                        if(model.SelectedIteration.LayoutError == null && model.SelectedIteration.LayoutCreated?.LeftPoints?.Any() == true)
                        {
                            IEnumerable<Point2d> points = model.SelectedIteration.LayoutCreated.LeftPoints;
                            Polyline p = DrawPolyline(tw, points, Color.Red);

                            points = model.SelectedIteration.LayoutCreated.RightPoints;
                            Polyline p2 = DrawPolyline(tw, points, Color.Blue);

                            drawnEntities.AddRange(new[] { p.Id, p2.Id });
                        }
                        else
                        {
                            // The error branch draws the error's points as a thick red polyline
                            // and places a point marker at its split point.
                            LayoutErrorEventArgs error = model.SelectedIteration.LayoutError;

                            Polyline p = DrawPolyline(tw, error.Points, Color.Red);

                            DBPoint d = tw.CreateEntity<DBPoint>(TempLayer);
                            d.Position = error.SplitPoint.GetAs3d();

                            p.LineWeight = LineWeight.LineWeight035;
                            drawnEntities.AddRange(new[] { p.Id, d.Id });
                        }

                    }
                    else // draw layout
                    {
                        // Any index other than -1 is used directly on LayoutIterations, so it must
                        // be a valid index into that list.
                        LayoutIterationEventArgs subIteration = model.SelectedIteration.LayoutIterations[model.SubIterationIndex];
                        Polyline currentPoints = DrawPolyline(tw, subIteration.CurrentPoints, Color.Blue);
                        currentPoints.LineWeight = LineWeight.LineWeight035;

                        Polyline p = DrawPolyline(tw, subIteration.Points, Color.Green);

                        DBPoint d = tw.CreateEntity<DBPoint>(TempLayer);
                        d.Position = subIteration.SplitPoint.GetAs3d();
                        drawnEntities.AddRange(new[] { currentPoints.Id, p.Id, d.Id });

                        
                    }

                    // The track is drawn after either branch as a point at the referent position
                    // plus a line to it from the current position.
                    if(model.SelectedIteration?.Track != null)
                    {
                        var track = model.SelectedIteration.Track;

                        var r = tw.CreateEntity<DBPoint>(TempLayer);
                        r.Position = track.ReferentPosition.To3d();

                        var l = tw.CreateEntity<Line>(TempLayer);
                        l.StartPoint = track.CurrentPosition.To3d();
                        l.EndPoint = track.ReferentPosition.To3d();

                        drawnEntities.AddRange(new[] {r.Id, l.Id });
                    }

                    // The final outline is drawn only when DrawFinalOutline is set and the outline
                    // has left points. The right side is drawn in AliceBlue and the left side in
                    // BlueViolet, both with a thick line weight.
                    if (model.DrawFinalOutline && model.SelectedIteration.CreateOutline?.LeftPoints?.Any() == true)
                    {
                        var o1 = DrawPolyline(tw, model.SelectedIteration.CreateOutline.RightPoints, Color.AliceBlue);
                        o1.LineWeight = LineWeight.LineWeight035;

                        var o2 = DrawPolyline(tw, model.SelectedIteration.CreateOutline.LeftPoints, Color.BlueViolet);
                        o2.LineWeight = LineWeight.LineWeight035;

                        drawnEntities.Add(o2.Id);
                        drawnEntities.Add(o1.Id);
                    }

                    // A single commit publishes every entity drawn in this pass; their ids are
                    // already in drawnEntities.
                    tw.Commit();
                }
            }
        }

    }
}
