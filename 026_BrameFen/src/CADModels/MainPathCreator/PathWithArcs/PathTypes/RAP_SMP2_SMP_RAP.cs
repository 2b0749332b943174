/*
 * Models a path whose points form repeated groups of RAP, SMP2, SMP, RAP, with LHP, KMP or
 * unassigned points between groups. The constructor builds rule tables for each selection state;
 * CanUserSelectPoint and CheckCurrentState consult the tables of the current state. Initialize
 * fixes the first two and last two points and attaches a PointChanged handler that builds or
 * removes whole groups. ProcessPoints pads copies of the points and mask so that both ends also
 * form full groups, then walks from SMP to SMP, emitting one shaft per group and one pipe for the
 * points between groups. ExtractShafts reports the same groups as index ranges in unpadded
 * numbering.
 */
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections;

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Exception = System.Exception;
using InvalidOperationException = System.InvalidOperationException;
using NotSupportedException = MyExceptions.NotSupportedException;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes;
using BrameFen.CADModels.MainPathCreator.PathWithArcs;
namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    public class RAP_SMP2_SMP_RAP : PathTypeBase
    {
        /// <summary>
        /// SMP is the type whose selection makes the PointChanged handler add the rest of a group
        /// around it.
        /// </summary>
        public override SupportedPoint MainPointType
        {
            get { return SupportedPoint.SMP; }
        }

        /// <summary>
        /// Four is the smallest count that holds the fixed start SMP, RAP and end RAP, SMP2 set in
        /// Initialize; IsPointCountValid also requires a multiple of four.
        /// </summary>
        public override int MinimumPointsCount
        {
            get { return 4; }
        }

        /// <summary>
        /// Each initializer fills UserRules and PathRules of one entry in allStates with newly
        /// created rule objects, so no rule object is shared between states.
        /// </summary>
        public RAP_SMP2_SMP_RAP() : base()
        {
            InitializeMainState();
            InitializeLhpState();
            InitializeKmpState();
        }

        private void InitializeMainState()
        {
            RuleManager ruleManager = new RuleManager();

            PathRules SMPrule = new PathRules();
            // In the MainPoint state only SMP has a user rule.
            SMPrule.AddRuleMulti(new SupportedPoint?[]
                {
                    null, 
                    null,
                },
                new SupportedPoint?[]
                {
                    null
                }, false);
            
            ruleManager.AddRule(SupportedPoint.SMP, SMPrule);

            allStates[PointSelectionState.MainPoint].UserRules = ruleManager;

            // Read as (point before, point after), as CheckCurrentState's message reads them,
            // these rules describe a group: SMP has RAP, SMP2 before it and RAP after it, SMP2
            // sits between RAP and SMP, and RAP either precedes SMP2 or follows SMP.
            ruleManager = new RuleManager();

            PathRules RAPrule = new PathRules();
            RAPrule.AddRuleMulti(new SupportedPoint?[]
                {
                    SupportedPoint.RAP, 
                    SupportedPoint.SMP2,
                },
                new SupportedPoint?[]
                {
                    SupportedPoint.RAP
                }, false);

            PathRules SMPrule2 = new PathRules();
            SMPrule2.AddRule(SupportedPoint.RAP, SupportedPoint.SMP, false);

            PathRules RAPrule2 = new PathRules();
            // A null neighbour is accepted on the outer side of each RAP, so a group may border
            // unassigned points.
            RAPrule2.AddRule(null, SupportedPoint.SMP2, false);
            RAPrule2.AddRule(SupportedPoint.RAP, SupportedPoint.SMP2, false);
            RAPrule2.AddRule(SupportedPoint.SMP, null, false);
            RAPrule2.AddRule(SupportedPoint.SMP, SupportedPoint.RAP, false);

            ruleManager.AddRule(SupportedPoint.SMP, RAPrule);
            ruleManager.AddRule(SupportedPoint.SMP2, SMPrule2);
            ruleManager.AddRule(SupportedPoint.RAP, RAPrule2);

            allStates[PointSelectionState.MainPoint].PathRules = ruleManager;
        }

        private void InitializeLhpState()
        {
            RuleManager ruleManager = new RuleManager();
            PathRules LHPrule = new PathRules();

            // The six pairs are exactly those whose neighbours run in the order null, LHP, RAP
            // without stepping back, so for example (RAP, LHP) is not listed; unlike the group
            // rules they pass true.
            LHPrule.AddRule(null, null, true);
            LHPrule.AddRule(null, SupportedPoint.LHP, true);
            LHPrule.AddRule(null, SupportedPoint.RAP, true);
            LHPrule.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            LHPrule.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
            LHPrule.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
            
            ruleManager.AddRule(SupportedPoint.LHP, LHPrule);

            allStates[PointSelectionState.LhpPoint].UserRules = ruleManager;

            // The path rules repeat the MainPoint layout, with SMP and SMP2 given single pairs
            // instead of the multi rule.
            ruleManager = new RuleManager();

            #region SMP
            PathRules SMPrule1 = new PathRules();

            SMPrule1.AddRule(SupportedPoint.SMP2, SupportedPoint.RAP, false);
            #endregion

            #region SMP2
            PathRules SMP2rule2 = new PathRules();

            SMP2rule2.AddRule(SupportedPoint.RAP, SupportedPoint.SMP, false);

            #endregion

            #region RAP
            PathRules RAPrule2 = new PathRules();

            RAPrule2.AddRule(null, SupportedPoint.SMP2, false);
            RAPrule2.AddRule(SupportedPoint.RAP, SupportedPoint.SMP2, false);
            // LHP may now sit on the outer side of a group RAP.
            RAPrule2.AddRule(SupportedPoint.LHP, SupportedPoint.SMP2, false);
            RAPrule2.AddRule(SupportedPoint.SMP, null, false);
            RAPrule2.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, false);
            RAPrule2.AddRule(SupportedPoint.SMP, SupportedPoint.RAP, false);
            #endregion

            #region LHP
            // LHP points are validated with the same ordered pairs that decide whether the user
            // may pick them.
            PathRules LHPrule2 = new PathRules();

            LHPrule2.AddRule(null, null, true);
            LHPrule2.AddRule(null, SupportedPoint.LHP, true);
            LHPrule2.AddRule(null, SupportedPoint.RAP, true);
            LHPrule2.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            LHPrule2.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
            LHPrule2.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);

            #endregion
            
            ruleManager.AddRule(SupportedPoint.SMP, SMPrule1);
            ruleManager.AddRule(SupportedPoint.SMP2, SMP2rule2);
            ruleManager.AddRule(SupportedPoint.RAP, RAPrule2);
            ruleManager.AddRule(SupportedPoint.LHP, LHPrule2);
                       
            allStates[PointSelectionState.LhpPoint].PathRules = ruleManager;
        }

        private void InitializeKmpState()
        {
            ///Do not allow explicitly select KMP in explicit KMP state
            allStates[PointSelectionState.KmpPoint].UserRules = new RuleManager();

            // KMP is added wherever LHP was allowed as a neighbour. The rule objects' names do not
            // match the keys they are registered under below; the key decides which point type a
            // rule checks.
            RuleManager ruleManager = new RuleManager();

            PathRules SMPrule1 = new PathRules();
            SMPrule1.AddRule(SupportedPoint.SMP2, SupportedPoint.RAP, false);

            PathRules RAPrule1 = new PathRules();
            RAPrule1.AddRule(SupportedPoint.RAP, SupportedPoint.SMP, false);

            PathRules SMP2rule2 = new PathRules();

            SMP2rule2.AddRule(null, SupportedPoint.SMP2, false);
            SMP2rule2.AddRule(SupportedPoint.RAP, SupportedPoint.SMP2, false);
            SMP2rule2.AddRule(SupportedPoint.LHP, SupportedPoint.SMP2, false);
            SMP2rule2.AddRule(SupportedPoint.KMP, SupportedPoint.SMP2, false);
            SMP2rule2.AddRule(SupportedPoint.SMP, null, false);
            SMP2rule2.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, false);
            SMP2rule2.AddRule(SupportedPoint.SMP, SupportedPoint.RAP, false);
            SMP2rule2.AddRule(SupportedPoint.SMP, SupportedPoint.KMP, false);
                        
            // The ordering now runs null, LHP, RAP, KMP, again without stepping back.
            PathRules LHPrule2 = new PathRules();
            LHPrule2.AddRule(null, null, true);
            LHPrule2.AddRule(null, SupportedPoint.LHP, true);
            LHPrule2.AddRule(null, SupportedPoint.RAP, true);
            LHPrule2.AddRule(null, SupportedPoint.KMP, true);
            LHPrule2.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            LHPrule2.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
            LHPrule2.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
            LHPrule2.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
            LHPrule2.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, true);
            LHPrule2.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);
            
            // Registered under KMP, so a KMP accepts the same neighbour pairs as an LHP.
            PathRules RAPrule2 = new PathRules();

            RAPrule2.AddRule(null, null, true);
            RAPrule2.AddRule(null, SupportedPoint.LHP, true);
            RAPrule2.AddRule(null, SupportedPoint.RAP, true);
            RAPrule2.AddRule(null, SupportedPoint.KMP, true);
            RAPrule2.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            RAPrule2.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
            RAPrule2.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
            RAPrule2.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
            RAPrule2.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, true);
            RAPrule2.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);

            ruleManager.AddRule(SupportedPoint.SMP, SMPrule1);
            ruleManager.AddRule(SupportedPoint.SMP2, RAPrule1);
            ruleManager.AddRule(SupportedPoint.RAP, SMP2rule2);
            ruleManager.AddRule(SupportedPoint.LHP, LHPrule2);
            ruleManager.AddRule(SupportedPoint.KMP, RAPrule2);
            
            allStates[PointSelectionState.KmpPoint].PathRules = ruleManager;
        }

        protected override IEnumerable<DefaultPoint> Initialize()
        {
            // Only the lower bound is checked here; the multiple-of-four rule applies in
            // AutoAssign.
            if (NumberOfPoints < MinimumPointsCount)
                throw new NotSupportedException("RAP-SMP2-RMP-RAP must have at least 4 points.");

            List<DefaultPoint> defPoints = new List<DefaultPoint>();
            IPointsRuleCheck pr = this as IPointsRuleCheck;

            // Index 0 SMP and 1 RAP are the tail of a group whose RAP and SMP2 are supplied by
            // padding in FixPoints; n-2 RAP and n-1 SMP2 are the head of a group that padding
            // completes at the end.
            defPoints.Add(new DefaultPoint(0, SupportedPoint.SMP));
            defPoints.Add(new DefaultPoint(1, SupportedPoint.RAP));
            defPoints.Add(new DefaultPoint(NumberOfPoints - 2, SupportedPoint.RAP));
            defPoints.Add(new DefaultPoint(NumberOfPoints - 1, SupportedPoint.SMP2));

            foreach (DefaultPoint dp in defPoints)
                setMask(dp.Index, dp.Point);

            // The wrapper, not the handler itself, is attached so that it can detach itself while
            // handling.
            this.PointChanged += RAP_SMP2_SMP_RAP_PointChangedWrapper;
            return defPoints;
        }

        private void RAP_SMP2_SMP_RAP_PointChangedWrapper(PointTypeChangedEventArgs e)
        {
            try
            {
                // If the handler's setMask calls raise PointChanged, detaching first keeps them
                // from re-entering it; finally reattaches even when the handler throws.
                PointChanged -= RAP_SMP2_SMP_RAP_PointChangedWrapper;
               RAP_SMP2_SMP_RAP_PointChanged(e);
            }
            finally
            {                
                PointChanged += RAP_SMP2_SMP_RAP_PointChangedWrapper;
            }

        }

        /// <summary>
        /// When user manually changes point for RAP-SMP2-SMP-RAP there are special situations
        /// - When SMP point is removed then 2 RAP, 1 SMP2 points are removed at same time
        /// - When SMP2 point is removed then SMP and 2 RAP points are removed at same time
        /// - When RAP is removed then the other points of its RAP-SMP2-SMP-RAP combo are removed at same time
        /// - When changing some point to SMP combo is generated (2 RAP, 1 SMP2)
        /// </summary>
        private void RAP_SMP2_SMP_RAP_PointChanged(PointTypeChangedEventArgs obj)
        {
            #region Deleting previously added points
            if (obj.OldValue != null)
            {
                //Deleting previously set SMP
                if (obj.OldValue == SupportedPoint.SMP)
                {
                    // An old SMP at k belongs to the group k-2 RAP, k-1 SMP2, k SMP, k+1 RAP.
                    setMask(obj.Index - 2, null);
                    setMask(obj.Index - 1, null);
                    setMask(obj.Index + 1, null);
                }
                else if (obj.OldValue == SupportedPoint.SMP2)
                {
                    // An old SMP2 at k belongs to the group running from k-1 to k+2.
                    setMask(obj.Index - 1, null);
                    setMask(obj.Index + 1, null);
                    setMask(obj.Index + 2, null);
                }
                else if (obj.OldValue == SupportedPoint.RAP)
                {
                    //Checking if previous point is SMP or next point is SMP2
                    if (getMask(obj.Index - 1) == SupportedPoint.SMP)
                    {
                        // A RAP right after an SMP is a trailing RAP of the group k-3 to k. The
                        // SMP test comes first, so a RAP that fits both cases is treated as
                        // trailing.
                        setMask(obj.Index - 1, null);
                        setMask(obj.Index - 2, null);
                        setMask(obj.Index - 3, null);
                    }
                    else if (getMask(obj.Index + 1) == SupportedPoint.SMP2)
                    {
                        // Otherwise it is the leading RAP of the group k to k+3; a RAP fitting
                        // neither case throws.
                        setMask(obj.Index + 1, null);
                        setMask(obj.Index + 2, null);
                        setMask(obj.Index + 3, null);
                    }
                    else throw new KSopt.Exceptions.PathException("RAP must be next from SMP or previous from SMP2");
                }
            }
            #endregion

            #region Adding points if needed
            // Clearing ends here, and it runs before the adding below, so turning a group member
            // into an SMP removes its old group before the new one is built.
            if (obj.NewValue == null) return;
            switch (obj.NewValue.Value)
            {
                case SupportedPoint.SMP:
                    // Example: SMP set at 6 gives RAP at 4, SMP2 at 5 and RAP at 7.
                    setMask(obj.Index - 2, SupportedPoint.RAP);
                    setMask(obj.Index - 1, SupportedPoint.SMP2);
                    setMask(obj.Index + 1, SupportedPoint.RAP);
                    break;
                // Setting LHP, KMP, RAP or SMP2 directly adds no other points.
                default:
                    break;
            }
            #endregion
        }

        public override List<RuleCheckItem> CheckCurrentState()
        {
            if (!maskInitialized)
                throw new InvalidOperationException("Not initialized!");

            int numOfPoints = NumberOfPoints;

            List<RuleCheckItem> rulesCheck = new List<RuleCheckItem>();

            if (getMask(0) == null || getMask(0) != SupportedPoint.SMP)
            {
                rulesCheck.Add(new RuleCheckItem()
                {
                    Index = 0,
                    Message = "Start point is not SMP."
                });
            }

            if (getMask(numOfPoints - 1) == null || getMask(numOfPoints - 1) != SupportedPoint.SMP2)
            {
                rulesCheck.Add(new RuleCheckItem()
                {
                    Index = numOfPoints - 1,
                    Message = "End point is not SMP2."
                });
            }
            // The loop covers indices 1 to n-3; the ends are checked above, and index n-2 gets no
            // neighbour check.
            for (int i = 1; i < numOfPoints - 2; i++)
            {
                SupportedPoint? pt = getMask(i);

                if (pt == null)
                    continue;

                // The rules of the current selection state apply, so the same mask can pass under
                // one state and fail under another.
                if (!currentState.PathRules.CheckRule(pt.Value, i,maskCollection))
                {
                    string message = string.Format("{0} can't be selected between {1} and {2}",
                        pt.Value.ToString(),
                        getMask(i - 1),
                        i + 1 >= NumberOfPoints ? "-" : getMask(i + 1).ToString());

                    rulesCheck.Add(new RuleCheckItem(i, message));
                }
            }

            // A null result, not an empty list, means the state is valid; ProcessPoints tests for
            // null.
            return rulesCheck.Any() ? rulesCheck : null;
        }

        public override bool CanUserSelectPoint(int index, SupportedPoint pt)
        {
            bool ret = true;

            // User selection is limited to indices 2 to n-2 inclusive and needs an initialized
            // mask.
            if (index < 2 || index > NumberOfPoints-2 || !maskInitialized)
                ret = false;
            else
            {
                ret = currentState.UserRules.CheckRule(pt, index,maskCollection);
            }

            return ret;
        }

        public override bool CanUserUnselectPoint(int index)
        {
            // The unselect range is 2 to n-3, one index shorter at the top than the select range.
            return 2 <= index && index < NumberOfPoints - 2;
        }

        private void FixPoints(List<Point3d> points, List<SupportedPoint?> mask)
        {
            // The four corner points are read before any insertion, while the indices still refer
            // to the unpadded list.
            Point3d START_RAP = points[0];
            Point3d START_SMP = points[1];
            Point3d END_SMP = points[NumberOfPoints - 2];
            Point3d END_RAP = points[NumberOfPoints - 1];

            // Example with P0=(0,0,0) and P1=(10,0,0): the list becomes (-10,0,0), (0,0,0), P0,
            // P1, …, so the padded SMP2 coincides with the SMP. The end is mirrored the same way:
            // Pn-1 is repeated and then extended by the vector from Pn-2 to Pn-1.
            points.Insert(0, START_RAP.Add(new Vector3d(0, 0, 0)));//clone point
            points.Insert(0, points[0].Add(START_SMP.GetVectorTo(START_RAP)));
            points.Add(END_RAP.Add(new Vector3d(0, 0, 0)));
            points.Add(points.Last().Add(END_SMP.GetVectorTo(END_RAP)));

            // Null placeholders keep terrainPoints aligned with the padded indices that
            // checkTerrain receives; this alters the field itself, which is why ProcessPoints
            // removes them in finally.
            terrainPoints?.Insert(0, null);
            terrainPoints?.Insert(0, null);
            terrainPoints?.Add(null);
            terrainPoints?.Add(null);

            // The padded mask now starts RAP, SMP2, SMP, RAP and ends RAP, SMP2, SMP, RAP, so both
            // ends form full groups.
            mask.Insert(0, SupportedPoint.SMP2);
            mask.Insert(0, SupportedPoint.RAP);
            mask.Add(SupportedPoint.SMP);
            mask.Add(SupportedPoint.RAP);
        }

        private Tuple<Point3d, Point3d> createInOutRAP(Point3d? lastSmp, Point3d currentSmp, Point3d? nextSmp)
        {
            // Each returned point lies one shaft radius from currentSmp, toward the previous and
            // next SMP respectively.
            Double shaftRadius = KsoptDefaults.Current.ShaftDiameter / 2;
            Point3d pointA, pointB, pointOut, pointIn;

            // Missing neighbours default to one unit along -X and +X. Example: ShaftDiameter 2,
            // both neighbours null, currentSmp at the origin gives out (-1,0,0) and in (1,0,0).
            pointA = lastSmp ?? currentSmp.Add(new Vector3d(-1.0, 0.0, 0.0));
            pointB = nextSmp ?? currentSmp.Add(new Vector3d(1.0, 0.0, 0.0));

            Vector3d vectorToA = currentSmp.GetVectorTo(pointA);
            vectorToA = vectorToA.GetNormal();
            pointOut = currentSmp.Add(vectorToA.MultiplyBy(shaftRadius));

            Vector3d vectorToB = currentSmp.GetVectorTo(pointB);
            vectorToB = vectorToB.GetNormal();
            pointIn = currentSmp.Add(vectorToB.MultiplyBy(shaftRadius));
            return new Tuple<Point3d, Point3d>(pointOut, pointIn);
        }

        /// <summary>
        /// Checks terrain on given index
        /// </summary>
        /// <param name="smpIndex">Point index on SMP point</param>
        protected void checkTerrain(ShaftLoadedPoints s, int smpIndex)
        {
            // Without terrain points, DMP is left untouched and nothing is thrown.
            if (!TerrainPointsUsed)
                return;

            if (terrainPoints[smpIndex].HasValue)
                s.DMP = terrainPoints[smpIndex];
            else
            {
                // The fallback order is two before, one before and one after the SMP; the first
                // non-null value is used.
                if (smpIndex - 2 >= 0)
                    s.DMP = terrainPoints[smpIndex - 2];

                if (!s.DMP.HasValue)
                    if (smpIndex - 1 >= 0)
                        s.DMP = terrainPoints[smpIndex - 1];

                if (!s.DMP.HasValue)
                    if (smpIndex + 1 < mainPoints.Count)
                        s.DMP = terrainPoints[smpIndex + 1];
            }

            // Failing all fallbacks is an error, so every shaft ends up with a DMP whenever
            // terrain points are used.
            if (!s.DMP.HasValue)
            {
                throw new InvalidOperationException(string.Format("DMP point for SMP {0} not set!", smpIndex));
            }

        }

        public override IEnumerable<ILoadedPoints> ProcessPoints()
        {
            if (!maskInitialized)
                throw new KSopt.Exceptions.PathException("Point mask hasn't been set!");

            // Padding works on this copy, so mainPoints itself keeps its count.
            List<Point3d> points = this.mainPoints.ToList();

            // Validation runs before any padding, on the unpadded mask.
            if (CheckCurrentState() != null)
                throw new InvalidOperationException("Points are not in valid state!");

            List<ILoadedPoints> pointsList = new List<ILoadedPoints>();

            List<SupportedPoint?> mask = maskCollection.ToList();

            // Pads the copies of the points and the mask, adding two points at each end. The
            // loop below depends on the mask then starting with RAP, SMP2.
            FixPoints(points, mask);
            try
            {

            // Unassigned points are processed as KMP.
            for (int i = 0; i < mask.Count; i++)
                if (!mask[i].HasValue) mask[i] = SupportedPoint.KMP;

            #region Loading points

            // Example with 4 points: the padded mask is RAP, SMP2, SMP, RAP, RAP, SMP2, SMP, RAP.
            // i=2 yields a shaft, a pipe over points 3 and 4, and a jump to 6; i=6 yields the last
            // shaft, with no pipe.
            for (int i = 2; i + 1 < points.Count; )
            {
                ShaftLoadedPoints shaft = new ShaftLoadedPoints();
                pointsList.Add(shaft);

                // Each shaft takes the four consecutive points i-2 to i+1 as InRAP, SMP2, SMP and
                // OutRAP.
                shaft.SMP = points[i];
                shaft.SMP2 = points[i - 1];

                ///Adding DMP to SMP point
                checkTerrain(shaft, i);

                shaft.InRAP = points[i - 2];
                shaft.OutRAP = points[i + 1];

                #region Main SMP processing
                int lastSmpOrKmp = i + 1;

                // For the last group, i+1 is the final padded index, so no pipe follows; the step
                // is then 1, which ends the loop.
                if (lastSmpOrKmp < points.Count - 1)
                {
                    // The scan stops at the next group's SMP, passing over LHP, KMP and RAP points
                    // in between.
                    while (mask[lastSmpOrKmp].Value != SupportedPoint.SMP)
                        lastSmpOrKmp++;

                    // With the next SMP at s, the count s-i-2 covers this group's trailing RAP
                    // (i+1) through the next group's leading RAP (s-2) inclusive.
                    List<PipePoint> pipePoints = points.GetRange(i + 1, lastSmpOrKmp - i - 2).Select(x => new PipePoint() { Point = x }).ToList();

                    for (int j = 0; j < pipePoints.Count; j++)
                    {
                        // Each pipe point keeps its mask type, including the KMP given to
                        // unassigned points.
                        pipePoints[j].PointType = mask[i + 1 + j].Value;
                    }

                    var nextTuple = createInOutRAP(
                        points[lastSmpOrKmp - 2],
                        points[lastSmpOrKmp],
                        lastSmpOrKmp + 1 < points.Count ? points[lastSmpOrKmp + 1] : (Point3d?)null);

                    List<PipeLoadedSegment> pipeSegments = ExtractSegments(pipePoints.ToArray());

                    PipeLoadedPoints pipe = new PipeLoadedPoints();
                    pipe.Segments.AddRange(pipeSegments);

                    pointsList.Add(pipe);
                }
                #endregion

                // Jumping straight to the next SMP puts i on the next group's SMP for the next
                // iteration.
                int step = (lastSmpOrKmp - i);
                i += step;
            }

            #endregion
            return pointsList;
            }
            finally
            {
                // The placeholders FixPoints added to terrainPoints are removed again.
                terrainPoints?.RemoveRange(0, 2);
                terrainPoints?.RemoveRange(terrainPoints.Count - 2, 2);
            }
        }

        public override bool IsPointCountValid(int pointCount)
        {
            // For example, 8 and 12 are valid, while 10 is not.
            return pointCount >= MinimumPointsCount && ((pointCount) % 4 == 0);
        }

        public override void AutoAssign()
        {
            if (!IsPointCountValid(NumberOfPoints))
                throw new NotSupportedException("Invalid number of points for RAP-SMP2-SMP-RAP .\n" +
                    string.Format("{0} does not match (4 + 4 * n) ", NumberOfPoints));

            // Example with 12 points: SMPs are set at 4 and 8, giving groups 2–5 and 6–9; 10 and
            // 11 keep their defaults. The RAP, SMP2 and RAP around each SMP come from the
            // PointChanged handler attached in Initialize.
            for (int i = 2; i + 4 < NumberOfPoints; i += 4)
            {
                setMask(i + 2, SupportedPoint.SMP);
            }

            SetState(PointSelectionState.KmpPoint);
        }

        protected override List<Tuple<int, int>> ExtractShafts(double parameter)
        {
            List<Tuple<int, int>> shaftList = new List<Tuple<int, int>>();
            // The first range lies partly before index 0, matching the group that FixPoints
            // completes with two padded points.
            shaftList.Add(new Tuple<int, int>(-2, 1));
            for (int i = 2; i < NumberOfPoints; i++)
            {
                // Every point must be assigned here, unlike in ProcessPoints, which turns
                // unassigned points into KMP.
                if (getMask(i) == null)
                    throw new System.NotSupportedException("All points must be assigned");

                // Only a RAP starts a group; other points are passed one at a time.
                if (getMask(i).Value == SupportedPoint.RAP)
                {
                    shaftList.Add(new Tuple<int, int>(i, (i + 3)));
                    // Members are checked only when the group ends inside the list; the last
                    // group, for example (6,9) with 8 points, runs into the end padding.
                    if (i + 3 < NumberOfPoints && (getMask(i + 1) != SupportedPoint.SMP2 || getMask(i + 2) != SupportedPoint.SMP || getMask(i + 3) != SupportedPoint.RAP))
                        throw new System.NotSupportedException();
                    // The break follows the Add, so the group starting at or after parameter is
                    // included. Example with 12 points and parameter 3.5: (-2,1), (2,5), (6,9).
                    if (parameter <= i)
                    {
                        break;
                    }
                    // Together with the loop's increment, this moves i four places, to the index
                    // after the group's trailing RAP.
                    i += 3;
                }
            }
            return shaftList;
        }
    }
}
