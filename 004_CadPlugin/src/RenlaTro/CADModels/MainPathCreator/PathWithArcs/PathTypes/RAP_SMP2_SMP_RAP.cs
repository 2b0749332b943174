/*
 * Describes a path of shafts and pipes built from repeating RAP, SMP2, SMP, RAP point groups. It
 * keeps a per-index mask of point types and checks user selections against rule tables for three
 * selection states. A valid mask is turned into alternating shaft and pipe records. Initialize
 * presets the two end half-groups and subscribes a handler that rebuilds or clears the four-point
 * group around a point whose type changes. CheckCurrentState must report nothing before
 * ProcessPoints pads the point list with the missing end halves and walks it from one SMP to the
 * next. AutoAssign places SMPs every fourth index, and ExtractShafts reports the index ranges of
 * the groups.
 */
using Autodesk.AutoCAD.Geometry;
using KSopt.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using KSopt.Extensions;
using static CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections.IPointsRuleCheck;
using static CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections.RuleManager;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    using SupportedPoint = PointSelections.SupportedPoint;

    /// <summary>
    /// A complete group occupies four consecutive indexes in the order RAP, SMP2, SMP, RAP, so an
    /// SMP at index i owns i-2, i-1 and i+1. The path starts with only the SMP, RAP half of a group
    /// and ends with only the RAP, SMP2 half.
    /// </summary>
    public class RAP_SMP2_SMP_RAP : PathTypeBase
    {
        public override SupportedPoint MainPointType => SupportedPoint.SMP;
        public override int MinimumPointsCount => 4;
        /// <summary>
        /// Fills rule tables for three selection states. The LhpPoint tables repeat the MainPoint
        /// path rules with extra entries naming LHP, and the KmpPoint tables add entries naming KMP
        /// on top of those.
        /// </summary>
        public RAP_SMP2_SMP_RAP() : base()
        {
            InitializeMainState();
            InitializeLhpState();
            InitializeKmpState();
        }
        void InitializeMainState()
        {
            var state = new RuleManager();

            var smpRules = new PathRules();
            // In the MainPoint state SMP is the only type given user rules.
            smpRules.AddRuleMulti(new SupportedPoint?[] { null, null }, new[] { default(SupportedPoint?) }, false);

            state.AddRule(SupportedPoint.SMP, smpRules);
            allStates[PointSelectionState.MainPoint].UserRules = state;

            var pathState = new RuleManager();

            var smpPathRules = new PathRules();
            smpPathRules.AddRuleMulti(new SupportedPoint?[] { SupportedPoint.RAP, SupportedPoint.SMP2 }, new SupportedPoint?[] { SupportedPoint.RAP }, false);

            var smp2PathRules = new PathRules();
            smp2PathRules.AddRule(SupportedPoint.RAP, SupportedPoint.SMP, false);

            var rapPathRules = new PathRules();
            rapPathRules.AddRule(null, SupportedPoint.SMP2, false);
            rapPathRules.AddRule(SupportedPoint.RAP, SupportedPoint.SMP2, false);
            rapPathRules.AddRule(SupportedPoint.SMP, null, false);
            rapPathRules.AddRule(SupportedPoint.SMP, SupportedPoint.RAP, false);

            pathState.AddRule(SupportedPoint.SMP, smpPathRules);
            pathState.AddRule(SupportedPoint.SMP2, smp2PathRules);
            pathState.AddRule(SupportedPoint.RAP, rapPathRules);
            allStates[PointSelectionState.MainPoint].PathRules = pathState;
        }

        void InitializeLhpState()
        {
            var state = new RuleManager();

            var rules = new PathRules();
            // The same six pairs are registered again below as the LHP path rules of this state;
            // keep the two lists in step when changing either.
            rules.AddRule(null, null, true);
            rules.AddRule(null, SupportedPoint.LHP, true);
            rules.AddRule(null, SupportedPoint.RAP, true);
            rules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            rules.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
            rules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);

            state.AddRule(SupportedPoint.LHP, rules);

            allStates[PointSelectionState.LhpPoint].UserRules = state;

            var pathState = new RuleManager();

            var smpPathRules = new PathRules();
            smpPathRules.AddRule(SupportedPoint.SMP2, SupportedPoint.RAP, false);

            var smp2PathRules = new PathRules();
            smp2PathRules.AddRule(SupportedPoint.RAP, SupportedPoint.SMP, false);

            var rapPathRules = new PathRules();
            rapPathRules.AddRule(null, SupportedPoint.SMP2, false);
            rapPathRules.AddRule(SupportedPoint.RAP, SupportedPoint.SMP2, false);
            rapPathRules.AddRule(SupportedPoint.LHP, SupportedPoint.SMP2, false);
            rapPathRules.AddRule(SupportedPoint.SMP, null, false);
            rapPathRules.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, false);
            rapPathRules.AddRule(SupportedPoint.SMP, SupportedPoint.RAP, false);

            var lhpPathRules = new PathRules();
            lhpPathRules.AddRule(null, null, true);
            lhpPathRules.AddRule(null, SupportedPoint.LHP, true);
            lhpPathRules.AddRule(null, SupportedPoint.RAP, true);
            lhpPathRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            lhpPathRules.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
            lhpPathRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);

            pathState.AddRule(SupportedPoint.SMP, smpPathRules);
            pathState.AddRule(SupportedPoint.SMP2, smp2PathRules);
            pathState.AddRule(SupportedPoint.RAP, rapPathRules);
            pathState.AddRule(SupportedPoint.LHP, lhpPathRules);
            allStates[PointSelectionState.LhpPoint].PathRules = pathState;
        }

        void InitializeKmpState()
        {
            // No user rules are registered in the KmpPoint state; only path rules follow.
            allStates[PointSelectionState.KmpPoint].UserRules = new RuleManager();

            var pathState = new RuleManager();

            var smpPathRules = new PathRules();
            smpPathRules.AddRule(SupportedPoint.SMP2, SupportedPoint.RAP, false);

            var smp2PathRules = new PathRules();
            smp2PathRules.AddRule(SupportedPoint.RAP, SupportedPoint.SMP, false);

            var rapPathRules = new PathRules();
            rapPathRules.AddRule(null, SupportedPoint.SMP2, false);
            rapPathRules.AddRule(SupportedPoint.RAP, SupportedPoint.SMP2, false);
            rapPathRules.AddRule(SupportedPoint.LHP, SupportedPoint.SMP2, false);
            rapPathRules.AddRule(SupportedPoint.KMP, SupportedPoint.SMP2, false);
            rapPathRules.AddRule(SupportedPoint.SMP, null, false);
            rapPathRules.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, false);
            rapPathRules.AddRule(SupportedPoint.SMP, SupportedPoint.RAP, false);
            rapPathRules.AddRule(SupportedPoint.SMP, SupportedPoint.KMP, false);

            var lhpPathRules = new PathRules();
            lhpPathRules.AddRule(null, null, true);
            lhpPathRules.AddRule(null, SupportedPoint.LHP, true);
            lhpPathRules.AddRule(null, SupportedPoint.RAP, true);
            lhpPathRules.AddRule(null, SupportedPoint.KMP, true);
            lhpPathRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            lhpPathRules.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
            lhpPathRules.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
            lhpPathRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
            lhpPathRules.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, true);
            lhpPathRules.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);

            var kmpPathRules = new PathRules();
            // The KMP path rules repeat the LHP list above entry for entry.
            kmpPathRules.AddRule(null, null, true);
            kmpPathRules.AddRule(null, SupportedPoint.LHP, true);
            kmpPathRules.AddRule(null, SupportedPoint.RAP, true);
            kmpPathRules.AddRule(null, SupportedPoint.KMP, true);
            kmpPathRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            kmpPathRules.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
            kmpPathRules.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
            kmpPathRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
            kmpPathRules.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, true);
            kmpPathRules.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);

            pathState.AddRule(SupportedPoint.SMP, smpPathRules);
            pathState.AddRule(SupportedPoint.SMP2, smp2PathRules);
            pathState.AddRule(SupportedPoint.RAP, rapPathRules);
            pathState.AddRule(SupportedPoint.LHP, lhpPathRules);
            pathState.AddRule(SupportedPoint.KMP, kmpPathRules);
            allStates[PointSelectionState.KmpPoint].PathRules = pathState;
        }

        protected override IEnumerable<PointSelections.DefaultPoint> Initialize()
        {
            // Four indexes are the fewest that hold the preset start pair (0, 1) and end pair
            // (N-2, N-1) without overlap.
            if (NumberOfPoints < MinimumPointsCount)
                throw new MyExceptions.NotSupportedException($"RAP-SMP2-RMP-RAP must have at least 4 points.");

            var retval = new List<PointSelections.DefaultPoint>();
            var ptr = this as IPointsRuleCheck;

            // Start half-group SMP, RAP and end half-group RAP, SMP2; FixPoints later supplies the
            // other half of each.
            retval.Add(new PointSelections.DefaultPoint(0, SupportedPoint.SMP));
            retval.Add(new PointSelections.DefaultPoint(1, SupportedPoint.RAP));
            retval.Add(new PointSelections.DefaultPoint(NumberOfPoints - 2, SupportedPoint.RAP));
            retval.Add(new PointSelections.DefaultPoint(NumberOfPoints - 1, SupportedPoint.SMP2));

            // The presets are written before the handler is attached below, so they do not run the
            // group logic.
            foreach (var item in retval) setMask(item.Index, item.Point);

            PointChanged += RAP_SMP2_SMP_RAP_PointChangedWrapper;

            return retval;
        }

        private void RAP_SMP2_SMP_RAP_PointChangedWrapper(PointSelections.PointTypeChangedEventArgs e)
        {
            try
            {
                // Detaching first keeps any PointChanged raised by the setMask calls inside the
                // handler from re-entering it.
                PointChanged -= RAP_SMP2_SMP_RAP_PointChangedWrapper;
                RAP_SMP2_SMP_RAP_PointChanged(e);
            }
            finally
            {
                // Runs even when the handler throws, for example the PathException for a stray
                // RAP, so the subscription is restored either way.
                PointChanged += RAP_SMP2_SMP_RAP_PointChangedWrapper;
            }
        }

        void RAP_SMP2_SMP_RAP_PointChanged(PointSelections.PointTypeChangedEventArgs obj)
        {
            // The old type tells which group the index belonged to, and the other three members of
            // that group are cleared to null.
            switch(obj.OldValue)
            {
                case SupportedPoint.SMP:
                    {
                        // An SMP at i owned the RAP at i-2, the SMP2 at i-1 and the RAP at i+1.
                        setMask(obj.Index - 2, null);
                        setMask(obj.Index - 1, null);
                        setMask(obj.Index + 1, null);
                        break;
                    }
                case SupportedPoint.SMP2:
                    {
                        // An SMP2 sits one after its group start, so its partners are i-1, i+1 and
                        // i+2.
                        setMask(obj.Index - 1, null);
                        setMask(obj.Index + 1, null);
                        setMask(obj.Index + 2, null);
                        break;
                    }
                case SupportedPoint.RAP:
                    {
                        // A RAP is either the last member (SMP just before it, group at i-3..i) or
                        // the first (SMP2 just after it, group at i..i+3); any other neighbour
                        // throws.
                        if (getMask(obj.Index - 1) == SupportedPoint.SMP)
                        {
                            setMask(obj.Index - 1, null);
                            setMask(obj.Index - 2, null);
                            setMask(obj.Index - 3, null);
                        }
                        else if (getMask(obj.Index + 1) == SupportedPoint.SMP2)
                        {
                            setMask(obj.Index + 1, null);
                            setMask(obj.Index + 2, null);
                            setMask(obj.Index + 3, null);
                        }
                        else throw new PathException("RAP must be next from SMP or previous from SMP2", null);
                    }
                    break;
            }
            if(obj.NewValue != null)
            switch (obj.NewValue.Value)
                {
                    case SupportedPoint.SMP:
                        // Builds a full group around a newly set SMP; for example, an SMP at 6
                        // gives a RAP at 4, an SMP2 at 5 and a RAP at 7.
                        setMask(obj.Index - 2, SupportedPoint.RAP);
                        setMask(obj.Index - 1, SupportedPoint.SMP2);
                        setMask(obj.Index + 1, SupportedPoint.RAP);
                        break;
                }
        }

        public override List<PointSelections.RuleCheckItem> CheckCurrentState()
        {
            if (!maskInitialized) throw new InvalidOperationException("Not initialized!");

            var len = NumberOfPoints;
            var retval = new List<PointSelections.RuleCheckItem>();

            // The start must hold SMP and the end SMP2, matching the presets from Initialize.
            if (getMask(0) == null || getMask(0) != SupportedPoint.SMP)
            {
                retval.Add(new PointSelections.RuleCheckItem() { Index = 0, Message = "Start point is not SMP." });
            }
            if (getMask(len - 1) == null || getMask(len - 1) != SupportedPoint.SMP2)
            {
                retval.Add(new PointSelections.RuleCheckItem() { Index = 0, Message = "End point is not SMP2." });
            }

            // Indexes len-2 and len-1 are the preset end pair and are not rule-checked; unassigned
            // indexes are skipped.
            for (int i = 1; i < len - 2; i++)
            {
                var pt = getMask(i);
                if (pt == null) continue;

                if (!currentState.PathRules.CheckRule(pt.Value, i, maskCollection))
                {
                    string message = "{0} can't be selected between {1} and {2}";
                    // The right neighbour prints as "-" only when i+1 is past the end.
                    message = string.Format(message, pt.Value.ToString(), getMask(i - 1), (i + 1) >= NumberOfPoints ? "-" : getMask(i + 1).ToString());
                    retval.Add(new PointSelections.RuleCheckItem(i, message));
                }


            }
            // Returns null rather than an empty list when nothing is wrong; ProcessPoints tests
            // for null.
            return retval.Any() ? retval : null;
        }

        public override bool CanUserSelectPoint(int index, SupportedPoint pt)
        {
            var retval = true;
            // User picks are limited to indexes 2 through N-2. Outside that range, or before the
            // mask is set up, the answer is false without consulting the rules.
            if (!(2 <= index && index <= (NumberOfPoints - 2)) || !maskInitialized) retval = false;
            else
            {
                retval = currentState.UserRules.CheckRule(pt, index, maskCollection);

            }
            return retval;
        }

        public override bool CanUserUnselectPoint(int index)
        {
            // Indexes 0, 1, N-2 and N-1 hold the preset end halves and cannot be cleared.
            return 2 <= index && index < NumberOfPoints - 2;
        }

        void FixPoints(List<Point3d> points, List<SupportedPoint?> mask)
        {
            // insert 2 points at start:
            var tmp0 = points[0];
            // Neighbours are captured before any insert, because the inserts shift indexes.
            var PointAfterStart = points[1];
            var NLastPoint = points[NumberOfPoints - 2];
            var LastPoint = points[NumberOfPoints - 1];

            // Example: a start of (0,0,0) and a second point of (10,0,0) yield (0,0,1) here and
            // then (-10,0,1) at the new front. The added points sit one unit above the start and
            // continue the first segment backwards.
            points.Insert(0, tmp0.Add(new Vector3d(0, 0, 1)));
            points.Insert(0, points[0].Add(PointAfterStart.GetVectorTo(tmp0)));

            // Mirrors the start: one point one unit below the last point, then one a further step
            // along the direction of the last segment.
            points.Add(LastPoint.Add(new Vector3d(0, 0, -1)));
            points.Add(points.Last().Add(NLastPoint.GetVectorTo(LastPoint)));

            // Terrain entries get null placeholders so they stay index-aligned with the padded
            // points.
            terrainPoints?.Insert(0, null);
            terrainPoints?.Insert(0, null);
            terrainPoints?.Add(null);
            terrainPoints?.Add(null);

            // After padding, the mask reads RAP, SMP2, SMP, RAP, ..., RAP, SMP2, SMP, RAP, so
            // every SMP has a full group.
            mask.Insert(0, SupportedPoint.SMP2);
            mask.Insert(0, SupportedPoint.RAP);
            mask.Add(SupportedPoint.SMP);
            mask.Add(SupportedPoint.RAP);
        }

        Tuple<Point3d, Point3d> createInOutRAP(Point3d? lastSmp, Point3d currentSmp, Point3d? nextSmp)
        {
            // Each returned point lies ShaftDiameter / 2 from currentSmp, towards inSmp and outSmp
            // respectively. For example, a diameter of 2, current (5,0,0) and last (0,0,0) give p1
            // at (4,0,0).
            var rapDistance = KsoptDefaults.Current.ShaftDiameter / 2;
            // With no neighbour, the direction falls back to the negative or positive X axis.
            var inSmp = lastSmp ?? currentSmp.Add(new Vector3d(-1, 0, 0));
            var outSmp = nextSmp ?? currentSmp.Add(new Vector3d(+1, 0, 0));
            Point3d p1, p2;
            {
                var v = currentSmp.GetVectorTo(inSmp);
                v = v.GetNormal();
                p1 = currentSmp.Add(v.MultiplyBy(rapDistance));
            }
            {
                var v = currentSmp.GetVectorTo(outSmp);
                v = v.GetNormal();
                p2 = currentSmp.Add(v.MultiplyBy(rapDistance));
            }
            return new Tuple<Point3d, Point3d>(p1, p2);
        }

        protected void checkTerrain(LoadedPoints.ShaftLoadedPoints s, int smpIndex)
        {
            // Without terrain data, DMP is left untouched.
            if (!TerrainPointsUsed) return;

            // Falls back to the terrain point two before, then one before, then one after the SMP,
            // taking the first non-null one.
            if (terrainPoints[smpIndex] != null) s.DMP = terrainPoints[smpIndex];
            else
            {
                if (smpIndex - 2 >= 0) s.DMP = terrainPoints[smpIndex - 2];
                if ((s.DMP == null) && (smpIndex - 1 >= 0)) s.DMP = terrainPoints[smpIndex - 1];
                if ((s.DMP == null) && (smpIndex + 1) < mainPoints.Count) s.DMP = terrainPoints[smpIndex + 1];
            }

            if (s.DMP == null)
            {
                // If all four candidates are null, the method throws instead of leaving DMP unset.
                throw new InvalidOperationException($"DMP point for SMP {smpIndex} not set!");
            }
        }

        public override IEnumerable<ILoadedPoints> ProcessPoints()
        {
            if (!maskInitialized) throw new PathException("Point mask hasn't been set!");

            var pts = mainPoints;
            // Any item reported by CheckCurrentState aborts processing.
            if (CheckCurrentState() != null) throw new InvalidOperationException("Points are not in valid state!");


            var retval = new List<ILoadedPoints>();

            // The mask is copied with ToList, so the padding and the KMP fill below leave
            // maskCollection itself unchanged.
            var mask = maskCollection.ToList();
            FixPoints(pts, mask);

            // Any index still unassigned is processed as a KMP.
            for (int i = 0; i < mask.Count; i++) if (mask[i] == null) mask[i] = SupportedPoint.KMP;


            // loop always sits on an SMP, starting at 2, the first SMP after padding. Example with
            // N = 8 and mask SMP, RAP, RAP, SMP2, SMP, RAP, RAP, SMP2: padding gives 12 points
            // with SMPs at 2, 6 and 10, producing shaft, pipe, shaft, pipe, shaft.
            for (int loop = 2; loop + 1 < pts.Count; )
            {
                // Each shaft takes its group points by fixed offsets from the SMP: InRAP at -2,
                // SMP2 at -1 and OutRAP at +1.
                var s = new LoadedPoints.ShaftLoadedPoints();
                retval.Add(s);
                s.SMP = pts[loop];
                s.SMP2 = pts[loop - 1];
                checkTerrain(s, loop);
                s.InRAP = pts[loop - 2];
                s.OutRAP = pts[loop + 1];

                //find next
                var nextSmp = loop + 1;

                // For the final SMP, at Count-2, there is no next group, so no pipe is added. The
                // step of 1 then moves loop to Count-1, which ends the loop.
                if (nextSmp < pts.Count - 1)
                {
                    while (mask[nextSmp] != SupportedPoint.SMP) nextSmp++;
                    // The pipe covers indexes loop+1 through nextSmp-2: this shaft's OutRAP, every
                    // point between, and the next shaft's InRAP, leaving out the next SMP2. With
                    // SMPs at 2 and 6, that is indexes 3 and 4.
                    var kmp = pts.GetRange(loop + 1, nextSmp - loop - 2).Select(x => new PathTypeBase.PipePoint() { Point = x }).ToList();

                    for (int loop2 = 0; loop2 < kmp.Count; loop2++)
                    {
                        // Each pipe point takes its type from the padded mask at the same index,
                        // with KMP already filled in for unassigned ones.
                        kmp[loop2].PointType = mask[loop + 1 + loop2].Value;
                    }

                    // create RAPs:
                    Tuple<Point3d, Point3d> tpl = createInOutRAP(pts[nextSmp - 2], pts[nextSmp], nextSmp + 1 < pts.Count ? (Point3d?)pts[nextSmp + 1] : (Point3d?)null);

                    var segments = PathTypeBase.ExtractSegments(kmp.ToArray());

                    var p = new LoadedPoints.PipeLoadedPoints();
                    p.Segments.AddRange(segments);
                    retval.Add(p);
                }

                // Jumps straight to the next SMP, so the next iteration starts a new shaft there.
                var step = nextSmp - loop;
                loop += step;

            }


            return retval;
        }

        public override bool IsPointCountValid(int pointCount)
        {
            // Counts of 4, 8, 12 and so on are accepted, matching one start half, n full groups
            // and one end half.
            bool valid = pointCount >= MinimumPointsCount && pointCount % 4 == 0;
            return valid;
        }

        public override void AutoAssign()
        {
            if (!IsPointCountValid(NumberOfPoints)) throw new MyExceptions.NotSupportedException($"Invalid number of points for RAP-SMP2-SMP-RAP .\n" +
                $"{NumberOfPoints} does not match (4 + 4 * n) ");

            // Places an SMP at 4, 8, ... while loop+4 < N. For N = 12 that is 4 and 8, whose
            // groups fill 2..5 and 6..9 up to the preset RAP at 10.
            for (int loop = 2; (loop + 4) < NumberOfPoints; loop += 4)
                setMask(loop + 2, SupportedPoint.SMP);

            // After auto-assignment, selection moves to the KmpPoint state and its rule tables.
            SetState(PointSelectionState.KmpPoint);
        }

        protected override List<Tuple<int, int>> ExtractShafts(double parameter)
        {
            var retval = new List<Tuple<int, int>>();
            // (-2, 1) is the start half-group, reaching back to the two points FixPoints prepends.
            retval.Add(new Tuple<int, int>(-2, 1));
            for (int i = 2; i < NumberOfPoints; i++)
            {
                // Unlike in ProcessPoints, an unassigned index is rejected here instead of being
                // treated as KMP.
                if (getMask(i) == null) throw new NotSupportedException("All points must be assigned");
                switch (getMask(i).Value)
                {
                    case SupportedPoint.RAP:
                        {
                            // Each RAP opens a group spanning i..i+3. For the final RAP at N-2,
                            // the range ends at N+1, covering the two points FixPoints appends,
                            // and the pattern check is skipped because i+3 is not below N.
                            retval.Add(new Tuple<int, int>(i, i + 3));
                            if (i + 3 < NumberOfPoints && (getMask(i + 1) != SupportedPoint.SMP2 || getMask(i + 2) != SupportedPoint.SMP || getMask(i + 3) != SupportedPoint.RAP)) throw new NotSupportedException();
                            // Stops once a group starts at or after parameter; setting i to
                            // NumberOfPoints ends the for loop after the switch.
                            if (parameter <= i)
                            {
                                // not need to continue
                                i = NumberOfPoints;
                                break;
                            }
                            // Together with the for increment, this jumps to the next group start
                            // at i+4, while indexes holding other types are passed over one by
                            // one. For N = 8 with parameter 10, the result is (-2,1), (2,5),
                            // (6,9).
                            i += 3;
                        }
                        break;
                }
            }
            return retval;
        }
    }
}
