/*
 * Lets the user classify the vertices of a main path's 3D polyline by point type, optionally with
 * a matching terrain polyline, and passes the result to the loading manager. GetPoints reads both
 * polylines' vertices, attaches a PointChanged handler that keeps the inherited mainPathMarker in
 * step with the rule manager, and delegates to getPoints. getPoints assigns types automatically
 * when the vertex count equals the minimum. Otherwise it prompts for main points, unless terrain
 * data already supplied them, and then for LHP and KMP points through selectPoints. Cancellation
 * travels as UserCanceledException up to GetPoints, which disposes the marker and returns null.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.DatabaseTypesExtensions;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Common.CAD;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes;
using MyExceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections
{
    public class ManualSelection : PointsSelection
    {
        /// <summary>
        /// Same object as the path type given to the constructor; all selection rules and point
        /// assignments go through it.
        /// </summary>
        public IPointsRuleCheck RuleMgr { get; }

        public ManualSelection(Document doc, ObjectId polyline3dId, IPathType pathMgr, ObjectId? terrainpl3dId = null) : base(doc, polyline3dId, pathMgr, terrainpl3dId)
        {
            RuleMgr = pathMgr;
        }

        /// <summary>
        /// Lets the user assign point types to the polyline points.
        /// </summary>
        /// <returns>IEnumerable of Points</returns>
        public override IEnumerable<ILoadedPoints> GetPoints()
        {
            IEnumerable<ILoadedPoints> returnValue = null;
            List<Point3d> points = new List<Point3d>();
            // Stays null when no terrain polyline was given, and getPoints and the rule manager
            // calls then receive null.
            List<Point3d> terrainPoints = null;

            #region Get points from the polyline
            using (var tr = doc.StartTransaction())
            {
                Polyline3d polyline = tr.GetObjectRead<Polyline3d>(mainPoly3dId);
                points = polyline.GetPoints((Transaction)tr).ToList();

                // ObjectId.Null means the optional terrain polyline was not supplied.
                if (terrainPoly3dId != ObjectId.Null)
                {
                    polyline = tr.GetObjectRead<Polyline3d>(terrainPoly3dId);
                    terrainPoints = polyline.GetPoints((Transaction)tr).ToList();
                }

                tr.Commit();
            }
            #endregion

            bool wasCanceled = false;

            // The lambda reads mainPathMarker when an event fires, not when it is created, so
            // attaching it before the marker is built below works as long as no change is raised
            // in between.
            Action<PointTypeChangedEventArgs> onPointChanged = (e) =>
            {
                if (e.NewValue.HasValue)
                    mainPathMarker.ApplyValue(e.Index, points[e.Index], e.NewValue.Value);
                else
                    mainPathMarker.Remove(e.Index);
            };
            
            try
            {
                RuleMgr.PointChanged += onPointChanged;

                mainPathMarker = new TempMarker(doc);
                
                mainPathMarker.Initialize();
               
                returnValue = getPoints(points,terrainPoints);
            }
            catch (UserCanceledException)
            {
                wasCanceled = true;
                return null;
            }
            catch (Exception)
            {
                // Any other failure also counts as cancelled, so the markers are removed in
                // finally before the exception is rethrown.
                wasCanceled = true;
                throw;
            }
            finally
            {
                RuleMgr.PointChanged -= onPointChanged;
                // Markers are deleted here on cancel or failure, or when ManuallyDeleteMarker is
                // set; after a successful run without that flag, mainPathMarker stays assigned
                // with its markers drawn.
                if (ManuallyDeleteMarker | wasCanceled)
                {
                    mainPathMarker.Dispose();
                    mainPathMarker = null;
                }
            }
            return returnValue;
        }

        private IEnumerable<ILoadedPoints> getPoints(List<Point3d> points, List<Point3d> terrainPoints = null)
        {
            // Initialized before the count test, so both the automatic and the interactive path
            // start from the rule manager's initial assignment.
            RuleMgr.InitializePoints(points);


            if (points.Count == RuleMgr.MinimumPointsCount)
            {
                // In the minimum-count shortcut, types are assigned automatically and the terrain
                // points, possibly null, are offered to the rule manager, with no prompt shown.
                RuleMgr.AutoAssign();

                RuleMgr.TryUseTerrain(terrainPoints);
                return loadingMgr.ProcessPoints();
            }

            #region Get a user input
            // Only an answer of 1 skips LHP picking; the limits let 0 to 2 through, and both 0 and
            // 2 lead to picking LHP with the rest made KMP.
            PromptIntegerOptions piO =
                new PromptIntegerOptions("Select points: 1 - LHP, 2 - LHP and KMP ");
            piO.Keywords.Add(1.ToString());
            piO.Keywords.Add(2.ToString());
            piO.Keywords.Default = piO.Keywords[0].DisplayName;
            piO.Keywords.Default = piO.Keywords[1].DisplayName;
            piO.LowerLimit = 0;
            piO.UpperLimit = piO.Keywords.Count;
            piO.AllowArbitraryInput = false;
            piO.AllowNone = false;

            PromptIntegerResult result = doc.Editor.GetInteger(piO);
            bool onlyLHP = result.Value == 1;
            #endregion

            #region Zoom
            CADZoomHelper.ZoomToEntities(doc, new ObjectId[] { mainPoly3dId }, 5);
            #endregion

            bool wasCanceled = false;

            object currentPdMode = null;
            // OSNAP and PDMODE are changed before the try, and the finally block restores both
            // whether picking ends normally, by cancel or by an exception.
            SystemVariables.SaveCurrentOsnap();
            SystemVariables.SetOsnap(Osnap.EndPoint);
            currentPdMode = SystemVariables.GetSystemVariable("PDMODE");
            SystemVariables.SetSystemVariable("PDMODE", 2);
            try
            {
                SupportedPoint currentPoint = RuleMgr.MainPointType;

                using (var pm = PointMonitor.Start(doc.Editor))
                using (var tt = Tooltip.GetTooltip())
                {
                    tt.MovementSource = pm;
                    tt.IsTransparent = false;

                    RuleMgr.SetState(PointSelectionState.MainPoint);
                    // With terrain points, the rule manager may derive SMPs from them; if it then
                    // reports TerrainPointsUsed, main point picking below is skipped.
                    if (terrainPoints != null)
                    {
                        RuleMgr.TrySetSmpFromDMP(terrainPoints);
                    }
                    try
                    {
                        // RAP gets an extra word in the tooltip text, and other main point types
                        // are named as they are.
                        string pt = currentPoint.ToString();
                        if (currentPoint == SupportedPoint.RAP)
                            pt = " input " + pt;

                        string msg = $"Select {pt} points.\n";
                        tt.DisplayedText = msg;
                        if (!RuleMgr.TerrainPointsUsed)
                        {
                            // The main point type taken from the rule manager decides what this
                            // first round of picks assigns.
                            selectPoints(mainPathMarker, tt, currentPoint);
                        }

                        // From here on picks are LHP; with onlyLHP the remaining points are given
                        // LHP by the rule manager without any picking.
                        currentPoint = SupportedPoint.LHP;
                        tt.SetVisible(false);
                        RuleMgr.SetState(PointSelectionState.LhpPoint);
                        if (onlyLHP)
                        {
                            RuleMgr.AssignRemaining(SupportedPoint.LHP);
                        }
                        else
                        {
                            tt.SetVisible(true);
                            msg = $"Select LHP points. \nUnselected points will be KMP points";
                            tt.DisplayedText = msg;
                            selectPoints(mainPathMarker, tt, currentPoint);

                            // The KmpPoint state is set before AssignRemaining, so leftover
                            // vertices are assigned as KMP under that state.
                            RuleMgr.SetState(PointSelectionState.KmpPoint);
                            RuleMgr.AssignRemaining(SupportedPoint.KMP);
                            tt.SetVisible(false);
                        }


                        // Esc at this confirmation cancels the whole run even though all points
                        // are already assigned.
                        PromptResult prompt = doc.Editor.GetString(
                            new PromptStringOptions("Press Enter to continue, Esc to cancel:"));


                        if (prompt.Status == PromptStatus.Cancel)
                            wasCanceled = true;
                    }
                    catch (UserCanceledException)
                    {
                        wasCanceled = true;
                    }
                }
            }
            finally
            {

                SystemVariables.ApplySavedOsnap();
                SystemVariables.SetSystemVariable("PDMODE", currentPdMode);

            }

            // Here cancellation leaves as an exception, which GetPoints turns into a null result
            // after disposing the markers.
            if (wasCanceled)
                throw new UserCanceledException("");
            return loadingMgr.ProcessPoints();
        }

        /// <summary>
        /// Lets the user pick polyline points of the given type.
        /// </summary>
        /// <param name="currentPointType">The type of point</param>
        private void selectPoints(TempMarker tempMarker, Tooltip tt, SupportedPoint currentPointType)
        {
            string selType = currentPointType.ToString();
            string msg = $"Select {selType} points (or press Enter to proceed): ";
            PromptPointOptions ppo =
                new PromptPointOptions($"Select {currentPointType.ToString()} points:");
            ppo.AllowArbitraryInput = false;
            ppo.AllowNone = true;
            while (true)
            {
                doc.SetFocus();

                doc.Editor.WriteMessage(msg);
                doc.Editor.SetImpliedSelection(new ObjectId[] { mainPoly3dId });
                PromptPointResult ppr = doc.Editor.GetPoint(ppo);

                if (ppr.Status == PromptStatus.None)
                {
                    // A non-null list means the state is invalid: up to four messages are shown (j
                    // 0 to 3, breaking at 4) and picking resumes. A null list ends the loop.
                    List<RuleCheckItem> error = RuleMgr.CheckCurrentState();
                    if (error != null)
                    {
                        string errorMessage = "Selected points are not valid.\n";

                        for (int j = 0; j < error.Count; j++)
                        {
                            if (j > 3)
                                break;

                            errorMessage += $"{j}: {error[j].Message}\n";
                        }

                        System.Windows.Forms.MessageBox.Show(errorMessage);
                        continue;
                    }
                    break;
                }

                // A vertex pick arrives as OK. Any status other than OK or None counts as
                // cancel.
                if (ppr.Status != PromptStatus.OK)
                {
                    throw new UserCanceledException("");
                }

                using (var tr = doc.StartTransaction())
                {
                    Polyline3d polyline = tr.GetObjectRead <Polyline3d>(mainPoly3dId);
                    if (polyline.IsPointOnPolyline(ppr.Value))
                    {

                        // Truncating the parameter gives the vertex at or before the pick; with
                        // endpoint snap the pick lands exactly on a vertex, e.g. parameter 2.0 for
                        // the third vertex.
                        int index = (int)polyline.GetParameterAtPoint(ppr.Value);
                       
                        if (!tempMarker.DoesExist(index))
                        {
                            // For an SMP on a vertical step (next vertex with equal X and Y), the
                            // pick moves to the next vertex unless that one is higher, which is
                            // only logged. Vertex 7 at Z 5 and vertex 8 at Z 3 give index 8;
                            // vertex 8 at Z 6 keeps 7.
                            if (currentPointType == SupportedPoint.SMP)
                            {
                                //Fix a problem where the SMP is selected at the PolyLine point above.
                                if ((index + 1) <= polyline.EndParam)
                                {
                                    Point3d point = polyline.GetPointAtParameter(index + 1);
                                    Point3d pointAtThis = polyline.GetPointAtParameter(index);
                                    if (point.X.AreEqual(pointAtThis.X) && point.Y.AreEqual(pointAtThis.Y))
                                    {
                                        if (point.Z > pointAtThis.Z)
                                            MyLog.MyTraceSource.Warning($"Point at index {index} has invalid SMP");
                                        else
                                            index++;

                                    }
                                }
                            }

                            // Selection goes through the rule manager; the marker appears only
                            // through its PointChanged event, not by a direct call here.
                            if (RuleMgr.CanUserSelectPoint(index,currentPointType))
                                RuleMgr.SelectIndex(index, currentPointType);
                            else
                                doc.Editor.WriteMessage($"Point can't be selected as {selType}!\n");
                        }
                        else
                        {
                            // A second pick on a marked vertex unselects it, subject to
                            // CanUserUnselectPoint; a refused removal gives no message.
                            if (RuleMgr.CanUserUnselectPoint(index))
                                RuleMgr.UnselectIndex(index);
                        }
                    }
                    else
                    {
                        doc.Editor.WriteMessage("Point is not on polyline.\n");
                    }
                    tr.Commit();
                }
            }
        }
    }
}
