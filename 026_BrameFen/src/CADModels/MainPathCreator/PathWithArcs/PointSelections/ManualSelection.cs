/*
 * Runs the interactive classification of a main 3D polyline's vertices into main-point, LHP and
 * KMP types, optionally using a terrain polyline, and returns the loaded points. GetPoints reads
 * both polylines, wires RuleMgr's PointChanged event to the mainPathMarker field and calls
 * getPoints. getPoints either assigns types automatically at the minimum vertex count or prompts
 * for main points, then LHP by hand or automatically, with the rest becoming KMP. A cancel
 * anywhere travels as UserCanceledException to GetPoints, which returns null. Markers are disposed
 * on cancel, on error or when ManuallyDeleteMarker is set; otherwise they stay in the drawing.
 */
using BrameFen.CADModels.CADHelpers;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using MyExceptions;
using Exception = System.Exception;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using CadPlugin.Common;
using CadPlugin.Common.CAD;
using System.Windows.Forms;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections
{
    public class ManualSelection : PointsSelection
    {
        /// <summary>
        /// Same object as the path type passed in, used through its rule-checking side: it tracks
        /// each vertex's type and raises PointChanged.
        /// </summary>
        public IPointsRuleCheck RuleMgr { get; }

        public ManualSelection(Document doc, ObjectId polyline3dId, IPathType pathMgr, ObjectId? terrainpl3dId = null)
            : base(doc, polyline3dId, pathMgr, terrainpl3dId)
        {
            RuleMgr = pathMgr;
        }

        public override IEnumerable<ILoadedPoints> GetPoints()
        {
            // Stays null when the user cancels, so null is the cancel result.
            IEnumerable<ILoadedPoints> enumeration = null;

            List<Point3d> points;
            List<Point3d>? terrainPoints = null;
            using (TransactionWrapper tw = doc.StartTransaction())
            {
                Polyline3d pl3 = tw.GetObjectRead<Polyline3d>(mainPoly3dId);
                points = pl3.GetPoints(tw).ToList();
                // Terrain vertices are read only when a terrain polyline was given; otherwise
                // terrainPoints stays null and getPoints skips TrySetSmpFromDMP.
                if (terrainPoly3dId != ObjectId.Null)
                {
                    pl3 = tw.GetObjectRead<Polyline3d>(terrainPoly3dId);
                    terrainPoints = pl3.GetPoints(tw).ToList();
                }
                tw.Commit();
            }

            // Keeps mainPathMarker in step with RuleMgr: E.Index indexes points, and a null
            // NewValue erases that vertex's marker. The field is read when the event fires, so it
            // must be assigned before any change is raised.
            Action<PointTypeChangedEventArgs> pointChanged = E =>
            {
                if (E.NewValue.HasValue)
                    mainPathMarker.ApplyValue(E.Index, points[E.Index], E.NewValue.Value);
                else
                    mainPathMarker.Remove(E.Index);
            };

            bool cancel = false;
            try
            {
                RuleMgr.PointChanged += pointChanged;

                // Created after subscribing but before getPoints, whose InitializePoints call may
                // raise the first change events.
                mainPathMarker = new TempMarker(doc);
                mainPathMarker.Initialize();

                enumeration = getPoints(points, terrainPoints);
            }
            catch (UserCanceledException)
            {
                // The cancel is swallowed here; enumeration is still null and becomes the return
                // value.
                cancel = true;
            }
            catch (Exception)
            {
                // Delete all temp markers on error
                cancel = true;
                // The flag is set before rethrowing so the finally still deletes the markers.
                throw;
            }
            finally
            {
                // Unsubscribing in finally keeps later rule changes from reaching the marker,
                // whether or not it is disposed below.
                RuleMgr.PointChanged -= pointChanged;

                // Markers survive only a successful run with ManuallyDeleteMarker false; then the
                // field still holds the TempMarker after return.
                if (ManuallyDeleteMarker | cancel) // if not going to create mainpath
                {
                    mainPathMarker.Dispose();
                    mainPathMarker = null;
                }
            }

            return enumeration;
        }

        private IEnumerable<ILoadedPoints> getPoints(
            List<Point3d> points,
            List<Point3d>? terrainPoints = null)
        {
            // Initialization comes first, so the minimum-count shortcut and the interactive path
            // both start from the initial types.
            RuleMgr.InitializePoints(points);
            if (points.Count == RuleMgr.MinimumPointsCount)
            {
                // Exactly the minimum number of vertices: types are assigned automatically,
                // terrain data is tried, and no prompt is shown.
                RuleMgr.AutoAssign();
                RuleMgr.TryUseTerrain(terrainPoints);
                return loadingMgr.ProcessPoints();
            }

            PromptIntegerOptions pio = new PromptIntegerOptions("Select points: 1 - LHP, 2 - LHP and KMP ");
            pio.Keywords.Add("1");
            pio.Keywords.Add("2");
            pio.Keywords.Default = pio.Keywords[0].DisplayName;
            pio.Keywords.Default = pio.Keywords[1].DisplayName;
            // The range 0..2 follows the keyword count; only 1 means automatic LHP, so 0 and 2
            // both lead to manual LHP picking.
            pio.LowerLimit = 0;
            pio.UpperLimit = pio.Keywords.Count;
            pio.AllowArbitraryInput = false;
            pio.AllowNone = false;

            PromptIntegerResult pir = doc.Editor.GetInteger(pio);
            // Anything but a number or keyword, such as Esc, becomes UserCanceledException, which
            // GetPoints turns into a null result.
            if (pir.Status != PromptStatus.OK && pir.Status != PromptStatus.Keyword)
                throw new UserCanceledException("");

            bool autoCompleteLHP = pir.Status == PromptStatus.Keyword
                ? pir.StringResult == "1"
                : (pir.Value == 1);

            CADZoomHelper.ZoomToEntities(doc, new[] { mainPoly3dId }, 5);

            bool skipEscape = false;

            // Snaps and PDMODE are changed before the try, so the finally only restores what was
            // actually saved.
            SystemVariables.SaveCurrentOsnap();
            SystemVariables.SetOsnap(Osnap.SuppressCurrentSettings);
            object prevPdmode = SystemVariables.GetSystemVariable("PDMODE");
            SystemVariables.SetSystemVariable("PDMODE", 2);
            try
            {
                // The main point type depends on the path type; when it is SMP, the vertical-step
                // adjustment in selectPoints applies.
                SupportedPoint sp = RuleMgr.MainPointType;

                using PointMonitor pt = PointMonitor.Start(doc.Editor);
                using Tooltip tt = Tooltip.GetTooltip();
                // The tooltip follows the point monitor so its text stays near the cursor.
                tt.MovementSource = pt;
                tt.IsTransparent = false;
                RuleMgr.SetState(PointSelectionState.MainPoint);

                // With terrain vertices, RuleMgr may set SMP points from them; when
                // TerrainPointsUsed then reports true, the manual main-point step below is
                // skipped.
                if (terrainPoints != null)
                {
                    RuleMgr.TrySetSmpFromDMP(terrainPoints);
                }

                try
                {
                    string s = sp.ToString();
                    if (sp == SupportedPoint.RAP)
                        s = " input " + s;
                    string msg = "Select " + s + " points.\n";
                    tt.DisplayedText = msg;

                    if (!RuleMgr.TerrainPointsUsed)
                    {
                        selectPoints(mainPathMarker, tt, sp);
                    }

                    // From here on, picks are LHP; the tooltip stays hidden unless manual LHP
                    // selection follows.
                    sp = SupportedPoint.LHP;
                    tt.SetVisible(false);

                    RuleMgr.SetState(PointSelectionState.LhpPoint);

                    if (autoCompleteLHP)
                    {
                        // Every vertex still untyped becomes LHP.
                        RuleMgr.AssignRemaining(SupportedPoint.LHP);
                    }
                    else
                    {
                        tt.SetVisible(true);
                        msg = "Select LHP points. \nUnselected points will be KMP points";
                        tt.DisplayedText = msg;
                        selectPoints(mainPathMarker, tt, sp);
                        RuleMgr.SetState(PointSelectionState.KmpPoint);
                        // Leftover vertices become KMP, matching the tooltip text.
                        RuleMgr.AssignRemaining(SupportedPoint.KMP);
                        tt.SetVisible(false);
                    }

                    // Allow user to finish
                    PromptResult pr2 = doc.Editor.GetString(new PromptStringOptions("Press Enter to continue, Esc to cancel:"));
                    // Esc at the last prompt is treated like any other cancel.
                    if (pr2.Status == PromptStatus.Cancel)
                        skipEscape = true;
                }
                catch (UserCanceledException)
                {
                    // A cancel inside picking is recorded rather than rethrown, so the finally
                    // restores the settings first.
                    skipEscape = true;
                }
            }
            finally
            {
                // Restores the saved snaps and the earlier PDMODE on every exit, including
                // exceptions.
                SystemVariables.ApplySavedOsnap();
                SystemVariables.SetSystemVariable("PDMODE", prevPdmode);
            }

            // The cancel is rethrown only after cleanup, so GetPoints disposes the markers and
            // returns null.
            if (skipEscape) throw new UserCanceledException("");
            // loadingMgr, from the base class, converts the assigned types into loaded points.
            return loadingMgr.ProcessPoints();
        }

        /// <summary>
        /// Each click on the polyline toggles its vertex for the current type; the loop ends on
        /// Enter once RuleMgr finds the state valid, or throws on cancel.
        /// </summary>
        private void selectPoints(TempMarker tempMarker, Tooltip tt, SupportedPoint currentPointType)
        {
            string type = currentPointType.ToString();
            string message = "Select " + type + " points (or press Enter to proceed): ";
            PromptPointOptions ppo = new PromptPointOptions("Select " + currentPointType.ToString() + " points:");
            ppo.AllowArbitraryInput = false;
            // AllowNone lets Enter return status None, the normal way to finish.
            ppo.AllowNone = true;

            while (true)
            {
                doc.SetFocus();
                doc.Editor.WriteMessage(message);
                doc.Editor.SetImpliedSelection(new ObjectId[] { mainPoly3dId });
                PromptPointResult ppr = doc.Editor.GetPoint(ppo);

                if (ppr.Status == PromptStatus.None)
                {
                    // Null means the rules are satisfied; otherwise the problems are shown and
                    // picking continues.
                    var result = RuleMgr.CheckCurrentState();
                    if (result == null)
                    {
                        return;
                    }

                    string msg = $"Selected points are not valid.\n";
                    for (int i = 0; i < result.Count; i++)
                    {
                        const int maxToShow = 3;
                        // With maxToShow at 3 the loop breaks at i = 4, so at most four messages,
                        // numbered 0 to 3, are shown.
                        if (i > maxToShow)
                        {
                            break;
                        }
                        msg += $"{i}: {result[i].Message}\n";
                    }

                    MessageBox.Show(msg);

                    continue;
                }

                // Esc or any other failed status leaves through UserCanceledException.
                if (ppr.Status != PromptStatus.OK)
                    throw new UserCanceledException("");
                using TransactionWrapper tw = doc.StartTransaction();
                Polyline3d pl3 = tw.GetObjectRead<Polyline3d>(mainPoly3dId);

                if (pl3.IsPointOnPolyline(ppr.Value))
                {
                    // Truncating the parameter maps a pick to the vertex that starts its segment:
                    // parameter 2.4 gives vertex 2.
                    int index = (int)pl3.GetParameterAtPoint(ppr.Value);

                    // A vertex that already has a marker is unselected instead, if RuleMgr allows
                    // it.
                    if (!tempMarker.DoesExist(index))
                    {
                        // An SMP on a vertical step moves to the next vertex when that vertex is
                        // not higher: vertex 7 at (0,0,5) and vertex 8 at (0,0,2) put the SMP on
                        // vertex 8. A higher next vertex only logs a warning.
                        if (currentPointType == SupportedPoint.SMP)
                        {
                            // Keeps index + 1 within the last vertex parameter.
                            if (index + 1 <= pl3.EndParam)
                            {
                                Point3d nextPt = pl3.GetPointAtParameter(index + 1);
                                Point3d currentPt = pl3.GetPointAtParameter(index);
                                if (DoubleHelper.AreEqual(nextPt.X, currentPt.X) && DoubleHelper.AreEqual(nextPt.Y, currentPt.Y))
                                {
                                    if (nextPt.Z > currentPt.Z)
                                        MyLog.MyTraceSource.Warning($"Point at index {index} has invalid SMP");
                                    else
                                        index++;
                                }
                            }
                        }

                        // RuleMgr decides whether the type is allowed; any PointChanged it raises
                        // updates mainPathMarker through the handler.
                        if (RuleMgr.CanUserSelectPoint(index, currentPointType))
                            RuleMgr.SelectIndex(index, currentPointType);
                        else
                            doc.Editor.WriteMessage("Point can't be selected as " + type + "!\n");
                    }
                    else
                    {
                        if (RuleMgr.CanUserUnselectPoint(index))
                            RuleMgr.UnselectIndex(index);
                    }
                }
                else
                {
                    doc.Editor.WriteMessage("Point is not on polyline.\n");
                }

                // The read-only transaction is committed before the next prompt; the using
                // declaration disposes it at the end of each iteration.
                tw.Commit();
            }
        }
    }
}
