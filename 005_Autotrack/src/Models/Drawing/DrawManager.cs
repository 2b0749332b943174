/*
 * Keeps, per ComplexVehicle, one ordered list of vehicle drawers and one of non-vehicle drawers,
 * and runs them against the AutoCAD document. Drawers are registered with AddDrawers and taken out
 * with RemoveDrawers or DeleteDrawers. Draw and Mark read those lists to render a vehicle, and
 * their document work runs through ThreadManager.RunOnUiThread. Mark clones a vehicle with the
 * factory, draws the clone and moves its entities onto the mark layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autotrack.Models.Drawing.NonVehicleDrawers;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autotrack.Models.Drawing.VehicleDrawers.Trailers;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleModels;
using MyLog;
using Ninject;
using System.Diagnostics;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models.Drawing
{
    public class DrawManager
    {
        private Document doc { get; }
        /// <summary>
        /// Drawer lists per vehicle; a key is dropped by RemoveDrawers once its list is empty, so
        /// HasDrawers and the lookups treat a missing key as "no drawers".
        /// </summary>
        private Dictionary<ComplexVehicle, List<VehicleDrawer>> drawersVehicle { get; } = new Dictionary<ComplexVehicle, List<VehicleDrawer>>();
        private Dictionary<ComplexVehicle, List<NonVehicleDrawer>> drawersNonVehicle { get; } = new Dictionary<ComplexVehicle, List<NonVehicleDrawer>>();
        private ThreadManager thread;
        private GlobalSettings settings;


        public DrawManager(Document doc)
        {
            this.doc = doc;
            this.thread = myPlugin.DI.Get<ThreadManager>();
            this.settings = myPlugin.DI.Get<GlobalSettings>();
        }

        public bool HasDrawers(ComplexVehicle cv) => drawersVehicle.ContainsKey(cv) && drawersVehicle[cv].Count > 0;

        /// <summary>
        /// Appends after any drawers already stored: non-trailer drawers in reverse order, then
        /// ConnectionTrailerDrawer instances in their given order, e.g. [A, B, T1, C] becomes [C,
        /// B, A, T1].
        /// </summary>
        public void AddDrawers(ComplexVehicle cv, IEnumerable<VehicleDrawer> drawers)
        {
            if (!drawersVehicle.ContainsKey(cv))
                drawersVehicle.Add(cv, new List<VehicleDrawer>());
            var drawersTrailer = drawers.Where(x => x is ConnectionTrailerDrawer).ToList();
            var drawersNoTrailer = drawers.Where(x => !(x is ConnectionTrailerDrawer)).ToList();
            drawersNoTrailer.Reverse();
            drawersVehicle[cv].AddRange(drawersNoTrailer.Concat(drawersTrailer));
        }

        public void AddDrawers(ComplexVehicle cv, IEnumerable<NonVehicleDrawer> drawers)
        {
            if (!drawersNonVehicle.ContainsKey(cv))
                drawersNonVehicle.Add(cv, new List<NonVehicleDrawer>());
            drawersNonVehicle[cv].AddRange(drawers);
        }

        /// <summary>
        /// Returns a copy, so callers can iterate while the stored list changes; an unknown vehicle
        /// yields an empty array.
        /// </summary>
        public IEnumerable<NonVehicleDrawer> GetAllNonVehicleDrawers(ComplexVehicle cv)
        {
            if (drawersNonVehicle.ContainsKey(cv))
                return drawersNonVehicle[cv].ToList();
            return new NonVehicleDrawer[0];
        }

        /// <summary>
        /// Unlike the non-vehicle lookup, an unknown vehicle yields null rather than an empty
        /// sequence.
        /// </summary>
        public IEnumerable<VehicleDrawer>? GetAllVehicleDrawers(ComplexVehicle cv)
        {
            if (drawersVehicle.ContainsKey(cv))
                return drawersVehicle[cv].ToList();
            return null;
        }

        /// <summary>
        /// With no drawers given, every drawer of the vehicle is removed from both maps; otherwise
        /// only listed ones, matched through a set so duplicates count once. Removed drawers are
        /// returned, not deleted from the drawing.
        /// </summary>
        public IEnumerable<Drawer> RemoveDrawers(ComplexVehicle cv, params Drawer[] drawers)
        {
            var removed = new List<Drawer>();
            var hash = new HashSet<Drawer>(drawers);
            bool deleteAll = drawers.Length == 0;

            Action run = () =>
            {
                if (drawersVehicle.ContainsKey(cv))
                {
                    // Matches are copied first because removing while enumerating the stored list
                    // would invalidate the enumeration.
                    var nonVehicleDrawers = drawersVehicle[cv].Where(x => deleteAll || hash.Contains(x)).ToList();
                    foreach (var item in nonVehicleDrawers)
                    {
                        removed.Add(item);
                        drawersVehicle[cv].Remove(item);
                    }
                }
                if (drawersNonVehicle.ContainsKey(cv))
                {
                    var nonVehicleDrawers = drawersNonVehicle[cv].Where(x => deleteAll || hash.Contains(x)).ToList();
                    foreach (var item in nonVehicleDrawers)
                    {
                        removed.Add(item);
                        drawersNonVehicle[cv].Remove(item);
                    }
                }
            };
            thread.RunOnUiThread(run);
            // Drops vehicle keys whose lists became empty so HasDrawers reports false.
            if (drawersVehicle.ContainsKey(cv) && drawersVehicle[cv].Count == 0)
            {
                drawersVehicle.Remove(cv);
            }
            if (drawersNonVehicle.ContainsKey(cv) && drawersNonVehicle[cv].Count == 0)
            {
                drawersNonVehicle.Remove(cv);
            }
            return removed;
        }

        /// <summary>
        /// Unregisters the drawers, then has each removed drawer delete its own entities from the
        /// document on the UI thread.
        /// </summary>
        public void DeleteDrawers(ComplexVehicle cv, params Drawer[] drawers)
        {
            var removed = RemoveDrawers(cv, drawers);
            Action run = () =>
            {
                foreach (var item in removed)
                {
                    item.Delete(doc);
                }
            };
            thread.RunOnUiThread(run);
        }

        /// <summary>
        /// Enqueues every registered non-vehicle drawer of the vehicle, working on a snapshot of
        /// the list; does nothing when none are registered.
        /// </summary>
        public void AddToQueue(ComplexVehicle vehicle)
        {
            List<NonVehicleDrawer> drawers = new List<NonVehicleDrawer>();
            if (drawersNonVehicle.ContainsKey(vehicle))
                drawers.AddRange(drawersNonVehicle[vehicle]);

            foreach (var d in drawers)
                d.Enqueue();
        }

        /// <summary>
        /// When the vehicle lock is not obtained the call returns without drawing; the lock is
        /// always released in the finally block.
        /// </summary>
        public void Draw(ComplexVehicle cv, DrawParts parts = DrawParts.All)
        {
            if (!cv.Lock(10))
            {
                Debug.WriteLine("Failed to acquire lock");
                return;
            }
            try
            {

                // Drawer lists are snapshotted under the lock before the work moves to the UI
                // thread.
                List<VehicleDrawer> listV = new List<VehicleDrawer>();
                List<NonVehicleDrawer> listNV = new List<NonVehicleDrawer>();
                if ((parts.HasFlag(DrawParts.Vehicle) || parts.HasFlag(DrawParts.Wheels)) && drawersVehicle.ContainsKey(cv))
                    listV.AddRange(drawersVehicle[cv]);
                if (parts.HasFlag(DrawParts.NonVehicle) && drawersNonVehicle.ContainsKey(cv))
                    listNV.AddRange(drawersNonVehicle[cv]);

                ThreadManager thread = myPlugin.DI.Get<ThreadManager>();
                thread.RunOnUiThread(() =>
                {
                    using (doc.LockDocument())
                    {
                        using (var tw = doc.StartTransaction())
                        {
                            foreach (var drawer in listV)
                            {
                                // Vehicle takes precedence: DrawWheels runs only when Wheels is
                                // set without Vehicle.
                                if (parts.HasFlag(DrawParts.Vehicle))
                                    drawer.Draw(tw);
                                else if (parts.HasFlag(DrawParts.Wheels))
                                    drawer.DrawWheels(tw);
                            }

                            foreach (var drawer in listNV)
                            {
                                // Each non-vehicle drawer is enqueued before it draws, inside the
                                // same transaction as the vehicle drawers.
                                drawer.Enqueue();
                                drawer.Draw(tw);
                            }
                            // All drawers commit together in one transaction, while the document
                            // lock is held.
                            tw.Commit();
                        }

                        // The view follows the front vehicle's front point: while driving when
                        // TrackVehiclePosition is set, otherwise when TrackVehiclePositionHistory
                        // is set.
                        if ((settings.IsDriving && settings.TrackVehiclePosition) || (!settings.IsDriving && settings.TrackVehiclePositionHistory))
                        {
                            doc.Editor.SetViewCenter(CADGraphicsConverter.ToCADPoint(cv.FrontVehicle.Position.FrontPoint.GetAsPoint3d()));
                        }
                    }
                });

            }
            catch (Exception e)
            {
                MyTraceSource.Error("Error DrawManager.Draw. (is CurrentDocument changed)" + e.Message);
            }
            finally
            {
                cv.Unlock();
            }
        }

        /// <summary>
        /// IsMarkVehicle is set only around cloning and drawing the clone. The clone takes each
        /// source vehicle's steering angle by index and is drawn with all parts.
        /// </summary>
        public MarkResult Mark(ComplexBuilder builder, ComplexVehicle sourceVehicle, ComplexBuilderFactory factory)
        {
            var result = new MarkResult();
            factory.IsMarkVehicle = true;
            var copy = factory.CreateClone(sourceVehicle, builder);
            for (int i = 0; i < copy.Count; i++)
            {
                var vehicle = sourceVehicle[i];
                var vehicleNew = copy[i];
                vehicleNew.SteerAngleDeg = vehicle.SteerAngleDeg;
            }
            Draw(copy);
            factory.IsMarkVehicle = false;

            // The second transaction moves the clone's entities to the mark layer and lets
            // cloneable non-vehicle drawers of the source vehicle copy their entities.
            using (var tw = doc.StartTransaction())
            {
                var layer = myPlugin.DI.Get<GlobalSettings>().Layers.Mark;
                foreach (var vehicle in GetAllVehicleDrawers(copy))
                {
                    var ids = vehicle.GetObjectIds();
                    if (vehicle != null)
                        result.VehicleObjects.AddRange(ids);
                    foreach (var id in ids)
                    {
                        var obj = tw.GetObjectWrite<Entity>(id, false);
                        obj.Layer = layer;
                    }
                    // 256 is AutoCAD's ByLayer color index, so the hatch takes the mark layer's
                    // color.
                    vehicle.SetChasisHatchColorIndex(doc, 256);
                }
                foreach (var nonVeh in GetAllNonVehicleDrawers(sourceVehicle))
                {
                    if (!(nonVeh is INonVehicleDrawerCloneable nonvehDrawer))
                        continue;

                    nonvehDrawer.CloneEntities(tw);
                }
                tw.Commit();
            }

            return result;
        }
    }

    /// <summary>
    /// Object ids collected by Mark, split into vehicle and non-vehicle entities.
    /// </summary>
    public class MarkResult
    {
        public List<ObjectId> VehicleObjects { get; } = new List<ObjectId>();
        public List<ObjectId> NonVehicleObjects { get; } = new List<ObjectId>();
    }

}
