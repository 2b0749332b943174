/*
 * Lets the user classify the vertices of a 3D polyline as LHP or KMP points at the AutoCAD command
 * line, then hands the result to the loading manager. GetPoints reads the vertices and assigns
 * types automatically when there are exactly the minimum count. Otherwise it asks whether to
 * auto-fill LHP or pick LHP by hand. While picking, RuleMgr holds each vertex's type and raises
 * PointChanged, and a TempMarker redraws a labelled marker for each vertex in response. Object
 * snap and PDMODE are changed for the session and restored in a finally block, and a cancel yields
 * null instead of points.
 */
using BrameFen.CADModels.CADHelpers;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using MyExceptions;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CadPlugin.Common;
using CadPlugin.Common.CAD;
using System.Windows.Forms;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections
{
    public class ConnectionManualSelection : PointsSelection
    {
        /// <summary>
        /// Same object as the path type passed in, used through its rule-checking side: it tracks
        /// each vertex's type and validates selections.
        /// </summary>
        public IPointsRuleCheck RuleMgr { get; }

        /// <summary>
        /// Passes null as the terrain id to the base, so no terrain polyline is supplied in this
        /// flow.
        /// </summary>
        public ConnectionManualSelection(Document doc, ObjectId polyline3dId, IPathType pathMgr)
            : base(doc, polyline3dId, pathMgr, null)
        {
            RuleMgr = pathMgr;
        }

        public override IEnumerable<ILoadedPoints> GetPoints()
        {
            List<Point3d> points = new();
            // Vertices are copied into a list in a short read transaction; a list index is the
            // vertex index used by markers and rules throughout.
            using (TransactionWrapper tw = doc.StartTransaction())
            {
                Polyline3d pl3 = tw.GetObjectRead<Polyline3d>(mainPoly3dId);
                points = pl3.GetPoints(tw).ToList();
                tw.Commit();
            }

            // With exactly the minimum number of vertices there is nothing to choose, so types are
            // assigned automatically and no prompt appears.
            if (points.Count == RuleMgr.MinimumPointsCount)
            {
                RuleMgr.InitializePoints(points);
                RuleMgr.AutoAssign();
                return loadingMgr.ProcessPoints();
            }

            PromptIntegerOptions pio = new PromptIntegerOptions("Select points: 1 - LHP, 2 - LHP and KMP ");
            pio.Keywords.Add("1");
            pio.Keywords.Add("2");
            pio.Keywords.Default = pio.Keywords[0].DisplayName;
            pio.Keywords.Default = pio.Keywords[1].DisplayName;
            // The range 0..2 follows the keyword count; only 1 selects automatic LHP, so 0 and 2
            // both lead to manual picking.
            pio.LowerLimit = 0;
            pio.UpperLimit = pio.Keywords.Count;
            pio.AllowArbitraryInput = false;
            pio.AllowNone = false;

            PromptIntegerResult pir = doc.Editor.GetInteger(pio);
            // Only Cancel aborts here, returning null; other statuses fall through to the Value
            // check below.
            if (pir.Status == PromptStatus.Cancel)
                return null;

            // Typed 1 and keyword 1 both mean every untyped vertex becomes LHP; anything else
            // starts manual LHP picking, with leftovers turned into KMP.
            bool autoCompleteLHP = pir.Status == PromptStatus.Keyword ? (pir.StringResult == "1") : (pir.Value == 1);

            CADZoomHelper.ZoomToEntities(doc, new[] { mainPoly3dId }, 5);

            // Declared outside the try so the finally can restore PDMODE; skipEscape records a
            // user cancel so that null is returned only after cleanup.
            object prevPdmode = null;
            bool skipEscape = false;

            try
            {
                // Running object snaps are saved and suppressed while picking, and PDMODE is set
                // to 2; the finally restores both.
                SystemVariables.SaveCurrentOsnap();
                SystemVariables.SetOsnap(Osnap.SuppressCurrentSettings);
                prevPdmode = SystemVariables.GetSystemVariable("PDMODE");
                SystemVariables.SetSystemVariable("PDMODE", 2);

                SupportedPoint sp = RuleMgr.MainPointType;

                // Temporary markers
                using TempMarker tempMarker = new TempMarker(doc);
                // Creates the marker block definition before any change event can call ApplyValue,
                // which inserts references of that block.
                tempMarker.Initialize();

                // Keep track of changes
                Action<PointTypeChangedEventArgs> pointChanged = E =>
                {
                    if (E.NewValue.HasValue)
                        tempMarker.ApplyValue(E.Index, points[E.Index], E.NewValue.Value);
                    else
                        tempMarker.Remove(E.Index);
                };
                // Subscribed before InitializePoints so that any changes raised while the initial
                // types are set also get markers.
                RuleMgr.PointChanged += pointChanged;

                IEnumerable<DefaultPoint> defPt = RuleMgr.InitializePoints(points);

                // The point monitor drives the tooltip so it follows the cursor; both are disposed
                // when selection ends.
                using (PointMonitor pt = PointMonitor.Start(doc.Editor))
                using (Tooltip tt = Tooltip.GetTooltip())
                {
                    try
                    {
                        tt.MovementSource = pt;
                        tt.IsTransparent = false;
                        string s = sp.ToString();
                        if (sp == SupportedPoint.RAP)
                            s = " input " + s;
                        string msg = "Select " + s + " points.\n";

                        // State passes through MainPoint straight to LhpPoint; this flow never
                        // prompts for main points.
                        RuleMgr.SetState(PointSelectionState.MainPoint);

                        sp = SupportedPoint.LHP;

                        // For a two-vertex polyline the tooltip stays hidden.
                        if (points.Count != 2) tt.SetVisible(true);

                        RuleMgr.SetState(PointSelectionState.LhpPoint);

                        if (autoCompleteLHP)
                        {
                            RuleMgr.AssignRemaining(SupportedPoint.LHP);
                        }
                        else
                        {
                            msg = "Select LHP points. \nUnselected points will be KMP points";
                            tt.DisplayedText = msg;
                            // Blocks until Enter is pressed on a valid selection, or throws
                            // UserCanceledException on Esc.
                            SelectPoints(tempMarker, tt, sp);
                            RuleMgr.SetState(PointSelectionState.KmpPoint);
                            // Every vertex still without a type becomes KMP, as the tooltip text
                            // says.
                            RuleMgr.AssignRemaining(SupportedPoint.KMP);
                        }

                        tt.SetVisible(false);


                        // Allow user to finish
                        PromptResult pr2 = doc.Editor.GetString(new PromptStringOptions("Press Enter to continue, Esc to cancel:"));
                        // Esc at this final prompt discards everything, just like a cancel during
                        // picking.
                        if (pr2.Status == PromptStatus.Cancel)
                            skipEscape = true;
                    }
                    catch (UserCanceledException)
                    {
                        skipEscape = true;
                    }
                }
                // Unsubscribed so later rule changes no longer reach this TempMarker, which its
                // using declaration disposes when the try block ends.
                RuleMgr.PointChanged -= pointChanged;
            }
            finally
            {
                // Runs on success, cancel and error alike, putting the saved snaps and the earlier
                // PDMODE back.
                SystemVariables.ApplySavedOsnap();
                SystemVariables.SetSystemVariable("PDMODE", prevPdmode);
            }
            if (skipEscape) return null;

            // loadingMgr, from the base class, turns the assigned types into loaded points.
            return loadingMgr.ProcessPoints();
        }

        /// <summary>
        /// Loops on point picks along the main polyline, toggling the picked vertex for the given
        /// type, until Enter is pressed and RuleMgr reports no problems.
        /// </summary>
        private void SelectPoints(TempMarker tempMarker, Tooltip tt, SupportedPoint currentPointType)
        {
            string type = currentPointType.ToString();
            string message = "Select " + type + " points (or press Enter to proceed): ";
            PromptPointOptions ppo = new PromptPointOptions("Select " + currentPointType.ToString() + " points:");
            ppo.AllowArbitraryInput = false;
            // AllowNone lets a bare Enter return status None, the only way out of the loop besides
            // cancelling.
            ppo.AllowNone = true;

            while (true)
            {
                doc.SetFocus();
                doc.Editor.WriteMessage(message);
                doc.Editor.SetImpliedSelection(new ObjectId[] { mainPoly3dId });
                PromptPointResult ppr = doc.Editor.GetPoint(ppo);

                if (ppr.Status == PromptStatus.None)
                {
                    // A null result means the current assignment passes the rules and selection
                    // ends; otherwise the list explains what is wrong and picking continues.
                    var result = RuleMgr.CheckCurrentState();
                    if (result == null)
                    {
                        return;
                    }

                    string msg = $"Selected points are not valid.\n";
                    for (int i = 0; i < result.Count; i++)
                    {
                        const int maxToShow = 3;
                        // With maxToShow at 3 the break happens at i = 4, so at most four
                        // messages, numbered 0 to 3, reach the message box.
                        if (i > maxToShow)
                        {
                            break;
                        }
                        msg += $"{i}: {result[i].Message}\n";
                    }

                    MessageBox.Show(msg);

                    continue;
                }

                // Any other status, such as Esc, leaves through UserCanceledException, which
                // GetPoints catches.
                if (ppr.Status != PromptStatus.OK)
                    throw new UserCanceledException("");
                using TransactionWrapper tw = doc.StartTransaction();
                Polyline3d pl3 = tw.GetObjectRead<Polyline3d>(mainPoly3dId);

                if (pl3.IsPointOnPolyline(ppr.Value))
                {
                    // Truncating the parameter maps a pick to the vertex that starts its segment:
                    // a pick at parameter 3.7 selects vertex 3.
                    int index = (int)pl3.GetParameterAtPoint(ppr.Value);

                    // An index that already has a marker is a pick to clear it; otherwise it is a
                    // pick to assign the current type.
                    if (!tempMarker.DoesExist(index))
                    {
                        // On a vertical step, where the next vertex shares X and Y, an SMP moves
                        // to the next vertex unless that one is higher, which is only logged.
                        // Vertex 4 at (10,5,3) and vertex 5 at (10,5,1) put the SMP on vertex 5.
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
                        // draws the marker through the handler in GetPoints.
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

                // The transaction is only read from; committing ends it before the next prompt,
                // and the using declaration disposes it at the end of each iteration.
                tw.Commit();
            }
        }
    }
}
