/*
 * Lets the user classify the vertices of a connection's 3D polyline by point type and then passes
 * the result to the loading manager. GetPoints reads the vertex positions. When their count equals
 * the rule manager's minimum, it assigns types automatically and shows no prompt. Otherwise it
 * asks whether only LHP or LHP and KMP points are wanted, sets object snap and point display for
 * picking, and runs SelectPoints, which toggles vertices through the rule manager. The rule
 * manager raises PointChanged, and a handler mirrors each change onto a TempMarker, while
 * cancelling at any prompt yields null.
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
using static CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes.PathWithArcs;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections
{
    public class ConnectionManualSelection : PointsSelection
    {
        /// <summary>
        /// Same object as the pathMgr given to the constructor, so every rule check and point
        /// assignment made here acts on that path type.
        /// </summary>
        public IPointsRuleCheck RuleMgr { get; }

        /// <summary>
        /// Meant for use with connections. Includes some restrictions
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="polyline3dId"></param>
        /// <param name="pathMgr"></param>
        public ConnectionManualSelection(Document doc, ObjectId polyline3dId, IPathType pathMgr) : base(doc, polyline3dId, pathMgr)
        {
            RuleMgr = pathMgr;
        }

        public override IEnumerable<ILoadedPoints> GetPoints()
        {
            List<Point3d> points = new List<Point3d>();
            #region Get points from the polyline
            using (var tr = doc.StartTransaction())
            {
                Polyline3d polyline = tr.GetObjectRead<Polyline3d>(mainPoly3dId);
                // Vertex positions are copied once; the marker handler indexes this list by vertex
                // number, so its order must match the polyline parameter that SelectPoints turns
                // into an index.
                points = polyline.GetPoints((Transaction)tr).ToList();
                tr.Commit();
            }
            #endregion

            // With exactly the minimum number of vertices there is nothing to choose, so types are
            // assigned automatically and the result is returned without any prompt, zoom or system
            // variable change.
            if (points.Count == RuleMgr.MinimumPointsCount)
            {
                RuleMgr.InitializePoints(points);
                RuleMgr.AutoAssign();
                return loadingMgr.ProcessPoints();
            }

            #region Get a user input
            // The limits let 0 to 2 through (UpperLimit is the keyword count, 2); only an answer
            // of 1 means LHP only, and any other value leads to picking LHP with the rest made
            // KMP.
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
            // Zooms the view to the polyline before picking starts.
            CADZoomHelper.ZoomToEntities(doc, new ObjectId[] { mainPoly3dId }, 5);
            #endregion

            bool wasCanceled = false;

            // Saved so the finally block can put PDMODE back after picking.
            object currentPdMode = null;
            try
            {
                // Endpoint snap makes picks land on vertices, so the parameter read in
                // SelectPoints is a whole vertex number; OSNAP and PDMODE are restored in the
                // finally block even when picking throws.
                SystemVariables.SaveCurrentOsnap();
                SystemVariables.SetOsnap(Osnap.EndPoint);
                currentPdMode = SystemVariables.GetSystemVariable("PDMODE");
                SystemVariables.SetSystemVariable("PDMODE", 2);

                SupportedPoint currentPoint = RuleMgr.MainPointType;

                using (var tempMarker = new TempMarker(doc))
                {
                    tempMarker.Initialize();
                    // A new type places or replaces the marker at that vertex, and a null new type
                    // removes it. It is attached before InitializePoints, so any changes raised
                    // while initializing are drawn too.
                    Action<PointTypeChangedEventArgs> onPointChanged = (e) =>
                    {
                        if (e.NewValue.HasValue)
                            tempMarker.ApplyValue(e.Index, points[e.Index], e.NewValue.Value);
                        else
                            tempMarker.Remove(e.Index);
                    };
                    RuleMgr.PointChanged += onPointChanged;
                    IEnumerable<DefaultPoint> defaultPoints = RuleMgr.InitializePoints(points);

                    using (var pm = PointMonitor.Start(doc.Editor))
                    using (var tt = Tooltip.GetTooltip())
                    {
                        try
                        {
                            tt.MovementSource = pm;
                            tt.IsTransparent = false;

                            string pt = currentPoint.ToString();
                            if (currentPoint == SupportedPoint.RAP)
                                pt = " input " + pt;

                            string msg = $"Select {pt} points.\n";

                            // The MainPoint state is entered and left straight away; no main
                            // points are picked in this class, and the next state is LHP.
                            RuleMgr.SetState(PointSelectionState.MainPoint);
                            currentPoint = SupportedPoint.LHP;

                            if (points.Count == 2)
                            {
                                
                            }
                            else
                                tt.SetVisible(true);

                            RuleMgr.SetState(PointSelectionState.LhpPoint);
                            // With only LHP chosen, the remaining points are given LHP by the rule
                            // manager without picking; otherwise the user picks LHP vertices and
                            // what is left becomes KMP once the state is KmpPoint.
                            if (onlyLHP)
                            {
                                RuleMgr.AssignRemaining(SupportedPoint.LHP);
                            }
                            else
                            {
                                msg = $"Select LHP points. \nUnselected points will be KMP points";
                                tt.DisplayedText = msg;
                                SelectPoints(tempMarker, tt, currentPoint);

                                RuleMgr.SetState(PointSelectionState.KmpPoint);
                                RuleMgr.AssignRemaining(SupportedPoint.KMP);
                            }
                            tt.SetVisible(false);

                            // Esc at this confirmation marks the run as cancelled even though all
                            // points are assigned, so the markers go with the TempMarker and null
                            // is returned; any other answer continues.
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
                    // Detached before the marker is disposed, so later PointChanged events no
                    // longer reach it.
                    RuleMgr.PointChanged -= onPointChanged;
                }
            }
            finally
            {
                SystemVariables.ApplySavedOsnap();
                SystemVariables.SetSystemVariable("PDMODE", currentPdMode);
            }

            // Cancellation, either Esc at the confirmation or a UserCanceledException from
            // SelectPoints, yields null rather than processed points.
            if (wasCanceled)
                return null;

            //We dispose of markers when the procedure is done.
            return loadingMgr.ProcessPoints();
        }

        /// <summary>
        /// Lets the user pick polyline points of the given type.
        /// </summary>
        /// <param name="currentPointType">The type of point</param>
        private void SelectPoints(TempMarker tempMarker, Tooltip tt, SupportedPoint currentPointType)
        {
            string selType = currentPointType.ToString();
            string msg = $"Select {selType} points (or press Enter to proceed): ";
            PromptPointOptions ppo =
                new PromptPointOptions($"Select {currentPointType.ToString()} points:");
            ppo.AllowArbitraryInput = false;
            ppo.AllowNone = true;
            // Loops until the user confirms a valid state. An empty Enter returns None and triggers
            // the rule check, and a pick returns OK, which toggles a vertex. Any other status
            // cancels.
            while (true)
            {
                doc.SetFocus();
                doc.Editor.WriteMessage(msg);
                doc.Editor.SetImpliedSelection(new ObjectId[] { mainPoly3dId });
                PromptPointResult ppr = doc.Editor.GetPoint(ppo);

                if (ppr.Status == PromptStatus.None)
                {
                    // CheckCurrentState returns null when the assignment is valid. Otherwise at
                    // most four messages are shown, numbered from 0; with six errors j runs 0 to 3
                    // and breaks at 4. The loop then resumes so the user can correct the picks.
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

                if (ppr.Status != PromptStatus.OK)
                {
                    throw new UserCanceledException("");
                }

                using (var tr = doc.StartTransaction())
                {
                    Polyline3d polyline = tr.GetObjectRead<Polyline3d>(mainPoly3dId);
                    if (polyline.IsPointOnPolyline(ppr.Value))
                    {
                        // The parameter is cut to an int to get the vertex index. With endpoint
                        // snap a pick on the fourth vertex gives 3.0, and a pick at 3.6 along a
                        // segment would also count as vertex 3.
                        int index = (int)polyline.GetParameterAtPoint(ppr.Value);

                        if (!tempMarker.DoesExist(index))
                        {
                            // On a vertical step, where the next vertex has equal X and Y, an SMP
                            // pick moves to the next vertex unless it is higher. Vertex 4 at Z 10
                            // over vertex 5 at Z 8 gives 5; vertex 5 at Z 12 keeps 4 and logs a
                            // warning. The EndParam test keeps index + 1 within the vertices.
                            if (currentPointType == SupportedPoint.SMP)
                            {
                                //Fix a problem where the SMP is selected at the PolyLine point above.
                                if ((index + 1) <= polyline.EndParam)
                                {
                                    Point3d point = polyline.GetPointAtParameter(index + 1);
                                    Point3d pointAtThis = polyline.GetPointAtParameter(index);
                                    if (point.X.AreEqual(pointAtThis.X) &&
                                          point.Y.AreEqual(pointAtThis.Y))
                                    {
                                        if (point.Z > pointAtThis.Z)
                                            MyLog.MyTraceSource.Warning($"Point at index {index} has invalid SMP");
                                        else
                                            index++;
                                    }
                                }
                            }


                            if (RuleMgr.CanUserSelectPoint(index, currentPointType))
                                RuleMgr.SelectIndex(index, currentPointType);
                            else
                                doc.Editor.WriteMessage($"Point can't be selected as {selType}!\n");
                        }
                        else
                        {
                            // Picking a vertex that already has a marker toggles it off if the
                            // rule manager allows it; a refused removal gives no message.
                            if (RuleMgr.CanUserUnselectPoint(index))
                                RuleMgr.UnselectIndex(index);
                        }
                    }
                    else
                    {
                        doc.Editor.WriteMessage("Point is not on polyline.\n");
                    }
                    // The polyline is only read here; marker changes raised through PointChanged
                    // during SelectIndex or UnselectIndex run while this transaction is open.
                    tr.Commit();
                }
            }
        }

    }
}
