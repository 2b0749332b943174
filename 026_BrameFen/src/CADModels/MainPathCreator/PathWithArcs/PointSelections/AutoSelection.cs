/*
 * Reads the vertices of a main 3D polyline and, when given, a terrain 3D polyline, then lets a
 * rules object assign point types while a temporary marker shows each change in the drawing. The
 * object passed in as loadMgr plays two roles: it is the rule checker (RuleMgr), and through the
 * base class it is the loading manager whose ProcessPoints builds the result. The marker is
 * created before rule processing and is fed through the PointChanged event. It is kept afterwards
 * unless ManuallyDeleteMarker is set or processing threw.
 */
using CadPlugin.Common;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections
{
    public class AutoSelection : PointsSelection
    {
        public IPointsRuleCheck RuleMgr { get; }


        public AutoSelection(Document doc, ObjectId polyline3dId, IPathType loadMgr, ObjectId? terrainpl3dId = null)
            : base(doc, polyline3dId, loadMgr, terrainpl3dId)
        {
            // This is the same instance as the base loadingMgr, so the types assigned through
            // RuleMgr are the ones ProcessPoints later works on.
            RuleMgr = loadMgr;

        }
        public override IEnumerable<ILoadedPoints> GetPoints()
        {
            List<Point3d> sourcePoints = null;
            List<Point3d> terrainPoints = null;

            using (var tw = doc.StartTransaction())
            {
                var poly3dObj = tw.GetObjectRead<Polyline3d>(mainPoly3dId);
                sourcePoints = poly3dObj.GetPoints(tw).ToList();
                // The base constructor turns a missing terrain id into ObjectId.Null. In that case
                // this block is skipped and terrainPoints stays null, which makes getPoints skip
                // the terrain step.
                if (terrainPoly3dId != ObjectId.Null)
                {
                    poly3dObj = tw.GetObjectRead<Polyline3d>(terrainPoly3dId);
                    terrainPoints = poly3dObj.GetPoints(tw).ToList();
                }
                tw.Commit();
            }


            IEnumerable<ILoadedPoints> pointsCollection = null;
            bool threw = false;

            //Delegate for updating marker for each value change of point.
            void markerUpdate(PointTypeChangedEventArgs e)
            {
                // A change that clears a type (no new value) leaves the marker as it is. e.Index
                // is used directly as an index into sourcePoints, which is the same list handed to
                // InitializePoints.
                if (e.NewValue.HasValue)
                    mainPathMarker.ApplyValue(e.Index, sourcePoints[e.Index], e.NewValue.Value);
            }

            try
            {
                //Create a marker
                mainPathMarker = new TempMarker(doc, true);
                mainPathMarker.Initialize();


                //Subscribe on value changed event.
                RuleMgr.PointChanged += markerUpdate;

                pointsCollection = getPoints(sourcePoints, terrainPoints);
            }
            catch (Exception)
            {
                threw = true;
                throw;
            }
            finally
            {
                // The handler is removed on both success and failure, so later rule changes no
                // longer reach this marker.
                RuleMgr.PointChanged -= markerUpdate;

                //Dispose marker (Marker is handling Commit/Rollback in transaction it creates..
                if (ManuallyDeleteMarker | threw)
                {
                    mainPathMarker.Dispose();
                    mainPathMarker = null;
                }
            }

            return pointsCollection;
        }






        //I need Polyline3d GetPoints so I dont go trough the joints!
        private IEnumerable<ILoadedPoints> getPoints(List<Point3d> points, List<Point3d> terrainPoints = null)
        {
            RuleMgr.InitializePoints(points);
            RuleMgr.AutoAssign();

            IEnumerable<ILoadedPoints> pointsCollection;



            if (terrainPoints != null)
            {
                // A mismatch only shows a message and logs a warning; processing continues with
                // the main points alone.
                bool result = RuleMgr.TryUseTerrain(terrainPoints);
                if (!result)
                {
                    System.Windows.MessageBox.Show("Terrain points do not match main points (RAP, SMP2 or SMP)!\nTerrain is not used.");
                    MyLog.MyTraceSource.Warning("Provided terrain points do not fit main points.");
                }
            }




            pointsCollection = loadingMgr.ProcessPoints();

            return pointsCollection;
        }
    }
}
