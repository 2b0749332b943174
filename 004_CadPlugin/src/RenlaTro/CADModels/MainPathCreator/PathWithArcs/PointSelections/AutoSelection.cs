/*
 * Reads the vertices of the main 3D polyline and, when one is given, of a terrain polyline, then
 * lets the rule manager assign point types automatically while a temporary marker shows each
 * change. GetPoints reads the points in one committed transaction, creates and initializes the
 * marker, and subscribes a handler to PointChanged. It then calls getPoints, which runs
 * initialization, auto-assignment and the optional terrain check before returning the loading
 * manager's processed points. The handler is always unsubscribed afterwards. The marker is
 * disposed on failure or when ManuallyDeleteMarker is set; otherwise it stays until DeleteMarker
 * is called.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections
{
    public class AutoSelection : PointsSelection
    {
        public IPointsRuleCheck RuleMgr { get; }

        public AutoSelection(Document doc, ObjectId polyline3dId,
            IPathType loadMgr,
            ObjectId? terrainpl3dId = null)
            : base(doc, polyline3dId, loadMgr, terrainpl3dId)
        {
            // The same object passed to the base as the loading manager is kept here as the rule
            // checker, so RuleMgr and loadingMgr refer to one instance.
            RuleMgr = loadMgr;
        }

        public override IEnumerable<ILoadedPoints> GetPoints()
        {
            // get points from database
            List<Point3d> sourcePoints = null;
            List<Point3d> terrainPoints = null;
            using (var tw = doc.StartTransaction())
            {
                var poly = tw.GetObjectRead<Polyline3d>(mainPoly3dId);
                sourcePoints = poly.GetPoints(tw).ToList();

                // The base constructor turns a missing terrain id into ObjectId.Null, so in that
                // case terrainPoints stays null and getPoints skips the terrain check.
                if (terrainPoly3dId != ObjectId.Null)
                {
                    poly = tw.GetObjectRead<Polyline3d>(terrainPoly3dId);
                    terrainPoints = poly.GetPoints(tw).ToList();
                }

                tw.Commit();
            }

            IEnumerable<ILoadedPoints> result = null;
            bool shouldDelete = false;
            // e.Index is used to index sourcePoints, so it must lie within the main polyline's
            // vertex range. A null NewValue leaves the marker unchanged.
            Action<PointTypeChangedEventArgs> pointChanged = (e) =>
            {
                if (e.NewValue != null)
                    mainPathMarker.ApplyValue(e.Index, sourcePoints[e.Index], e.NewValue.Value);
            };
            try
            {
                // The marker must exist before the handler is subscribed, because every event the
                // handler receives writes to it.
                mainPathMarker = new PointSelections.TempMarker(doc, true);
                mainPathMarker.Initialize();

                RuleMgr.PointChanged += pointChanged;
                result = getPoints(sourcePoints, terrainPoints);
            }
            catch (Exception)
            {
                // The marker is removed on any failure before the exception is rethrown, so a
                // half-finished selection leaves no temporary graphics behind.
                shouldDelete = true;
                throw;
            }
            finally
            {
                // Unsubscribing here on every path stops later rule changes from reaching this
                // handler and a marker that may already be disposed.
                RuleMgr.PointChanged -= pointChanged;
                if (this.ManuallyDeleteMarker || shouldDelete)
                {
                    mainPathMarker.Dispose();
                    mainPathMarker = null;
                }
            }

            return result;
        }

        IEnumerable<ILoadedPoints> getPoints(List<Point3d> points, List<Point3d> terrainPoints = null)
        {
            // validate points and start some events
            RuleMgr.InitializePoints(points);
            // InitializePoints runs before AutoAssign. Any PointChanged raised during these calls
            // reaches the marker through the handler subscribed in GetPoints.
            RuleMgr.AutoAssign();

            IEnumerable<ILoadedPoints> result;
            if (terrainPoints != null)
            {
                // validate if terrain points fit points OK
                bool terrainVerified = RuleMgr.TryUseTerrain(terrainPoints);
                // A terrain mismatch does not abort the selection: the user is told, a warning is
                // logged, and processing continues without terrain.
                if (!terrainVerified)
                {
                    MessageBox.Show("Terrain points do not match main points (RAP, SMP2 or SMP)!\nTerrain is not used.");
                    MyLog.MyTraceSource.Warning("Provided terrain points do not fit main points.");
                }
            }

            // The result comes from loadingMgr, the same instance as RuleMgr, so it reflects the
            // assignments made above.
            result = loadingMgr.ProcessPoints();
            return result;
        }
    }
}
