/*
 * Defines a path type whose points come in SMP2-SMP pairs: the path starts with an SMP, ends with
 * an SMP2, and carries pipe points (LHP, KMP or unassigned) between the pairs. The constructor
 * fills two RuleManagers for each of the main, LHP and KMP selection states: UserRules for what
 * the user may pick, and PathRules used by CheckCurrentState to validate the mask. Initialize
 * marks the two end points and subscribes a PointChanged handler that keeps each SMP paired with
 * the SMP2 just before it. ProcessPoints validates the mask, pads the path with a virtual SMP2 in
 * front and a virtual SMP behind, and walks the pairs to emit alternating shaft and pipe results
 * with RAP points placed half a shaft diameter from each SMP.
 */
using KSopt.Exceptions;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using MyExceptions;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    /// <summary>
    /// Everywhere in this class an SMP2 immediately followed by an SMP counts as one shaft; the
    /// first and last shafts get their missing partner from the virtual points added in FixPoints.
    /// </summary>
    public class SMP2_SMP : PathTypeBase
    {
        public override SupportedPoint MainPointType => SupportedPoint.SMP;
        public override int MinimumPointsCount => 2;
        /// <summary>
        /// All three states must be filled before the object is used, because CanUserSelectPoint
        /// and CheckCurrentState read the rules of whichever state is current.
        /// </summary>
        public SMP2_SMP()
        {
            InitializeMainState();
            InitializeLhpState();
            InitializeKmpState();
        }

        /// <summary>
        /// In every PathRules manager below, the SMP rules name SMP2 as the first type and the SMP2
        /// rules name SMP as the second, matching the handler that puts SMP2 directly before each
        /// SMP.
        /// </summary>
        private void InitializeMainState()
        {
            RuleManager manager = new RuleManager();
            PathRules aroundPointRules = new PathRules();

            aroundPointRules.AddRule(null, null, true);
            aroundPointRules.AddRule(null, SupportedPoint.SMP2, false);

            manager.AddRule(SupportedPoint.SMP, aroundPointRules);

            // In the main state the user may only place SMP points; the two PathRules sets below
            // validate the SMP and SMP2 points already in the mask.
            allStates[PointSelectionState.MainPoint].UserRules = manager;

            RuleManager managerB = new RuleManager();
            PathRules aroundPointRulesB = new PathRules();
            aroundPointRulesB.AddRule(SupportedPoint.SMP2, null, false);
            aroundPointRulesB.AddRule(SupportedPoint.SMP2, SupportedPoint.SMP2, false);

            PathRules aroundPointRulesB2 = new PathRules();
            aroundPointRulesB2.AddRule(null, SupportedPoint.SMP, false);
            aroundPointRulesB2.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, false);

            managerB.AddRule(SupportedPoint.SMP, aroundPointRulesB);
            managerB.AddRule(SupportedPoint.SMP2, aroundPointRulesB2);

            allStates[PointSelectionState.MainPoint].PathRules = managerB;
        }

        /// <summary>
        /// The LHP state adds LHP to both the user rules and the validation rules, so LHP points
        /// may sit between shafts next to each other.
        /// </summary>
        private void InitializeLhpState()
        {
            RuleManager manager = new RuleManager();
            PathRules aroundPointRules = new PathRules();

            aroundPointRules.AddRule(null, null, true);
            aroundPointRules.AddRule(null, SupportedPoint.LHP, true);
            aroundPointRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            aroundPointRules.AddRule(SupportedPoint.SMP, null, false);
            aroundPointRules.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, false);
            aroundPointRules.AddRule(SupportedPoint.SMP, SupportedPoint.SMP2, false);
            aroundPointRules.AddRule(null, SupportedPoint.SMP2, false);
            aroundPointRules.AddRule(SupportedPoint.LHP, SupportedPoint.SMP2, false);

            manager.AddRule(SupportedPoint.LHP, aroundPointRules);

            allStates[PointSelectionState.LhpPoint].UserRules = manager;

            RuleManager managerB = new RuleManager();
            PathRules aroundPointRulesB = new PathRules();
            // SMP2 is the first type in every SMP rule here, as in the main state.
            aroundPointRulesB.AddRule(SupportedPoint.SMP2, null, false);
            aroundPointRulesB.AddRule(SupportedPoint.SMP2, SupportedPoint.LHP, false);
            aroundPointRulesB.AddRule(SupportedPoint.SMP2, SupportedPoint.SMP2, false);


            PathRules aroundPointRulesB2 = new PathRules();
            aroundPointRulesB2.AddRule(null, SupportedPoint.SMP, false);
            aroundPointRulesB2.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, false);
            aroundPointRulesB2.AddRule(SupportedPoint.LHP, SupportedPoint.SMP, false);


            PathRules aroundPointRulesB3 = new PathRules();
            // The LHP validation set repeats the user rule set built above, so a point the user
            // was allowed to pick also passes CheckCurrentState.
            aroundPointRulesB3.AddRule(null, null, true);
            aroundPointRulesB3.AddRule(null, SupportedPoint.LHP, true);
            aroundPointRulesB3.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            aroundPointRulesB3.AddRule(SupportedPoint.SMP, null, false);
            aroundPointRulesB3.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, false);
            aroundPointRulesB3.AddRule(SupportedPoint.SMP, SupportedPoint.SMP2, false);
            aroundPointRulesB3.AddRule(null, SupportedPoint.SMP2, false);
            aroundPointRulesB3.AddRule(SupportedPoint.LHP, SupportedPoint.SMP2, false);

            managerB.AddRule(SupportedPoint.SMP, aroundPointRulesB);
            managerB.AddRule(SupportedPoint.SMP2, aroundPointRulesB2);
            managerB.AddRule(SupportedPoint.LHP, aroundPointRulesB3);

            allStates[PointSelectionState.LhpPoint].PathRules = managerB;
        }

        /// <summary>
        /// In the KMP state, UserRules gets an empty manager with no rules added, while PathRules
        /// extends the LHP state with KMP entries.
        /// </summary>
        private void InitializeKmpState()
        {
            allStates[PointSelectionState.KmpPoint].UserRules = new RuleManager();

            RuleManager managerB = new RuleManager();

            PathRules aroundPointRulesB = new PathRules();
            aroundPointRulesB.AddRule(SupportedPoint.SMP2, null, false);
            aroundPointRulesB.AddRule(SupportedPoint.SMP2, SupportedPoint.LHP, false);
            aroundPointRulesB.AddRule(SupportedPoint.SMP2, SupportedPoint.SMP2, false);
            aroundPointRulesB.AddRule(SupportedPoint.SMP2, SupportedPoint.KMP, false);

            PathRules aroundPointRulesB2 = new PathRules();
            aroundPointRulesB2.AddRule(null, SupportedPoint.SMP, false);
            aroundPointRulesB2.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, false);
            aroundPointRulesB2.AddRule(SupportedPoint.LHP, SupportedPoint.SMP, false);
            aroundPointRulesB2.AddRule(SupportedPoint.KMP, SupportedPoint.SMP, false);


            PathRules aroundPointRulesB3 = new PathRules();
            aroundPointRulesB3.AddRule(null, null, true);
            aroundPointRulesB3.AddRule(null, SupportedPoint.LHP, true);
            aroundPointRulesB3.AddRule(null, SupportedPoint.KMP, true);
            aroundPointRulesB3.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            aroundPointRulesB3.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);
            aroundPointRulesB3.AddRule(SupportedPoint.SMP, null, false);
            aroundPointRulesB3.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, false);
            aroundPointRulesB3.AddRule(SupportedPoint.SMP, SupportedPoint.KMP, false);
            aroundPointRulesB3.AddRule(SupportedPoint.SMP, SupportedPoint.SMP2, false);
            aroundPointRulesB3.AddRule(null, SupportedPoint.SMP2, false);
            aroundPointRulesB3.AddRule(SupportedPoint.LHP, SupportedPoint.SMP2, false);
            aroundPointRulesB3.AddRule(SupportedPoint.KMP, SupportedPoint.SMP2, false);

            // KMP points may neighbour other KMP and LHP points, in the same way LHP points do in
            // the set above.
            PathRules aroundPointRulesB4 = new PathRules();
            aroundPointRulesB4.AddRule(null, null, true);
            aroundPointRulesB4.AddRule(null, SupportedPoint.KMP, true);
            aroundPointRulesB4.AddRule(null, SupportedPoint.LHP, true);
            aroundPointRulesB4.AddRule(null, SupportedPoint.SMP2, false);
            aroundPointRulesB4.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);
            aroundPointRulesB4.AddRule(SupportedPoint.KMP, SupportedPoint.LHP, true);
            aroundPointRulesB4.AddRule(SupportedPoint.KMP, SupportedPoint.SMP2, false);
            aroundPointRulesB4.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            aroundPointRulesB4.AddRule(SupportedPoint.LHP, SupportedPoint.SMP2, false);
            aroundPointRulesB4.AddRule(SupportedPoint.SMP, null, false);
            aroundPointRulesB4.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, false);
            aroundPointRulesB4.AddRule(SupportedPoint.SMP, SupportedPoint.KMP, false);
            aroundPointRulesB4.AddRule(SupportedPoint.SMP, SupportedPoint.SMP2, false);

            managerB.AddRule(SupportedPoint.SMP, aroundPointRulesB);
            managerB.AddRule(SupportedPoint.SMP2, aroundPointRulesB2);
            managerB.AddRule(SupportedPoint.LHP, aroundPointRulesB3);
            managerB.AddRule(SupportedPoint.KMP, aroundPointRulesB4);

            allStates[PointSelectionState.KmpPoint].PathRules = managerB;
        }
        /// <summary>
        /// Marks point 0 as SMP and the last point as SMP2, then subscribes the pairing handler;
        /// the returned list holds the points that were fixed.
        /// </summary>
        protected override IEnumerable<DefaultPoint> Initialize()
        {
            // MinimumPointsCount is 2, so this check only rejects a path with fewer than two
            // points.
            if(NumberOfPoints < MinimumPointsCount)
            {
                throw new MyExceptions.NotSupportedException("SMP must have at least 4 points.", null);
            }

            List<DefaultPoint> defaultPoints = new List<DefaultPoint>();
            IPointsRuleCheck rulesObj = this;
            defaultPoints.Add(new DefaultPoint(0, SupportedPoint.SMP));
            defaultPoints.Add(new DefaultPoint(NumberOfPoints - 1, SupportedPoint.SMP2));

            foreach (var item in defaultPoints)
            {
                setMask(item.Index, item.Point);
            }
            // Each call adds another subscription, so the handler runs once per Initialize call.
            PointChanged += SMP2_SMP_PointChangedWrapper;

            return defaultPoints;
        }

        /// <summary>
        /// Unsubscribes while the real handler runs, so that mask changes it makes do not call it
        /// again if setMask raises PointChanged; the finally block restores the subscription even
        /// when the handler throws.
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
        /// Keeps shafts paired: removing an SMP clears the point before it, removing an SMP2 clears
        /// the point after it, and setting an SMP marks the point before it as SMP2. Setting an
        /// SMP2 adds no partner.
        /// </summary>
        private void SMP2_SMP_PointChanged(PointTypeChangedEventArgs obj)
        {
            if (obj.OldValue is not null)
            {
                if (obj.OldValue == SupportedPoint.SMP)
                {
                    setMask(obj.Index - 1, null);
                }
                if (obj.OldValue == SupportedPoint.SMP2)
                {
                    setMask(obj.Index + 1, null);
                }
            }
            if (obj.NewValue is not null)
            {
                switch (obj.NewValue)
                {
                    // For example, setting index 4 to SMP sets index 3 to SMP2.
                    case SupportedPoint.SMP:
                        setMask(obj.Index - 1, SupportedPoint.SMP2);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing is wrong; ProcessPoints relies on that
        /// null to treat the state as valid.
        /// </summary>
        public override List<RuleCheckItem> CheckCurrentState()
        {
            if (!maskInitialized)
            {
                throw new InvalidOperationException("Not initialized!");
            }
            int n = NumberOfPoints;
            List<RuleCheckItem> issues = new List<RuleCheckItem>();
            // The end points are checked directly, not through PathRules, because their types are
            // fixed by Initialize.
            if (getMask(0) is null || getMask(0) != SupportedPoint.SMP)
                issues.Add(new RuleCheckItem() { Index = 0, Message = "Start point is not SMP." });

            if (getMask(n - 1) is null || getMask(n - 1) != SupportedPoint.SMP2)
                issues.Add(new RuleCheckItem() { Index = n - 1, Message = "End point is not SMP2." });

            // Only interior assigned points are checked against the current state's PathRules;
            // unassigned points are skipped.
            for (int i = 1; i < n - 1; i++)
            {
                var current = getMask(i);
                if (current is null)
                    continue;

                if (!(currentState.PathRules.CheckRule(current.Value, i, maskCollection)))
                {
                    string m = $"{current.Value} can't be selected between {getMask(i - 1)} and {(i + 1 >= NumberOfPoints ? "-" : getMask(i + 1).ToString())}";
                    issues.Add(new RuleCheckItem(i, m));
                }
            }

            if (issues.Any())
                return issues;
            else
                return null;
        }

        /// <summary>
        /// Index 0 is refused, but the last index NumberOfPoints - 1 falls inside the accepted
        /// range.
        /// </summary>
        public override bool CanUserSelectPoint(int index, SupportedPoint pt)
        {
            if (index < 1 || index > NumberOfPoints - 1 || !maskInitialized)
                return false;

            return currentState.UserRules.CheckRule(pt, index, maskCollection);
        }

        /// <summary>
        /// The two end points can never be unselected, so the start SMP and end SMP2 stay set.
        /// </summary>
        public override bool CanUserUnselectPoint(int index)
        {
            return index > 0 && index < NumberOfPoints - 1;
        }

        /// <summary>
        /// Changes the caller's lists in place and shifts every original index up by one;
        /// NumberOfPoints - 1 is read before the insert, so it still addresses the original last
        /// point.
        /// </summary>
        private void FixPoints(List<Point3d> points, List<SupportedPoint?> mask)
        {
            Point3d p = points[0];
            Point3d p2 = points[NumberOfPoints - 1];

            // The virtual start point sits one unit above the first point and the virtual end
            // point one unit below the last, so each has a distinct position from the real point
            // it pairs with.
            points.Insert(0, p.Add(new Vector3d(0, 0, 1)));
            points.Add(p2.Add(new Vector3d(0, 0, -1)));

            // Placeholders keep terrainPoints aligned with the shifted indices; ProcessPoints
            // removes them again in its finally block.
            terrainPoints?.Insert(0, null);
            terrainPoints?.Add(null);

            // The virtual SMP2 before the start and SMP after the end complete the first and last
            // shafts.
            mask.Insert(0, SupportedPoint.SMP2);
            mask.Add(SupportedPoint.SMP);
        }

        /// <summary>
        /// Returns two points at distance d = half the shaft diameter from currentSmp, one toward
        /// lastSmp and one toward nextSmp. With current (0,0), lastSmp null, nextSmp (10,0) and
        /// diameter 2, d is 1, giving in (-1,0) and out (1,0).
        /// </summary>
        private Tuple<Point2d, Point2d> createInOutRAP(Point2d? lastSmp, Point2d currentSmp, Point2d? nextSmp)
        {
            double d = KsoptDefaults.Current.ShaftDiameter / 2d;
            Point2d in_point;
            Point2d out_point;
            // A missing neighbour is replaced by a unit step along -X for the in side or +X for
            // the out side, so the result still has a direction.
            Point2d in3 = lastSmp ?? currentSmp.Add(new Vector2d(-1, 0));
            Point2d out3 = nextSmp ?? currentSmp.Add(new Vector2d(1, 0));

            Vector2d in_vector = currentSmp.GetVectorTo(in3);
            in_vector = in_vector.GetNormal();
            in_point = currentSmp.Add(in_vector.MultiplyBy(d));

            in_vector = currentSmp.GetVectorTo(out3);
            in_vector = in_vector.GetNormal();
            out_point = currentSmp.Add(in_vector.MultiplyBy(d));


            return new Tuple<Point2d, Point2d>(in_point, out_point);
        }

        /// <summary>
        /// Only used when terrain points are in use: the DMP comes from the terrain entry at the
        /// SMP's padded index, or from the entry just before it when that one is null, and a DMP
        /// that is still null throws.
        /// </summary>
        protected void checkTerrain(ShaftLoadedPoints s, int smpIndex)
        {
            if (!TerrainPointsUsed)
                return;

            if (terrainPoints[smpIndex] is not null)
                s.DMP = terrainPoints[smpIndex];
            else
            {
                // For the first shaft the entry before it is the null placeholder from FixPoints,
                // so its own terrain point must be set.
                if (smpIndex > 0)
                    s.DMP = terrainPoints[smpIndex - 1];
            }

            if (s.DMP is null)
            {
                throw new InvalidOperationException($"DMP point for SMP {smpIndex} not set!");
            }
        }

        /// <summary>
        /// Works on copies of mainPoints and the mask, but FixPoints changes the terrainPoints
        /// field itself, which is why the finally block undoes it.
        /// </summary>
        public override IEnumerable<ILoadedPoints> ProcessPoints()
        {
            if (!maskInitialized)
                throw new PathException("Point mask hasn't been set!");

            List<Point3d> points = mainPoints.ToList();

            if (CheckCurrentState() is not null)
                throw new InvalidOperationException("Points are not in valid state!");

            List<ILoadedPoints> final = new List<ILoadedPoints>();
            List<SupportedPoint?> mask = maskCollection.ToList();

            // From here on, every index refers to the padded lists, which are two entries longer
            // than NumberOfPoints.
            FixPoints(points, mask);
            try
            {

            // Points left unassigned become KMP, so every mask entry has a value for the scan
            // below.
            for (int i = 0; i < mask.Count; i++)
            {
                if (mask[i] is null)
                {
                    mask[i] = SupportedPoint.KMP;
                }
            }

            // i always stands on an SMP; each pass emits its shaft, then a pipe up to the next
            // SMP. For two points [P0 SMP, P1 SMP2] padded to [V0, P0, P1, V1] this gives shaft
            // (P0,V0), a pipe, then shaft (V1,P1), after which i reaches 4 and the loop ends.
            for (int i = 1; i < points.Count;)
            {
                ShaftLoadedPoints s = new ShaftLoadedPoints();
                final.Add(s);
                s.SMP = points[i];
                s.SMP2 = points[i - 1];

                checkTerrain(s, i);

                int j = i + 1;

                // When i is the last, virtual SMP there is nothing after it, so only its shaft is
                // emitted and j = i + 1 ends the loop.
                if (j < points.Count - 1)
                {
                    while (mask[j].Value != SupportedPoint.SMP) j++;

                    // j is the next SMP and j - 1 its SMP2, so the pipe takes the points strictly
                    // between the current SMP and the next SMP2, which is j - i - 2 of them.
                    List<PipePoint> pipe = points.GetRange(i + 1, j - i - 2).Select(x => new PipePoint() { Point = x }).ToList();

                    for (int k = 0; k < pipe.Count; k++)
                    {
                        pipe[k].PointType = mask[i + 1 + k].Value;
                    }

                    // The in direction points toward the point before this shaft's SMP2; for the
                    // first shaft there is none and createInOutRAP falls back to -X.
                    Point2d? p2 = i > 1 ? points[i - 2].GetAs2d() : null;

                    var in_out_rap = createInOutRAP(p2, points[i].GetAs2d(), points[i + 1].GetAs2d());

                    // InRAP takes the height of the SMP2 and OutRAP the height of the SMP.
                    s.InRAP = in_out_rap.Item1.GetAs3d(s.SMP2.Value.Z);
                    s.OutRAP = in_out_rap.Item2.GetAs3d(s.SMP.Value.Z);

                    // When the pipe is empty, j - 2 equals i, so the end RAP is placed toward the
                    // current SMP.
                    Point2d? a = points[j - 2].To2d();
                    Point2d b = points[j].To2d();
                    Point2d? c = j + 1 < points.Count ? points[j + 1].To2d() : null;

                    var in_out_rap_2 = createInOutRAP(a, b, c);


                    // The pipe is framed by RAP points: the current shaft's OutRAP in front, and a
                    // point half a diameter from the next SMP at the height of its SMP2 at the
                    // end.
                    pipe.Insert(0, new PipePoint
                    {
                        Point = s.OutRAP.Value,
                        PointType = SupportedPoint.RAP
                    });

                    pipe.Add(new PipePoint
                    {
                        Point = in_out_rap_2.Item1.GetAs3d(points[j - 1].Z),
                        PointType = SupportedPoint.RAP
                    });

                    var segments = PathTypeBase.ExtractSegments(pipe.ToArray());
                    PipeLoadedPoints p = new PipeLoadedPoints();
                    p.Segments.AddRange(segments);
                    final.Add(p);
                }

                int lastIndex = j;

                int jumpCount = lastIndex - i;

                // Jumps straight to the next SMP, passing over the pipe points and the next SMP2
                // that were already used.
                i += jumpCount;
            }

            return final;
            }
            finally
            {
                // The placeholders FixPoints added to terrainPoints are removed again.
                terrainPoints?.RemoveAt(0);
                // Both placeholders come off even when processing throws.
                terrainPoints?.RemoveAt(terrainPoints.Count - 1);
            }
        }

        /// <summary>
        /// Accepts only even counts of at least two, one SMP2-SMP pair per shaft: 2, 4, 6 and so
        /// on.
        /// </summary>
        public override bool IsPointCountValid(int pointCount)
        {
            return pointCount >= MinimumPointsCount && pointCount % 2 == 0;
        }

        /// <summary>
        /// Marks every even interior index as SMP, leaving the odd index before each to become SMP2
        /// through the PointChanged handler. For 6 points this gives SMP, SMP2, SMP, SMP2, SMP,
        /// SMP2.
        /// </summary>
        public override void AutoAssign()
        {
            if (!IsPointCountValid(NumberOfPoints))
                throw new MyExceptions.NotSupportedException("Invalid number of points for SMP2-SMP .\n" + $"{NumberOfPoints} does not match (2 + 2 * n) ", null);

            for (int i = 1; i < NumberOfPoints - 1; i += 2)
            {
                setMask(i + 1, SupportedPoint.SMP);
            }
            // After auto-assignment, selection moves on to the KMP state.
            SetState(PointSelectionState.KmpPoint);

        }

        /// <summary>
        /// Lists shafts as (SMP2 index, SMP index) pairs in original indices, where -1 and
        /// NumberOfPoints stand for the virtual points of FixPoints.
        /// </summary>
        protected override List<Tuple<int, int>> ExtractShafts(double parameter)
        {
            List<Tuple<int, int>> shafts = new List<Tuple<int, int>>();
            // The first shaft pairs the virtual SMP2 (-1) with the start SMP at 0.
            shafts.Add(new Tuple<int, int>(-1, 0));
            for (int i = 1; i < NumberOfPoints; i++)
            {
                // Every point from index 1 on must be assigned, or the method throws.
                if (getMask(i) is not null)
                {
                    if (getMask(i).Value == SupportedPoint.SMP2)
                    {
                        shafts.Add(new Tuple<int, int>(i, i + 1));

                        // An SMP2 must be followed directly by an SMP, except at the last index,
                        // whose partner is the virtual end SMP.
                        if (i + 1 < NumberOfPoints && getMask(i + 1) != SupportedPoint.SMP)
                        {
                            throw new System.NotSupportedException();
                        }

                        // Stops after the first shaft whose SMP2 index is at or beyond parameter;
                        // for 4 points and parameter 1.5 the result is (-1,0), (1,2), (3,4).
                        if (parameter <= i)
                            break;

                        // Skips the SMP that was just paired, so the next pass starts after it.
                        i++;
                    }
                }
                else
                    throw new System.NotSupportedException("All points must be assigned");
            }
            return shafts;
        }
    }
}
