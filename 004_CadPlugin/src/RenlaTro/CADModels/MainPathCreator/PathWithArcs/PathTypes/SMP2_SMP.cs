/*
 * Arranges a sequence of points as SMP/SMP2 pairs joined by runs of other point types, with the
 * first point fixed as SMP and the last as SMP2. The constructor fills per-state rule tables, and
 * CanUserSelectPoint and CheckCurrentState consult them through currentState. Initialize sets the
 * two end masks and attaches a PointChanged handler that puts an SMP2 directly before every SMP.
 * ProcessPoints works on copies of the points and mask and pads them with a virtual SMP2 and SMP
 * at the ends. It then walks the padded list, turning each SMP2/SMP pair into a ShaftLoadedPoints
 * and the points up to the next pair into a PipeLoadedPoints bounded by RAP points. ExtractShafts
 * reports the same pairing as index tuples in unpadded numbering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Klotoida;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathRules;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using DTM;
using KSopt;
using KSopt.Exceptions;
using MyExceptions;
using MyUtilities;
using MyUtilities.Geometry;
using SewageCommands;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    public class SMP2_SMP : PathTypeBase
    {
        public override SupportedPoint MainPointType
        {
            get { return SupportedPoint.SMP; }
        }

        /// <summary>
        /// Used by Initialize and IsPointCountValid; with exactly two points the path is only the
        /// start SMP and the end SMP2.
        /// </summary>
        public override int MinimumPointsCount
        {
            get { return 2; }
        }

        /// <summary>
        /// Each selection state gets its own UserRules and PathRules, so SetState swaps a whole
        /// rule set. In every table built here, userRule is true exactly for pairs made only of
        /// null, LHP and KMP, and false for any pair containing SMP or SMP2.
        /// </summary>
        public SMP2_SMP()
        {
            InitializeMainState();
            InitializeLhpState();
            InitializeKmpState();
        }

        /// <summary>
        /// In the main-point state the user may pick only SMP, and the path rules know only SMP and
        /// SMP2. Every SMP entry has SMP2 as its first element and every SMP2 entry has SMP as its
        /// second, matching the handler that writes SMP2 directly before each new SMP.
        /// </summary>
        private void InitializeMainState()
        {
            //points m
            var main = new RuleManager();
            //if last point m
            var rulesM = new PathRules();
            rulesM.AddRule(null, null, userRule: true);
            //----------------------------------------------
            rulesM.AddRule(null, SupportedPoint.SMP2, userRule: false);
            main.AddRule(SupportedPoint.SMP, rulesM);
            //---------------------------------------------------------
            allStates[PointSelectionState.MainPoint].UserRules = main;

            var main_rules = new RuleManager();

            //if next point m
            var rulesMain_M = new PathRules();
            rulesMain_M.AddRule(SupportedPoint.SMP2, null, userRule: false);
            //----------------------------------------------
            rulesMain_M.AddRule(SupportedPoint.SMP2, SupportedPoint.SMP2, userRule: false);
            //then current point m2
            var rulesMain_M_next = new PathRules();
            rulesMain_M_next.AddRule(null, SupportedPoint.SMP, userRule: false);
            //----------------------------------------------
            rulesMain_M_next.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, userRule: false);
            //if point m
            main_rules.AddRule(SupportedPoint.SMP, rulesMain_M);
            //if point m2
            main_rules.AddRule(SupportedPoint.SMP2, rulesMain_M_next);

            allStates[PointSelectionState.MainPoint].PathRules = main_rules;
        }

        /// <summary>
        /// Adds LHP as a user-selectable type. The LHP table admits pairs of null and LHP as user
        /// rules, and any pair with SMP or SMP2 only as non-user entries.
        /// </summary>
        private void InitializeLhpState()
        {
            //points m
            var lhp = new RuleManager();

            //if last point m
            var rulesLhp_M = new PathRules();
            rulesLhp_M.AddRule(null, null, userRule: true);
            //----------------------------------------------
            rulesLhp_M.AddRule(null, SupportedPoint.LHP, userRule: true);
            //----------------------------------------------
            rulesLhp_M.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, userRule: true);
            //----------------------------------------------
            rulesLhp_M.AddRule(SupportedPoint.SMP, null, userRule: false);
            //----------------------------------------------
            rulesLhp_M.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, userRule: false);
            //----------------------------------------------
            rulesLhp_M.AddRule(SupportedPoint.SMP, SupportedPoint.SMP2, userRule: false);
            //----------------------------------------------
            rulesLhp_M.AddRule(null, SupportedPoint.SMP2, userRule: false);
            //----------------------------------------------
            rulesLhp_M.AddRule(SupportedPoint.LHP, SupportedPoint.SMP2, userRule: false);
            //----------------------------------------------
            lhp.AddRule(SupportedPoint.LHP, rulesLhp_M);
            //---------------------------------------------------------
            allStates[PointSelectionState.LhpPoint].UserRules = lhp;



            // Compared with the main state, SMP gains the pair (SMP2, LHP) and SMP2 gains (LHP,
            // SMP).
            var lhp_rules = new RuleManager();

            //if current point RAP
            var rulesLhp_RAP = new PathRules();
            rulesLhp_RAP.AddRule(SupportedPoint.SMP2, null, userRule: false);
            //----------------------------------------------
            rulesLhp_RAP.AddRule(SupportedPoint.SMP2, SupportedPoint.LHP, userRule: false);
            //----------------------------------------------
            rulesLhp_RAP.AddRule(SupportedPoint.SMP2, SupportedPoint.SMP2, userRule: false);

            //if next point RAP
            var rulesLhp_RAP_next = new PathRules();
            rulesLhp_RAP_next.AddRule(null, SupportedPoint.SMP, userRule: false);
            //----------------------------------------------
            rulesLhp_RAP_next.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, userRule: false);
            //----------------------------------------------
            rulesLhp_RAP_next.AddRule(SupportedPoint.LHP, SupportedPoint.SMP, userRule: false);



            //if current LHP
            var rulesLHP_RAP = new PathRules();
            //----------------------------------------------
            rulesLHP_RAP.AddRule(null, null, userRule: true);
            //----------------------------------------------
            rulesLHP_RAP.AddRule(null, SupportedPoint.LHP, userRule: true);
            //----------------------------------------------
            rulesLHP_RAP.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, userRule: true);
            //----------------------------------------------
            rulesLHP_RAP.AddRule(SupportedPoint.SMP, null, userRule: false);
            //----------------------------------------------
            rulesLHP_RAP.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, userRule: false);
            //----------------------------------------------
            rulesLHP_RAP.AddRule(SupportedPoint.SMP, SupportedPoint.SMP2, userRule: false);
            //----------------------------------------------
            rulesLHP_RAP.AddRule(null, SupportedPoint.SMP2, userRule: false);
            //----------------------------------------------
            rulesLHP_RAP.AddRule(SupportedPoint.LHP, SupportedPoint.SMP2, userRule: false);



            lhp_rules.AddRule(SupportedPoint.SMP, rulesLhp_RAP);
            lhp_rules.AddRule(SupportedPoint.SMP2, rulesLhp_RAP_next);
            // The table keyed by LHP holds the same eight pairs as the user table for LHP built
            // above.
            lhp_rules.AddRule(SupportedPoint.LHP, rulesLHP_RAP);



            allStates[PointSelectionState.LhpPoint].PathRules = lhp_rules;


        }



        /// <summary>
        /// The KMP state gets an empty RuleManager for user rules. Its path rules extend the LHP
        /// state: SMP also accepts (SMP2, KMP) and SMP2 accepts (KMP, SMP).
        /// </summary>
        private void InitializeKmpState()
        {
            allStates[PointSelectionState.KmpPoint].UserRules = new RuleManager();

            var main_rules = new RuleManager();
            //if current point RAP
            var rulesMain_RAP = new PathRules();
            rulesMain_RAP.AddRule(SupportedPoint.SMP2, null, userRule: false);
            rulesMain_RAP.AddRule(SupportedPoint.SMP2, SupportedPoint.LHP, userRule: false);
            rulesMain_RAP.AddRule(SupportedPoint.SMP2, SupportedPoint.SMP2, userRule: false);
            rulesMain_RAP.AddRule(SupportedPoint.SMP2, SupportedPoint.KMP, userRule: false);

            //if next point RAP
            var rulesMain_RAP_next = new PathRules();
            rulesMain_RAP_next.AddRule(null, SupportedPoint.SMP, userRule: false);
            rulesMain_RAP_next.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, userRule: false);
            rulesMain_RAP_next.AddRule(SupportedPoint.LHP, SupportedPoint.SMP, userRule: false);
            rulesMain_RAP_next.AddRule(SupportedPoint.KMP, SupportedPoint.SMP, userRule: false);

            //if current point LHP
            var rulesMain_KMP = new PathRules();
            //----------------------------------------------
            rulesMain_KMP.AddRule(null, null, userRule: true);
            rulesMain_KMP.AddRule(null, SupportedPoint.LHP, userRule: true);
            rulesMain_KMP.AddRule(null, SupportedPoint.KMP, userRule: true);
            rulesMain_KMP.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, userRule: true);
            rulesMain_KMP.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, userRule: true);
            rulesMain_KMP.AddRule(SupportedPoint.SMP, null, userRule: false);
            rulesMain_KMP.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, userRule: false);
            rulesMain_KMP.AddRule(SupportedPoint.SMP, SupportedPoint.KMP, userRule: false);
            rulesMain_KMP.AddRule(SupportedPoint.SMP, SupportedPoint.SMP2, userRule: false);
            rulesMain_KMP.AddRule(null, SupportedPoint.SMP2, userRule: false);
            rulesMain_KMP.AddRule(SupportedPoint.LHP, SupportedPoint.SMP2, userRule: false);
            rulesMain_KMP.AddRule(SupportedPoint.KMP, SupportedPoint.SMP2, userRule: false);

            //if current point KMP
            var rulesMain_KMP_next = new PathRules();
            // The KMP table accepts (KMP, LHP), which the LHP table lacks; neither table lists
            // (LHP, KMP).
            rulesMain_KMP_next.AddRule(null, null, userRule: true);
            rulesMain_KMP_next.AddRule(null, SupportedPoint.KMP, userRule: true);
            rulesMain_KMP_next.AddRule(null, SupportedPoint.LHP, userRule: true);
            rulesMain_KMP_next.AddRule(null, SupportedPoint.SMP2, userRule: false);
            rulesMain_KMP_next.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, userRule: true);
            rulesMain_KMP_next.AddRule(SupportedPoint.KMP, SupportedPoint.LHP, userRule: true);
            rulesMain_KMP_next.AddRule(SupportedPoint.KMP, SupportedPoint.SMP2, userRule: false);
            rulesMain_KMP_next.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, userRule: true);
            rulesMain_KMP_next.AddRule(SupportedPoint.LHP, SupportedPoint.SMP2, userRule: false);
            rulesMain_KMP_next.AddRule(SupportedPoint.SMP, null, userRule: false);
            rulesMain_KMP_next.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, userRule: false);
            rulesMain_KMP_next.AddRule(SupportedPoint.SMP, SupportedPoint.KMP, userRule: false);
            rulesMain_KMP_next.AddRule(SupportedPoint.SMP, SupportedPoint.SMP2, userRule: false);

            main_rules.AddRule(SupportedPoint.SMP, rulesMain_RAP);
            main_rules.AddRule(SupportedPoint.SMP2, rulesMain_RAP_next);
            main_rules.AddRule(SupportedPoint.LHP, rulesMain_KMP);
            main_rules.AddRule(SupportedPoint.KMP, rulesMain_KMP_next);
            allStates[PointSelectionState.KmpPoint].PathRules = main_rules;
        }

        /// <summary>
        /// Fixes only the two ends: index 0 as SMP and the last index as SMP2, the values
        /// CheckCurrentState demands. The handler is attached after these setMask calls, so they do
        /// not pass through it.
        /// </summary>
        protected override IEnumerable<DefaultPoint> Initialize()
        {
            if (NumberOfPoints < MinimumPointsCount)
                throw new MyExceptions.NotSupportedException("SMP must have at least 4 points.", null);

            var result = new List<DefaultPoint>();

            //start point and end point
            result.Add(new DefaultPoint(0, SupportedPoint.SMP));
            result.Add(new DefaultPoint(NumberOfPoints - 1, SupportedPoint.SMP2));

            foreach (var r in result)
                setMask(r.Index, r.Point);

            PointChanged += SMP2_SMP_PointChangedWrapper;
            return result;
        }

        /// <summary>
        /// Detaches itself while the handler runs, so a PointChanged raised by the handler's own
        /// setMask calls does not call back into it. The finally block reattaches it even if the
        /// handler throws.
        /// </summary>
        private void SMP2_SMP_PointChangedWrapper(PointTypeChangedEventArgs e)
        {
            try
            {
                PointChanged -= SMP2_SMP_PointChangedWrapper;
                SMP2_SMP_PointChanged(e);
            }
            finally
            {
                PointChanged += SMP2_SMP_PointChangedWrapper;
            }
        }

        /// <summary>
        /// Keeps SMP and SMP2 paired on neighbouring points: an SMP at index k owns the SMP2 at
        /// k-1. When a point stops being SMP, its partner at k-1 is cleared; when it stops being
        /// SMP2, the point at k+1 is cleared; when it becomes SMP, k-1 is set to SMP2. Example:
        /// setting point 5 to SMP marks point 4 as SMP2, and later changing point 5 to LHP clears
        /// point 4.
        /// </summary>
        private void SMP2_SMP_PointChanged(PointTypeChangedEventArgs obj)
        {
            if (obj.OldValue != null)
            {
                if (obj.OldValue == SupportedPoint.SMP)
                {
                    var index = obj.Index - 1;

                    //remove previous type mask, because we need to select this point again
                    setMask(index, null);
                }

                if (obj.OldValue == SupportedPoint.SMP2)
                {
                    //remove previous type mask, because we need to select this point again
                    int index = obj.Index + 1;

                    setMask(index, null);
                }
            }

            if (obj.NewValue == null)
                return;

            switch (obj.NewValue.Value)
            {
                case SupportedPoint.SMP:
                    setMask(obj.Index - 1, SupportedPoint.SMP2);
                    break;
                // These types have no partner point, so nothing else changes.
                case SupportedPoint.LHP:
                case SupportedPoint.SMP2:
                case SupportedPoint.RAP:
                case SupportedPoint.KMP:
                    //KMP .. pipe point
                    break;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when nothing is wrong, which is what
        /// ProcessPoints tests for. Both ends are checked by value only. Unassigned interior points
        /// are skipped, so a mask with gaps can still pass.
        /// </summary>
        public override List<RuleCheckItem> CheckCurrentState()
        {
            if (!maskInitialized)
                throw new InvalidOperationException("Not initialized!");

            var n = NumberOfPoints;
            var result = new List<RuleCheckItem>();

            if ((getMask(0) == null) || (getMask(0) != SupportedPoint.SMP))
                result.Add(new RuleCheckItem() {Index = 0, Message = "Start point is not SMP."});

            if (getMask(n - 1) == null || (getMask(n - 1) != SupportedPoint.SMP2))
                result.Add(new RuleCheckItem() { Index = 0, Message = "End point is not SMP2." });

            for (int i = 1; i < n - 1; i++)
            {
                var selected = getMask(i);
                //not selected
                if (selected == null)
                    continue;

                // The whole maskCollection is passed with the index, so the check can see the
                // neighbours at i-1 and i+1 that the message below names.
                if (!currentState.PathRules.CheckRule((selected.Value), i, maskCollection))
                {
                    var msg = $"{selected.Value.ToString()} can't be selected between {getMask(i - 1)} and {(i + 1 < NumberOfPoints ? getMask(i + 1).ToString() : "-")}";
                    result.Add(new RuleCheckItem(i, msg));
                }
            }


            return result.Any() ? result : null;
        }

        /// <summary>
        /// Index 0 is refused, but the last index n-1 passes the range test and is left to the
        /// current UserRules. For six points, indices 1 to 5 reach the rule check.
        /// </summary>
        public override bool CanUserSelectPoint(int index, SupportedPoint pt)
        {
            var result = true;

            if ((index < 1) || (index > NumberOfPoints - 1) || !maskInitialized)
                result = false;
            else
            {
                result = currentState.UserRules.CheckRule(pt, index, maskCollection);
            }

            return result;
        }

        /// <summary>
        /// Only interior points can be unselected: for six points, indices 1 to 4.
        /// </summary>
        public override bool CanUserUnselectPoint(int index)
        {
            return (1 <= index) && (index < NumberOfPoints - 1);
        }


        /// <summary>
        /// Pads the lists in place with a virtual SMP2 one unit above the first point and a virtual
        /// SMP one unit below the last. Every real index then rises by one, and each SMP has an
        /// SMP2 right before it. The end point is read before the Insert at index 0, which would
        /// otherwise shift it.
        /// </summary>
        private void FixPoints(List<Point3d> points, List<SupportedPoint?> mask)
        {
            Point3d start = points[0];
            Point3d end = points[NumberOfPoints - 1];
            points.Insert(0, start.Add(new Vector3d(0,0,1)));
            points.Add(end.Add(new Vector3d(0, 0, -1)));

            // terrainPoints is the shared field itself, so the null placeholders keep its indices
            // aligned with the padded points; ProcessPoints removes them again in its finally
            // block.
            terrainPoints?.Insert(0, null);
            terrainPoints?.Add(null);

            mask.Insert(0, SupportedPoint.SMP2);
            mask.Add(SupportedPoint.SMP);
        }

        /// <summary>
        /// Returns two points at distance r, half the shaft diameter, from currentSmp: one toward
        /// lastSmp and one toward nextSmp. A missing neighbour is taken one unit along -x or +x.
        /// Example: current (0,0), last null, next (10,0), diameter 1 gives (-0.5,0) and (0.5,0).
        /// </summary>
        private Tuple<Point2d, Point2d> createInOutRAP(Point2d? lastSmp, Point2d currentSmp, Point2d? nextSmp)
        {
            var r = KsoptDefaults.Current.ShaftDiameter / 2;
            var lr = lastSmp ?? currentSmp.Add(new Vector2d(-1, 0));
            var nr = nextSmp ?? currentSmp.Add(new Vector2d(1, 0));


            var a = currentSmp.GetVectorTo(lr);
            a = a.GetNormal();
            Point2d b = currentSmp.Add(a.MultiplyBy(r));

            a = currentSmp.GetVectorTo(nr);
            a = a.GetNormal();
            Point2d c = currentSmp.Add(a.MultiplyBy(r));

            return new Tuple<Point2d, Point2d>(b, c);
        }


        /// <summary>
        /// smpIndex is a padded index. If that entry is empty, the previous one is used, and a DMP
        /// that is still missing throws. Example: for the final virtual SMP, the entry is the
        /// inserted null, so the real last point's terrain is used. For the first real point
        /// (padded index 1), the fallback is the inserted null at 0, so it throws.
        /// </summary>
        protected void checkTerrain(ShaftLoadedPoints s, int smpIndex)
        {
            if (!TerrainPointsUsed)
                return;

            if (terrainPoints[smpIndex].HasValue)
                s.DMP = terrainPoints[smpIndex];
            else
            {
                if (smpIndex > 0)
                    s.DMP = terrainPoints[smpIndex - 1];
            }

            if (!s.DMP.HasValue)
            {
                throw new InvalidOperationException($"DMP point for SMP {smpIndex} not set!");
            }
        }

        /// <summary>
        /// Produces items in the order shaft, pipe, shaft, …, shaft, because each pass adds one
        /// ShaftLoadedPoints and a pipe after it unless it is the final pair.
        /// </summary>
        public override IEnumerable<ILoadedPoints> ProcessPoints()
        {
            if (!this.maskInitialized)
                throw new PathException("Point mask hasn't been set!", null);

            // points is a copy of mainPoints, so FixPoints below does not extend mainPoints itself.
            var points = mainPoints.ToList();

            if (this.CheckCurrentState() != null)
                throw new InvalidOperationException("Points are not in valid state!");

            var result = new List<ILoadedPoints>();
            // A copy too, so padding and the KMP fill below leave maskCollection unchanged.
            var mask = maskCollection.ToList();
            FixPoints(points, mask);
            try
            {

            // Unassigned interior points, which CheckCurrentState lets through, become KMP pipe
            // points.
            for (var i = 0; i < mask.Count; i++)
                if (mask[i] == null)
                    mask[i] = SupportedPoint.KMP;



            // i always sits on an SMP in the padded list, and i-1 on its SMP2. Trace for four
            // points masked SMP, -, -, SMP2: the padded masks are SMP2, SMP, KMP, KMP, SMP2, SMP.
            // Pass i=1 builds a pipe over padded 2 and 3 and jumps to i=5. Pass i=5 adds the last
            // shaft, then i=6 ends the loop.
            for (int i = 1; i < points.Count;)
            {

                var s = new ShaftLoadedPoints();
                result.Add(s);
                s.SMP = points[i];
                s.SMP2 = points[i - 1];

                checkTerrain(s, i);

                //mel bych si vytvorit useky potrubi
                int nextMainStart = i + 1;
                // The while below always stops because FixPoints appended an SMP. Only the virtual
                // SMP at the last index reaches the end with no pipe after it.
                if (nextMainStart < points.Count - 1)
                {
                    //najdu konec potrubi
                    while (mask[nextMainStart].Value != SupportedPoint.SMP) nextMainStart++;

                    // The range runs from i+1 to nextMainStart-2, leaving out the SMP2 at
                    // nextMainStart-1. When an SMP2 follows the SMP directly, the count is zero
                    // and the pipe holds only the two RAP points added below.
                    var pipePoints = points.GetRange(i + 1, nextMainStart - i - 2).Select((x) => new PipePoint() {Point = x})
                        .ToList();

                    //potrebuji zpracovat i in a out RAP body
                    for (int j = 0;j<pipePoints.Count;j++)
                    {
                        pipePoints[j].PointType = mask[i+1+j].Value;
                    }

                    // points[i-2] is the last point before this pair's SMP2. For the first pair,
                    // no such point exists, so createInOutRAP falls back to -x. InRAP takes the
                    // SMP2 height and OutRAP the SMP height.
                    var inOutRAP = createInOutRAP(i <= 1 ? null : (Point2d?)points[i - 2].GetAs2d(), points[i].GetAs2d(),(Point2d?) points[i + 1].GetAs2d());
                    s.InRAP = ((Point2d)inOutRAP.Item1).GetAs3d(s.SMP2.Value.Z);
                    s.OutRAP = ((Point2d)inOutRAP.Item2).GetAs3d(s.SMP.Value.Z);

                    // The closing RAP lies at distance r from the next SMP toward the last pipe
                    // point and takes the Z of that SMP's SMP2 at nextMainStart-1.
                    var outRAP = createInOutRAP((Point2d?)points[nextMainStart - 2].To2d(), points[nextMainStart].To2d(), nextMainStart+ 1 >= points.Count ? null : (Point2d?) points[nextMainStart+ 1].To2d());
                    pipePoints.Insert(0, new PipePoint(){Point = s.OutRAP.Value,PointType = SupportedPoint.RAP});
                    pipePoints.Add(new PipePoint() { Point = ((Point2d)outRAP.Item1).GetAs3d(points[nextMainStart - 1].Z), PointType = SupportedPoint.RAP });

                    var segments = ExtractSegments(pipePoints.ToArray());

                    var pipePoints3d = new PipeLoadedPoints();
                    pipePoints3d.Segments.AddRange(segments);
                    result.Add(pipePoints3d);
                }

                // Moves i straight to the next SMP, skipping the pipe points and SMP2 just
                // handled.
                int indexInc = nextMainStart - i;
                i += indexInc;
            }


            return result;
            }
            finally
            {
                // The placeholders added to terrainPoints by FixPoints are removed again.
                terrainPoints?.RemoveAt(0);
                // Runs even when building throws, so the shared terrainPoints list returns to its
                // unpadded length.
                terrainPoints?.RemoveAt(terrainPoints.Count - 1);
            }
        }


        /// <summary>
        /// Accepts even counts from two up: 6 is valid and 5 is not.
        /// </summary>
        public override bool IsPointCountValid(int pointCount)
        {
            bool result = pointCount >= MinimumPointsCount && (pointCount % 2 == 0);

            return result;
        }

        /// <summary>
        /// Marks every second point from index 2 as SMP; the PointChanged handler puts SMP2 on each
        /// point before it. Example for six points: SMP at 2 and 4 gives SMP, SMP2, SMP, SMP2, SMP,
        /// SMP2. The state then moves to KmpPoint.
        /// </summary>
        public override void AutoAssign()
        {
            if (!IsPointCountValid(NumberOfPoints))
                throw new MyExceptions.NotSupportedException("Invalid number of points for SMP2-SMP .\n" +
                    $"{NumberOfPoints} does not match (2 + 2 * n) ", null);

            //first and last point are set
            for (int i = 1; i < NumberOfPoints - 1; i += 2)
            {
                setMask(i + 1, SupportedPoint.SMP);
            }



            SetState(PointSelectionState.KmpPoint);
        }

        /// <summary>
        /// Returns (SMP2, SMP) index pairs in unpadded numbering. (-1, 0) stands for the virtual
        /// SMP2 before point 0, and the last pair (n-1, n) stands for the virtual SMP after the
        /// end. For six points masked as AutoAssign leaves them, the pairs are (-1,0), (1,2),
        /// (3,4), (5,6). With parameter 2.5, the loop stops after (3,4), the first pair whose SMP2
        /// index is at least the parameter.
        /// </summary>
        protected override List<Tuple<int, int>> ExtractShafts(double parameter)
        {
            var result = new List<Tuple<int, int>>();
            result.Add(new Tuple<int, int>(-1, 0));
            for (int i = 1; i < NumberOfPoints; i++)
            {
                if (!this.getMask(i).HasValue)
                    throw new System.NotSupportedException("All points must be assigned");

                var pt = getMask(i).Value;
                if (pt == SupportedPoint.SMP2)
                {
                    result.Add(new Tuple<int, int>(i, i + 1));

                    if (i + 1 < NumberOfPoints && (getMask(i + 1) != SupportedPoint.SMP))
                        throw new System.NotSupportedException();

                    //also skip the next point, since it must be SMP
                    if (parameter <= i)
                        break;

                    i++;
                }
            }

            return result;
        }
    }
}
