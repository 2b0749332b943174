/*
 * Defines a connection pipe path type whose last point must be AP, and turns the selected points
 * into shaft and pipe data. The constructor fills rule tables for the LhpPoint and KmpPoint
 * selection states in the base class's allStates. CanUserSelectPoint checks the current state's
 * UserRules, and CheckCurrentState checks its PathRules. Initialize marks the last index AP and
 * hooks PointChanged, and AutoAssign and AssignRemaining fill the other masks. ProcessPoints sets
 * up and auto-assigns masks if needed, validates them, builds a shaft or placeholder for the first
 * point, then extracts pipe segments from all points.
 */
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using MyExceptions;
using MyMath;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    public class ConnectionAP : PathTypeBase
    {
        public override SupportedPoint MainPointType => SupportedPoint.RAP;

        /// <summary>
        /// Matches IsPointCountValid and the check in Initialize: a start point plus the AP end
        /// point.
        /// </summary>
        public override int MinimumPointsCount => 2;

        public override string PointToSelect => "Connection";

        public ConnectionAP()
        {
            InitializeLhpState();
            InitializeKmpState();
        }

        /// <para>FIRST   SECOND  VALID</para>
        /// null,  null,  true
        /// null,  LHP,   true
        /// null,  AP,    false
        /// LHP,   AP,    false
        /// RAP,   AP,    false
        /// RAP,   null,  false
        /// RAP,   LHP,   false
        /// LHP,   LHP,   true
        private void InitializeLhpState()
        {
            var rm = new RuleManager();

            var pr = new PathRules();
            pr.AddRule(null, null, true);
            pr.AddRule(null, SupportedPoint.LHP, true);
            pr.AddRule(null, SupportedPoint.AP, false);
            pr.AddRule(SupportedPoint.LHP, SupportedPoint.AP, false);
            pr.AddRule(SupportedPoint.RAP, SupportedPoint.AP, false);
            pr.AddRule(SupportedPoint.RAP, null, false);
            pr.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, false);
            pr.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);

            rm.AddRule(CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections.SupportedPoint.LHP, pr);

            allStates[PointSelectionState.LhpPoint].UserRules = rm;


            // PathRules gets its own RuleManager and PathRules instances with the same entries as
            // UserRules, so one table can change without affecting the other.
            var rm2 = new RuleManager();

            var pr2 = new PathRules();
            pr2.AddRule(null, null, true);
            pr2.AddRule(null, SupportedPoint.LHP, true);
            pr2.AddRule(null, SupportedPoint.AP, false);
            pr2.AddRule(SupportedPoint.LHP, SupportedPoint.AP, false);
            pr2.AddRule(SupportedPoint.RAP, SupportedPoint.AP, false);
            pr2.AddRule(SupportedPoint.RAP, null, false);
            pr2.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, false);
            pr2.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);

            rm2.AddRule(SupportedPoint.LHP, pr2);


            allStates[PointSelectionState.LhpPoint].PathRules = rm2;
        }

        private void InitializeKmpState()
        {
            // No rules are added here, so user selection in the KmpPoint state is checked against
            // an empty manager.
            allStates[PointSelectionState.KmpPoint].UserRules = new RuleManager();

            var rm = new RuleManager();

            // In both KMP-state tables, KMP is accepted after null, LHP or KMP, while every listed
            // pair with RAP first or AP second is rejected.
            var pr = new PathRules();
            pr.AddRule(null, null, true);
            pr.AddRule(null, SupportedPoint.LHP, true);
            pr.AddRule(null, SupportedPoint.KMP, true);
            pr.AddRule(null, SupportedPoint.AP, false);
            pr.AddRule(SupportedPoint.RAP, SupportedPoint.AP, false);
            pr.AddRule(SupportedPoint.KMP, SupportedPoint.AP, false);
            pr.AddRule(SupportedPoint.LHP, SupportedPoint.AP, false);
            pr.AddRule(SupportedPoint.RAP, null, false);
            pr.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, false);
            pr.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, false);
            pr.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            pr.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
            pr.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);


            rm.AddRule(CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections.SupportedPoint.LHP, pr);


            // Keyed by KMP; it holds the same entries as the LHP table above, only in a different
            // order.
            var pr2 = new PathRules();
            pr2.AddRule(null, null, true);
            pr2.AddRule(null, SupportedPoint.LHP, true);
            pr2.AddRule(null, SupportedPoint.KMP, true);
            pr2.AddRule(null, SupportedPoint.AP, false);
            pr2.AddRule(SupportedPoint.RAP, SupportedPoint.AP, false);
            pr2.AddRule(SupportedPoint.KMP, SupportedPoint.AP, false);
            pr2.AddRule(SupportedPoint.LHP, SupportedPoint.AP, false);
            pr2.AddRule(SupportedPoint.RAP, null, false);
            pr2.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, false);
            pr2.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, false);
            pr2.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
            pr2.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            pr2.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);

            rm.AddRule(SupportedPoint.KMP, pr2);



            allStates[PointSelectionState.KmpPoint].PathRules = rm;

        }

        protected override IEnumerable<DefaultPoint> Initialize()
        {
            if (NumberOfPoints < 2)
                throw new MyExceptions.NotSupportedException("Connection pipe must have at least 2 points.");

            var dp = new List<DefaultPoint>();

            // Only the last index is preset, so with 4 points index 3 becomes AP and the other
            // masks are left for AutoAssign or the user.
            dp.Add(new DefaultPoint(NumberOfPoints - 1, SupportedPoint.AP));

            foreach (var item in dp)
                setMask(item.Index, item.Point);

            PointChanged += ConnectionAP_PointChangedWrapper;

            return dp;
        }
        /// <summary>
        /// Detaches itself before calling the handler and reattaches in finally, so a PointChanged
        /// raised while the handler runs does not recurse into it, and the subscription is restored
        /// even if the handler throws.
        /// </summary>
        private void ConnectionAP_PointChangedWrapper(PointTypeChangedEventArgs e)
        {
            try
            {
                PointChanged -= ConnectionAP_PointChangedWrapper;
                ConnectionAP_PointChanged(e);
            }
            finally
            {
                PointChanged += ConnectionAP_PointChangedWrapper;
            }
        }


        private void ConnectionAP_PointChanged(PointTypeChangedEventArgs obj)
        {
            if (!obj.NewValue.HasValue)
                return;

            switch (obj.NewValue.Value)
            {
                case SupportedPoint.AP:
                    break;
                default:
                    break;
            }
        }
        

        //Checks current choices
        public override List<RuleCheckItem> CheckCurrentState()
        {
            if (!maskInitialized)
                throw new InvalidOperationException("Not initialized!");

            int pointCount = NumberOfPoints;
            var errInfo = new List<RuleCheckItem>();


            // A null end mask and any type other than AP both produce the same error entry.
            if (getMask(pointCount - 1) == null || getMask(pointCount - 1) != SupportedPoint.AP)
            {
                errInfo.Add(new RuleCheckItem()
                {
                    Index = 0,
                    Message = "End point is not AP."
                });
            }

            // Only middle indices are rule-checked, each with its index and the whole mask
            // collection; the first and last points and unassigned middle masks are skipped.
            for (int i = 1; i < pointCount - 1; i++)
            {
                var nValue = getMask(i);

                if (nValue == null)
                    continue;
                // Check rules for each middle indexed point
                bool valid = currentState.PathRules.CheckRule(nValue.Value, i, maskCollection);

                if (!valid)
                {
                    // The message names both neighbouring masks; a null neighbour formats as an
                    // empty string.
                    string s = string.Format("{0} can't be selected between {1} and {2}", nValue.Value.ToString(), getMask(i - 1), (i + 1 < NumberOfPoints) ? getMask(i + 1).ToString() : "-");
                    errInfo.Add(new RuleCheckItem(i, s));
                }
            }

            // Returns null rather than an empty list when every check passes, which is what
            // ProcessPoints tests for.
            return errInfo.Any() ? errInfo : null;

        }

        public override bool CanUserSelectPoint(int index, SupportedPoint pt)
        {
            var ok = true;

            // Allowed indices run from 1 to the last index, so the AP end point may be reselected
            // but index 0 never can; before the masks are initialized every request is rejected.
            if (index < 1 || index > NumberOfPoints - 1 || !maskInitialized)
                ok = false;
            else
            {
                ok = currentState.UserRules.CheckRule(pt, index, maskCollection);
            }

            return ok;
        }

        public override bool CanUserUnselectPoint(int index)
        {
            // Only middle indices can be cleared: with 5 points, indices 1 to 3 return true while
            // 0 and 4 return false.
            return !(index < 1 || index > NumberOfPoints - 2);
        }

        public override IEnumerable<ILoadedPoints> ProcessPoints()
        {
            // If masks were never set up, they are built from mainPoints and every middle index is
            // set to LHP before validation.
            if (!maskInitialized)
            {
                ((IPointsRuleCheck)this).InitializePoints(mainPoints);
                AutoAssign();
            }
            var points = mainPoints;

            var error = CheckCurrentState();
            // Any rule failure stops processing with System.NotSupportedException listing each
            // index and its message.
            if (error != null)
            {
                var s = new StringBuilder();
                s.Append("Points are not in valid state:");
                foreach (var msg in error)
                {
                    var txt = string.Format("{0} : {1}", msg.Index, msg.Message);
                    s.AppendLine(txt);
                }

                throw new System.NotSupportedException(s.ToString());
            }

            var loadedPoints = new List<ILoadedPoints>();

            var maskCollectionList = maskCollection.ToList();

            // A first point not marked RAP, including an unset one, gets a placeholder shaft that
            // only records it as OutRAP.
            if (maskCollectionList[0] != SupportedPoint.RAP)
            {
                var fakeRAP = new FakeShaftLoadedPoints();
                fakeRAP.OutRAP = points[0];
                loadedPoints.Add(fakeRAP);
            }
            else
            {
                var shaft = new ShaftLoadedPoints();
                shaft.OutRAP = new Point3d(points[0].X, points[0].Y, points[0].Z);
                // The shaft points are pushed out from the first point, away from the second. With
                // p0 (0,0,0) and p1 (10,0,0) the unit vector is (-1,0,0), SMP is (-0.5,0,0) and
                // InRAP is (-1,0,0).
                var offsetDistance = 1.0;
                var normal = points[1].GetVectorTo(points[0]).GetNormal();
                var offset = normal.MultiplyBy(offsetDistance / 2);
                shaft.SMP = points[0].Add(offset);
                shaft.InRAP = shaft.SMP.Value.Add(offset);

                loadedPoints.Add(shaft);
            }


            var maskedPoints = points.Select(x => new PipePoint() { Point = x }).ToArray();
            // Index 0 is skipped because it is overwritten below; Value throws
            // InvalidOperationException if a later mask is still null.
            for (int i = 1; i < maskedPoints.Length; i++)
            {
                var item = maskedPoints[i];
                item.PointType = maskCollectionList[i].Value;
            }

            // Both ends are treated as RAP only while ExtractSegments runs.
            maskedPoints[0].PointType = SupportedPoint.RAP;
            maskedPoints[maskedPoints.Length - 1].PointType = SupportedPoint.RAP;

            var segments = ExtractSegments(maskedPoints);
            maskedPoints[maskedPoints.Length - 1].PointType = SupportedPoint.AP; // return to AP just in case


            var loaded = new PipeLoadedPoints();
            loaded.Segments.AddRange(segments);
            loadedPoints.Add(loaded);

            // Result order is the shaft or placeholder first, then the pipe holding all extracted
            // segments.
            return loadedPoints;
        }



        public override bool IsPointCountValid(int pointCount)
        {
            var match = pointCount >= 2;

            return match;
        }

        public override void AutoAssign()
        {
            // The count check is the same as IsPointCountValid, so fewer than two points throws
            // before any mask is touched.
            if (!IsPointCountValid(NumberOfPoints))
                throw new MyExceptions.NotSupportedException("Invalid number of points for ConnectionAP .\n" + string.Format("{0} does not match (2 + n) ", NumberOfPoints));


            // Every middle index gets LHP. For 5 points, indices 1, 2 and 3 are set.
            for (int i = 1; i < NumberOfPoints - 1; i++)
            {
                setMask(i, SupportedPoint.LHP);
            }
        }

        public override void AssignRemaining(SupportedPoint defaultPoint)
        {
            // An unset first point defaults to RAP, so ProcessPoints then builds a real shaft; a
            // type already chosen is kept.
            if(getMask(0) == null)
                setMask(0, SupportedPoint.RAP);

            base.AssignRemaining(defaultPoint);
        }

        protected override List<Tuple<int, int>> ExtractShafts(double parameter)
        {
            throw new NotImplementedException("This is not used!");
        }
    }
}
