/*
 * Defines the straight main-pipe path type: which point types may sit where along a picked point
 * list, and how that list becomes shafts and pipe runs. The constructor fills per-state rule
 * tables. CanUserSelectPoint and CheckCurrentState read them through currentState. Initialize or
 * AutoAssign writes the shared point mask through setMask, and the other methods read it back with
 * getMask or maskCollection. ProcessPoints needs an initialized, rule-valid mask. It walks from
 * one SMP to the next, emitting a shaft per SMP and a pipe between consecutive SMPs. ExtractShafts
 * reads the same mask to list the SMP indices.
 */
using MyExceptions;
using MyUtilities;
using KSopt;
using KSopt.Exceptions;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using SharedUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    /// <summary>
    /// Straight main pipe path - not an arc.
    /// </summary>
    public class SMP : PathTypeBase
    {
        public override SupportedPoint MainPointType => SupportedPoint.SMP;
        /// <summary>
        /// Used by Initialize, IsPointCountValid and AutoAssign: a path needs at least a start SMP
        /// and an end SMP.
        /// </summary>
        public override int MinimumPointsCount => 2;

        public SMP()
            : base()
        {
            // Each call below writes UserRules (consulted when the user picks a single point) and
            // PathRules (consulted over the whole mask) for one PointSelectionState entry of
            // allStates.
            InitializeMainState();
            InitializeLhpState();
            InitializeKmpState();
        }

        #region "Pretvori u json?"

        #region "Rule Init"

        /// <summary>
        /// In the MainPoint state only SMP is registered, and the user and path tables hold
        /// identical pairs, so nothing but SMP can be placed or validated there.
        /// </summary>
        private void InitializeMainState()
        {
            RuleManager manager = new RuleManager();
            PathRules pr;
            pr = new PathRules();
            // Each PathRules entry pairs two optional point types with an allow flag; null appears
            // as one of the pair.
            pr.AddRule(null, null, true);
            pr.AddRule(null, SupportedPoint.SMP, true);
            pr.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);
            manager.AddRule(SupportedPoint.SMP, pr);
            allStates[PointSelectionState.MainPoint].UserRules = manager;

            manager = new RuleManager();
            pr = new PathRules();
            pr.AddRule(null, null, true);
            pr.AddRule(null, SupportedPoint.SMP, true);
            pr.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);
            manager.AddRule(SupportedPoint.SMP, pr);
            allStates[PointSelectionState.MainPoint].PathRules = manager;
        }

        /// <summary>
        /// In the LHP state the user may only place LHP points, while the path check also validates
        /// SMP points already in the mask.
        /// </summary>
        private void InitializeLhpState()
        {
            RuleManager manager = new RuleManager();
            PathRules pr;
            pr = new PathRules();
            pr.AddRule(null, null, true);
            pr.AddRule(null, SupportedPoint.LHP, true);
            pr.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            pr.AddRule(SupportedPoint.SMP, null, true);
            pr.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, true);
            pr.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);
            manager.AddRule(SupportedPoint.LHP, pr);
            allStates[PointSelectionState.LhpPoint].UserRules = manager;


            manager = new RuleManager();
            pr = new PathRules();
            // Unlike every other table in this class, the SMP entry here explicitly disallows the
            // (null, null) pair.
            pr.AddRule(null, null, false);
            pr.AddRule(null, SupportedPoint.SMP, true);
            pr.AddRule(null, SupportedPoint.LHP, true);
            pr.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);
            pr.AddRule(SupportedPoint.LHP, SupportedPoint.SMP, true);
            pr.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);

            // pr2 repeats the pairs of the LHP user table above, so a placed LHP passes the path
            // check under the same pairs it was picked with.
            PathRules pr2 = new PathRules();
            pr2.AddRule(null, null, true);
            pr2.AddRule(null, SupportedPoint.LHP, true);
            pr2.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            pr2.AddRule(SupportedPoint.SMP, null, true);
            pr2.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, true);
            pr2.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);

            manager.AddRule(SupportedPoint.SMP, pr);
            manager.AddRule(SupportedPoint.LHP, pr2);
            allStates[PointSelectionState.LhpPoint].PathRules = manager;
        }

        private void InitializeKmpState()
        {
            // The KMP state gets an empty RuleManager for user picks, with no rules added.
            allStates[PointSelectionState.KmpPoint].UserRules = new RuleManager();

            RuleManager manager = new RuleManager();
            PathRules pr;


            // SMP entry for the KMP state: the LHP-state SMP pairs plus pairs that admit KMP, with
            // (null, null) allowed again.
            pr = new PathRules();
            pr.AddRule(null, null, true);
            pr.AddRule(null, SupportedPoint.SMP, true);
            pr.AddRule(null, SupportedPoint.LHP, true);
            pr.AddRule(null, SupportedPoint.KMP, true);

            pr.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);
            pr.AddRule(SupportedPoint.LHP, SupportedPoint.SMP, true);
            pr.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);

            pr.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
            pr.AddRule(SupportedPoint.SMP, SupportedPoint.KMP, true);
            pr.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);


            // pr3 extends the LHP table pr2 with pairs involving KMP.
            PathRules pr3 = new PathRules();
            pr3.AddRule(null, null, true);
            pr3.AddRule(null, SupportedPoint.LHP, true);
            pr3.AddRule(null, SupportedPoint.KMP, true);
            pr3.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            pr3.AddRule(SupportedPoint.SMP, null, true);
            pr3.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, true);
            pr3.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);

            pr3.AddRule(SupportedPoint.SMP, SupportedPoint.KMP, true);
            pr3.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
            pr3.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);


            // pr4 governs KMP points; it accepts SMP, LHP and KMP pairs but has no (SMP, null)
            // entry.
            PathRules pr4 = new PathRules();
            pr4.AddRule(null, null, true);
            pr4.AddRule(null, SupportedPoint.LHP, true);
            pr4.AddRule(null, SupportedPoint.KMP, true);
            pr4.AddRule(null, SupportedPoint.SMP, true);

            pr4.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);
            pr4.AddRule(SupportedPoint.KMP, SupportedPoint.SMP, true);

            pr4.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);


            pr4.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, true);
            pr4.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);


            pr4.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);

            manager.AddRule(SupportedPoint.SMP, pr);
            manager.AddRule(SupportedPoint.LHP, pr3);
            manager.AddRule(SupportedPoint.KMP, pr4);
            allStates[PointSelectionState.KmpPoint].PathRules = manager;
        }

        #endregion


        #endregion

        #region "Path creation"

        protected override IEnumerable<DefaultPoint> Initialize()
        {
            // Throws before touching the mask, so a too-short path leaves it unchanged.
            if (NumberOfPoints < MinimumPointsCount)
                throw new MyExceptions.NotSupportedException("SMP must have at least 2 points.", null);
            List<DefaultPoint> pointsToSet = new List<DefaultPoint>();
            IPointsRuleCheck rce = this;

            // Pins the first and last indices to SMP; interior slots stay unassigned for the user
            // to fill.
            pointsToSet.Add(
                new DefaultPoint(0, SupportedPoint.SMP));
            pointsToSet.Add(
                new DefaultPoint(NumberOfPoints - 1, SupportedPoint.SMP));

            foreach (var item in pointsToSet)
                setMask(item.Index, item.Point);
            return pointsToSet;
        }

        public override List<RuleCheckItem> CheckCurrentState()
        {
            // maskInitialized is set by the base once setMask has run; without it the mask reads
            // below would be meaningless.
            if (!maskInitialized)
                throw new InvalidOperationException("Not initialized!");
            int count = NumberOfPoints;
            List<RuleCheckItem> ticks = new List<RuleCheckItem>();


            // Both ends must be SMP; an unassigned end is reported just like a wrong type.
            if (getMask(0) == null || getMask(0) != SupportedPoint.SMP)
                ticks.Add(new RuleCheckItem()
                { Index = 0, Message = "Start point is not SMP." });

            if (getMask(count - 1) == null || getMask(count - 1) != SupportedPoint.SMP)
                ticks.Add(new RuleCheckItem()
                { Index = count - 1, Message = "End point is not SMP." });

            // Only interior points are rule-checked, and unassigned ones are skipped, so a
            // partially filled mask can still pass.
            for (int i = 1; i < count - 1; i++)
            {
                var s = getMask(i);
                if (s == null)
                    continue;
                if (!currentState.PathRules.CheckRule(s.Value, i, maskCollection))
                {
                    // The message names the neighbouring mask values on each side of the failing
                    // point.
                    string message = string.Format("{0} can't be selected between {1} and {2}",
                        s.Value.ToString(),
                        getMask(i - 1),
                        i + 1 >= NumberOfPoints ? "-" : getMask(i + 1).ToString());
                    ticks.Add(new RuleCheckItem(i, message));
                    continue;
                }
                continue;
            }
            // Returns null rather than an empty list when everything passes; ProcessPoints relies
            // on this null test.
            return ticks.Any() ? ticks : null;
        }

        public override bool CanUserSelectPoint(int index, SupportedPoint pt)
        {
            bool retVal = true;
            // Rejects index 0 and indices past the end, but the last index still goes to the rule
            // check. Because || short-circuits, an out-of-range index is rejected even before
            // initialization.
            if (index < 1 ||
                NumberOfPoints - 1 < index ||
                !maskInitialized)
                retVal = false;
            else
            {
                retVal = currentState.UserRules.CheckRule(
                    pt, index, maskCollection);
            }
            return retVal;
        }

        public override bool CanUserUnselectPoint(int index)
        {
            // Only interior points can be cleared, so the fixed SMP endpoints stay put. With 4
            // points only indices 1 and 2 qualify.
            return 1 <= index && index < NumberOfPoints - 1;
        }
        #endregion

        #region "proccess points"

        /// <returns> (RAP in, RAP out) </returns>
        private Tuple<Point3d, Point3d> createInOutRAP(Point3d? lastSmp, Point3d currentSmp, Point3d? nextSmp)
        {
            // Each RAP lies one shaft radius from the SMP centre, on the shaft wall facing the
            // neighbouring point.
            double radij = KsoptDefaults.Current.ShaftDiameter / 2;
            // With no neighbour, a point one unit along -X (previous) or +X (next) stands in, so
            // the RAP still gets a direction.
            Point3d TPStarting = lastSmp ?? currentSmp.Add(new Vector3d(-1, 0, 0));
            Point3d TPEnding = nextSmp ?? currentSmp.Add(new Vector3d(1, 0, 0));
            // The direction is flattened with GetWithZ(0) before normalizing, so height
            // differences to the neighbour don't move the RAP off the shaft's horizontal circle.
            // Example: diameter 2 and radius 1, SMP (0,0,0), next (10,0,5): the out RAP is
            // (1,0,0).
            Point3d inRap = currentSmp.Add(
                currentSmp.GetVectorTo(TPStarting).GetWithZ(0).GetNormal().MultiplyBy(radij));
            Point3d outRap = currentSmp.Add(
                currentSmp.GetVectorTo(TPEnding).GetWithZ(0).GetNormal().MultiplyBy(radij));
            return new Tuple<Point3d, Point3d>(inRap, outRap);
        }

        protected void checkTerrain(ShaftLoadedPoints s, int smpPointIndex)
        {
            // With terrain off, DMP is left as it came in and no error is raised.
            if (!TerrainPointsUsed)
                return;
            // A terrain value for this main-point index overrides any DMP already on the shaft.
            // Without one, a preset DMP is kept.
            if (terrainPoints[smpPointIndex].HasValue)
                s.DMP = terrainPoints[smpPointIndex];
            //throw terrain not set
            if (!s.DMP.HasValue)
            {
                // Reached only with terrain in use when neither source gave a DMP.
                throw new InvalidOperationException(
                    string.Format("DMP point for smp {0} not set!", smpPointIndex));
            }
        }

        public override IEnumerable<ILoadedPoints> ProcessPoints()
        {
            if (!maskInitialized)
                throw new PathException(
                    "Point mask hasn't been set!", null);

            List<Point3d> ls = mainPoints.ToList();
            // Rule validation runs before any output is built, so an invalid mask produces no
            // partial result.
            if (CheckCurrentState() != null)
                throw new InvalidOperationException("Points are not in valid state!");

            List<ILoadedPoints> retVal = new List<ILoadedPoints>();

            // Works on a copy, so filling gaps with KMP never changes the stored mask.
            List<SupportedPoint?> tSupportedPointsMask = maskCollection.ToList();

            for (int i = 0; i < tSupportedPointsMask.Count; i++)
                if (!tSupportedPointsMask[i].HasValue)
                    tSupportedPointsMask[i] = SupportedPoint.KMP;

            // i always lands on an SMP index. Index 0 is SMP by the check above, and each step
            // jumps to the next SMP.
            for (int i = 0; i < ls.Count;)
            {
                //Process underground shaft
                ShaftLoadedPoints shaftLoadedPoints = new ShaftLoadedPoints();
                retVal.Add(shaftLoadedPoints);
                shaftLoadedPoints.SMP = ls[i];
                checkTerrain(shaftLoadedPoints, i);

                //Process pipe with RAP, TP, TPP points and string distance limitations
                int nextIndex = i + 1;
                // The last SMP gets only SMP and DMP: no RAPs and no following pipe.
                if (nextIndex < ls.Count)
                {
                    // This scan is bounded because CheckCurrentState guaranteed the last point is
                    // SMP.
                    while (tSupportedPointsMask[nextIndex].Value != SupportedPoint.SMP)
                        nextIndex++;

                    // The points strictly between the two SMPs become pipe points typed by the
                    // filled mask.
                    List<PipePoint> pointsToProccess = ls.GetRange(i + 1, nextIndex - i - 1)
                        .Select(x => new PipePoint() { Point = x }).ToList();

                    for (int j = 0; j < pointsToProccess.Count; j++)
                    {
                        pointsToProccess[j].PointType = tSupportedPointsMask[i + 1 + j].Value;
                    }
                    // The in RAP faces the preceding point in the list, which may be a pipe point
                    // rather than an SMP. The out RAP faces the first point after this SMP.
                    var inOutRAP = createInOutRAP(
                        i > 0 ? (Point3d?)ls[i - 1] : null,
                        ls[i],
                        ls[i + 1]);

                    shaftLoadedPoints.InRAP = inOutRAP.Item1;
                    shaftLoadedPoints.OutRAP = inOutRAP.Item2;

                    // Of this pair only Item1, the next shaft's in RAP facing the point just
                    // before it, is used below.
                    var inOutTPStarting = createInOutRAP(
                        (Point3d?)ls[nextIndex - 1],
                        ls[nextIndex],
                        (nextIndex + 2 >= ls.Count) ? null : (Point3d?)ls[nextIndex + 2]);

                    //populate supp point to process
                    pointsToProccess.Insert(0, new PipePoint()
                    { Point = inOutRAP.Item2, PointType = SupportedPoint.RAP });

                    pointsToProccess.Add(new PipePoint()
                    { Point = inOutTPStarting.Item1, PointType = SupportedPoint.RAP });

                    List<LoadedPoints.PipeLoadedSegment> pathSegments = PathTypeBase.ExtractSegments(pointsToProccess.ToArray());
                    LoadedPoints.PipeLoadedPoints pipeLoadedPoints = new LoadedPoints.PipeLoadedPoints();
                    pipeLoadedPoints.Segments.AddRange(pathSegments);

                    retVal.Add(pipeLoadedPoints);
                }
                // Equivalent to i = nextIndex. Example: filled mask [SMP, KMP, LHP, SMP] yields
                // shaft 0, a pipe through indices 1 and 2, then shaft 3, after which nextIndex 4
                // ends the loop.
                i += (nextIndex - i);
            }

            return retVal;
        }
        #endregion

        #region "Auto assign"

        public override bool IsPointCountValid(int pointCount)
        {
            // Any count of two or more is accepted; there is no upper bound.
            return pointCount >= MinimumPointsCount;
        }

        public override void AutoAssign()
        {
            if (!IsPointCountValid(NumberOfPoints))
                throw new MyExceptions.NotSupportedException(
                    "Invalid number of points for SMP .\n" +
                    string.Format("{0} does not match (2 + n) ", NumberOfPoints), null);

            // Every point, interior ones included, becomes an SMP, so each point turns into its
            // own shaft.
            for (int i = 0; i < NumberOfPoints; i++)
            {
                setMask(i, SupportedPoint.SMP);
            }
            // Switches to the KMP state, whose rule tables cover SMP, LHP and KMP.
            SetState(PointSelectionState.KmpPoint);
        }

        #endregion

        #region "Section processing"

        protected override List<Tuple<int, int>> ExtractShafts(double parameter)
        {
            List<Tuple<int, int>> shafts = new List<Tuple<int, int>>();
            // Index 0 is added without reading its mask. Later indices must all be assigned, or an
            // exception is thrown.
            shafts.Add(new Tuple<int, int>(0, 0));
            for (int i = 1; i < NumberOfPoints; i++)
            {
                if (!getMask(i).HasValue)
                    throw new System.NotSupportedException(
                        "All points must be assigned");
                SupportedPoint s = getMask(i).Value;
                // Each shaft is a single-index range (i, i). Example: mask [SMP, LHP, SMP] gives
                // (0,0) and (2,2).
                if (s == SupportedPoint.SMP)
                {
                    shafts.Add(new Tuple<int, int>(i, i));
                }
            }
            return shafts;
        }

        #endregion
    }
}
