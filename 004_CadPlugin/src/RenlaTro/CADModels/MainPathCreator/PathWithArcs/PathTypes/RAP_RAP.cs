/*
 * Models a path built from pairs of RAP points: each pair becomes a shaft whose SMP is the pair's
 * midpoint, and pipes of RAP, LHP or KMP points run between consecutive shafts. The constructor
 * fills user and path rule sets for each selection state, and CheckCurrentState and
 * CanUserSelectPoint read the sets of whichever state is current. Initialize fixes both end points
 * as RAP and hooks a handler that keeps RAPs paired as masks change. ProcessPoints validates the
 * mask and adds a fictive RAP before the first and after the last point, so each end forms a pair.
 * It then walks the points into alternating ShaftLoadedPoints and PipeLoadedPoints.
 */
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using MyExceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    /// <summary>
    /// RAP
    ///     \
    ///     SMP - RAP
    ///     /
    /// RAP
    /// </summary>
    public class RAP_RAP:PathTypeBase
    {
        public override SupportedPoint MainPointType => SupportedPoint.RAP;

        public override string PointToSelect => "Output RAP";

        public override int MinimumPointsCount => 2;

        /// <summary>
        /// Collects rule violations and returns null rather than an empty list when there are none,
        /// so callers such as ProcessPoints test the result against null.
        /// </summary>
        public override List<RuleCheckItem> CheckCurrentState()
        {
            if(!maskInitialized)
                throw new InvalidOperationException("Not initialized!");

            int max = NumberOfPoints;

            List<RuleCheckItem> ret = new List<RuleCheckItem>();
            // The first and last points must be RAP because each one pairs with a fictive RAP that
            // FixPoints adds outside the path.
            if(getMask(0) == null || getMask(0) != SupportedPoint.RAP)
            {
                ret.Add(new RuleCheckItem()
                {
                    Index = 0,
                    Message = "Start point is not RAP."
                });
            }
            if(getMask(max - 1) == null || getMask(max - 1) != SupportedPoint.RAP)
            {
                ret.Add(new RuleCheckItem()
                {
                    Index = 0,
                    Message = "End point is not RAP."
                });
            }

            // Only interior points are checked against the current state's PathRules; unassigned
            // interior points are skipped, not reported.
            for(int i = 1; i < max - 1; i++)
            {
                SupportedPoint? mask_i = getMask(i);
                if(mask_i == null)
                    continue;
                if(!currentState.PathRules.CheckRule(mask_i.Value, i, maskCollection))
                {
                    string msg = string.Format("{0} can't be selected between {1} and {2}", mask_i.ToString(),
                                            getMask(i - 1), i + 1 < NumberOfPoints ? getMask(i + 1).ToString() : "-");
                    ret.Add(new RuleCheckItem(i, msg));
                }
            }

            return ret.Any() ? ret : null;
        }

        /// <summary>
        /// Index 0 is rejected because it is a fixed RAP. The upper bound allows the last index,
        /// and the answer for any accepted index comes from the current state's UserRules.
        /// </summary>
        public override bool CanUserSelectPoint(int index, SupportedPoint pt)
        {
            bool ret = true;
            if(index < 1 || index > NumberOfPoints - 1 || !maskInitialized)
                ret = false;
            else
            {
                ret = currentState.UserRules.CheckRule(pt, index, maskCollection);
            }

            return ret;
        }

        /// <summary>
        /// Both end points keep their RAP mask, so only indices 1 to NumberOfPoints - 2 can be
        /// cleared.
        /// </summary>
        public override bool CanUserUnselectPoint(int index)
        {
            return index >= 1 && index <= NumberOfPoints - 2;
        }
        #region Constructor
        /// <summary>
        /// All three selection states get their rules here, so SetState only switches which
        /// prepared rule set is used.
        /// </summary>
        public RAP_RAP()
        {
            InitializeMainState();
            InitializeLhpState();
            InitializeKmpState();
        }

        /// <summary>
        /// In the main-point state only RAP is registered, both for what the user may place and for
        /// what the path check accepts.
        /// </summary>
        private void InitializeMainState()
        {
            RuleManager rules = new RuleManager();
            {
                PathRules pathRules = new PathRules();
                // Each PathRules entry pairs two optional point types with an allowed flag; the
                // RuleManager keys a PathRules set by the point type being placed.
                pathRules.AddRule(null, null, true);
                pathRules.AddRule(SupportedPoint.RAP, null, false);
                rules.AddRule(SupportedPoint.RAP, pathRules);
            }
            allStates[PointSelectionState.MainPoint].UserRules = rules;
            rules = new RuleManager();
            {
                PathRules pathRules = new PathRules();
                pathRules.AddRule(null, SupportedPoint.RAP, true);
                pathRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                rules.AddRule(SupportedPoint.RAP, pathRules);
            }
            allStates[PointSelectionState.MainPoint].PathRules = rules;
        }

        /// <summary>
        /// In the LHP state users may place LHP, and the path check accepts both RAP and LHP
        /// points.
        /// </summary>
        private void InitializeLhpState()
        {
            RuleManager rules = new RuleManager();
            {
                PathRules pathRules = new PathRules();
                pathRules.AddRule(null, null, true);
                pathRules.AddRule(null, SupportedPoint.LHP, true);
                pathRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                pathRules.AddRule(SupportedPoint.RAP, null, true);
                pathRules.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, true);
                pathRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                rules.AddRule(SupportedPoint.LHP, pathRules);
            }
            allStates[PointSelectionState.LhpPoint].UserRules = rules;
            rules = new RuleManager();
            {
                PathRules pathRules = new PathRules();

                pathRules.AddRule(null, SupportedPoint.RAP, true);
                pathRules.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
                pathRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                rules.AddRule(SupportedPoint.RAP, pathRules);
                {
                    PathRules pathRules2 = new PathRules();
                    pathRules2.AddRule(null, null, true);
                    pathRules2.AddRule(null, SupportedPoint.LHP, true);
                    pathRules2.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                    pathRules2.AddRule(SupportedPoint.RAP, null, true);
                    pathRules2.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, true);
                    pathRules2.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                    rules.AddRule(SupportedPoint.LHP, pathRules2);
                }
            }
            allStates[PointSelectionState.LhpPoint].PathRules = rules;
        }

        /// <summary>
        /// In the KMP state the user rule manager is left empty, while the path rules accept RAP,
        /// LHP and KMP, which matches the KMP masks ProcessPoints gives to unassigned points.
        /// </summary>
        private void InitializeKmpState()
        {
            //user can't select KMP
            allStates[PointSelectionState.KmpPoint].UserRules = new RuleManager();
            RuleManager rules = new RuleManager();
            {
                PathRules pathRules = new PathRules();

                pathRules.AddRule(null, SupportedPoint.RAP, true);
                pathRules.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
                pathRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                pathRules.AddRule(SupportedPoint.KMP, SupportedPoint.RAP, true);
                rules.AddRule(SupportedPoint.RAP, pathRules);
                {
                    PathRules pathRules2 = new PathRules();
                    pathRules2.AddRule(null, null, true);
                    pathRules2.AddRule(null, SupportedPoint.LHP, true);
                    pathRules2.AddRule(null, SupportedPoint.KMP, true);
                    pathRules2.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                    pathRules2.AddRule(SupportedPoint.RAP, null, true);
                    pathRules2.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, true);
                    pathRules2.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                    pathRules2.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, true);
                    pathRules2.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
                    pathRules2.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);
                    rules.AddRule(SupportedPoint.LHP, pathRules2);
                }
                {
                    PathRules pathRules2 = new PathRules();
                    pathRules2.AddRule(null, null, true);
                    pathRules2.AddRule(null, SupportedPoint.LHP, true);
                    pathRules2.AddRule(null, SupportedPoint.KMP, true);
                    pathRules2.AddRule(null, SupportedPoint.RAP, true);
                    pathRules2.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                    pathRules2.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, true);
                    pathRules2.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                    pathRules2.AddRule(SupportedPoint.KMP, SupportedPoint.RAP, true);
                    pathRules2.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);
                    pathRules2.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
                    rules.AddRule(SupportedPoint.KMP, pathRules2);
                }
            }
            allStates[PointSelectionState.KmpPoint].PathRules = rules;
        }
        #endregion

        #region Point handling
        /// <summary>
        /// Throws for fewer than two points, marks the first and last indices as RAP, and returns
        /// those two defaults.
        /// </summary>
        protected override IEnumerable<DefaultPoint> Initialize()
        {
            if(NumberOfPoints < MinimumPointsCount) throw new MyExceptions.NotSupportedException(
                "RAP-RAP must have at least 2 points.", null);
            var ret = new List<DefaultPoint>();
            ret.Add(new DefaultPoint(0, SupportedPoint.RAP));
            ret.Add(new DefaultPoint(NumberOfPoints - 1, SupportedPoint.RAP));
            foreach(var item in ret)
                setMask(item.Index, item.Point);

            // The handler is attached only once the end masks are set, so the two setMask calls
            // above do not trigger it.
            PointChanged += RAP_RAP_PointChangedWrapper;

            return ret;
        }

        /// <summary>
        /// The handler is detached while it runs, so its own setMask calls cannot re-enter it if
        /// they raise PointChanged. The finally block re-attaches it even when the handler throws.
        /// </summary>
        private void RAP_RAP_PointChangedWrapper(PointTypeChangedEventArgs e)
        {
            try
            {
                PointChanged -= RAP_RAP_PointChangedWrapper;
                RAP_RAP_PointChanged(e);
            }
            finally
            {
                PointChanged += RAP_RAP_PointChangedWrapper;
            }
        }

        /// <summary>
        /// Keeps RAPs in pairs. When a RAP is removed, its partner is cleared; when a RAP is set,
        /// the next point also becomes RAP.
        /// </summary>
        private void RAP_RAP_PointChanged(PointTypeChangedEventArgs obj)
        {

            if (obj.OldValue != null && obj.OldValue == SupportedPoint.RAP)
            {
                // Counts interior RAPs before the changed index to tell which member of its pair
                // it was. Example: with interior pairs (1,2) and (3,4), removing index 3 finds 2
                // RAPs (even) and clears 4, while removing index 2 finds 1 (odd) and clears 1.
                int rapCount = 0;
                for (int i = 1; i < maskCollection.Count() - 1; i++)
                {
                    if (i == obj.Index)
                    {
                        if (rapCount % 2 == 0)    //Remove point after
                            setMask(obj.Index + 1, null);
                        else    //Remove point before
                            setMask(obj.Index - 1, null);
                    }
                    if (maskCollection.ElementAt(i) == SupportedPoint.RAP)
                        rapCount++;
                }
            }
            if (obj.NewValue == null)
                return;
            switch (obj.NewValue.Value)
            {
                // A newly set RAP opens a pair, so the following index is made RAP as well.
                case SupportedPoint.RAP:
                    setMask(obj.Index + 1, SupportedPoint.RAP);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Point count check methods
        /// <summary>
        /// A valid count is even and at least 2: the two end RAPs plus complete interior pairs, for
        /// example 2, 4 or 6 but not 5.
        /// </summary>
        public override bool IsPointCountValid(int pointCount)
        {
            return pointCount >= MinimumPointsCount && (pointCount) % 2 == 0;
        }
        #endregion

        public override void AutoAssign()
        {
            if(!IsPointCountValid(NumberOfPoints))
                throw new MyExceptions.NotSupportedException("Invalid number of points for RAP-RAP .\n" + $"{NumberOfPoints} does not match (2 + 2 * n) ", null);

            // Marks every even index as RAP. If setMask raises PointChanged, the handler also
            // marks each i + 1, so for 6 points all six become RAP.
            for(int i = 0; i < NumberOfPoints; i += 2)
            {
                setMask(i, SupportedPoint.RAP);
            }
            SetState(PointSelectionState.KmpPoint);
        }

        #region Point processing

        /// <summary>
        /// Takes the DMP from the terrain point at the shaft's first RAP, or else from the one at
        /// its second RAP. The indices are those after FixPoints, which shifts terrainPoints by one
        /// to match.
        /// </summary>
        protected void checkTerrain(ShaftLoadedPoints s, int startRap)
        {
            if (!TerrainPointsUsed)
                return;

            if(terrainPoints[startRap] != null)
                s.DMP = terrainPoints[startRap];
            else
            {
                if (startRap + 1 < mainPoints.Count)
                    s.DMP = terrainPoints[startRap + 1];
            }
            if (s.DMP == null)
            {
                throw new InvalidOperationException($"DMP point for start RAP {startRap} not set!");
            }
        }

        /// <summary>
        /// Turns the validated mask into loaded points in path order: a shaft, then a pipe to the
        /// next shaft, and so on, ending with a shaft.
        /// </summary>
        public override IEnumerable<ILoadedPoints> ProcessPoints()
        {
            if(!maskInitialized)
                throw new global::RenlaTro.Exceptions.PathException("Point mask hasn't been set!", null);
            var pt = mainPoints;
            if(CheckCurrentState() != null)
                throw new InvalidOperationException("Points are not in valid state!");
            var ret = new List<ILoadedPoints>();

            // Works on a copy of the mask, so the null-to-KMP replacement and the fictive RAPs
            // added by FixPoints do not change maskCollection.
            var mask = maskCollection.ToList();
            FixPoints(pt, mask);

            #region Make mask not null
            for(int i = 0; i < mask.Count; i++)
                if(mask[i] == null)
                    mask[i] = SupportedPoint.KMP;
            #endregion

            // Each pass takes pt[i] and pt[i+1] as a shaft's RAPs. Example for four original RAPs,
            // after FixPoints gives six points: shafts (0,1), (2,3), (4,5), with pipes pt[1..2]
            // and pt[3..4] between them.
            for(int i = 0; i < pt.Count; )
            {
                var s = new ShaftLoadedPoints();
                ret.Add(s);
                var start_RAP = pt[i];
                var end_RAP = pt[i + 1];
                s.InRAP = start_RAP;
                s.OutRAP = end_RAP;
                checkTerrain(s, i);
                // The pipe runs from the shaft's second RAP to the next RAP found from i + 2, with
                // any LHP or KMP points in between. No pipe follows the last shaft.
                var pipeStart = i + 2;
                if (pipeStart < pt.Count)
                {
                    while (mask[pipeStart].Value != SupportedPoint.RAP)
                        pipeStart++;
                    // GetRange takes pipeStart - i points starting at i + 1, so both end RAPs of
                    // the pipe are included.
                    var points = pt.GetRange(i + 1, pipeStart - i).Select(x => new PipePoint() { Point = x }).ToArray();
                    for (int j = 0; j < points.Length; j++)
                    {
                        points[j].PointType = mask[i + 1 + j].Value;
                    }
                    var segments = PathTypeBase.ExtractSegments(points);
                    var pipeLoaded = new PipeLoadedPoints();
                    pipeLoaded.Segments.AddRange(segments);
                    ret.Add(pipeLoaded);
                }
                var increment = pipeStart - i;
                var middle = getSMPFromRAPPoints(start_RAP, end_RAP);
                s.SMP = middle;
                // The next pass starts at the RAP that ended the pipe, which is the first RAP of
                // the next shaft.
                i += increment;
            }
            return ret;
        }

        /// <summary>
        /// Returns the midpoint of the two points, with its height set to the second point's Z
        /// through GetWithHeight.
        /// </summary>
        private Point3d getSMPFromRAPPoints(Point3d end1, Point3d start2)
        {
            Point3d? ret;
            ret = null;
            if (ret == null)
            {
                ret = end1.Add(end1.GetVectorTo(start2).MultiplyBy(0.5));
            }
            ret = ret.Value.GetWithHeight(start2.Z);
            return ret.Value;
        }

        /// <summary>
        /// <para>This method adds fictive 2 points at the beginning and at the end of the collection</para>
        /// <para>Adds also added point to mask collection and adjusts length of these shafts</para>
        /// <para><b>NOTE: Be sure methods uses all changed values!</b></para>
        /// </summary>
        private void FixPoints(List<Point3d> points, List<SupportedPoint?> mask)
        {
            // A default offset of 1 is used when fewer than four RAPs exist and no neighbouring
            // pair gives a spacing.
            double extraFirst = 1;
            double extraLast = 1;
            // Only RAP points are used to measure spacing and direction, so LHP and KMP points do
            // not affect the fictive points.
            var RAPPoints = new List<Point3d>();
            for (int i = 0; i < points.Count; i++)
            {
                if (mask[i] != null && mask[i] == SupportedPoint.RAP)
                    RAPPoints.Add(points[i]);
            }
            //find trapezoids
            if(RAPPoints.Count >= 4)
            {
                var _p = getSMPFromRAPPoints(RAPPoints[1], RAPPoints[2]);
                var nakl = RAPPoints[1].GetVectorTo(_p);
                // Twice the distance from RAPPoints[1] to the midpoint of the first interior pair.
                // Example: RAPs at x 0, 10 and 14 at equal height give a midpoint at 12 and an
                // offset of 4, so the fictive start lands at x -4.
                extraFirst = nakl.Length * 2;
                var count = RAPPoints.Count;
                _p = getSMPFromRAPPoints(RAPPoints[count - 3], RAPPoints[count - 2]);
                nakl = RAPPoints[count - 3].GetVectorTo(_p);
                extraLast = nakl.Length * 2;
            }

            //extra points 
            var start = RAPPoints[0];
            var end = RAPPoints[RAPPoints.Count - 1];
            // The start direction is flattened to Z 0 before GetNormal, so the fictive start point
            // keeps the first RAP's height; the end direction is not flattened.
            var normal1 = start.GetVectorTo(RAPPoints[1]).GetWithZ(0).GetNormal();
            points.Insert(0, start - normal1 * extraFirst);
            var normal2 = end.GetVectorTo(RAPPoints[RAPPoints.Count - 2]).GetNormal();
            points.Add(end - normal2 * extraLast);
            // Nulls are inserted at both ends of terrainPoints so its indices stay aligned with
            // the shifted points used by checkTerrain.
            if (terrainPoints != null)
            {
                terrainPoints.Insert(0, null);
                terrainPoints.Add(null);
            }
            mask.Insert(0, SupportedPoint.RAP);
            mask.Add(SupportedPoint.RAP);
        }
        #endregion

        /// <summary>
        /// Returns index pairs for shafts in original point numbering. The leading (-1, 0) stands
        /// for the fictive start RAP paired with point 0. Each interior RAP at i pairs with i + 1,
        /// so four all-RAP points give (-1,0), (1,2), (3,4).
        /// </summary>
        protected override List<Tuple<int, int>> ExtractShafts(double parameter)
        {
            var ret = new List<Tuple<int, int>>();
            ret.Add(new Tuple<int, int>(-1, 0));
            for(int i = 1; i < NumberOfPoints; i++)
            {
                // Every point checked before the loop stops must be assigned, or the method
                // throws.
                if(!getMask(i).HasValue)
                    throw new System.NotSupportedException("All points must be assigned");
                if(getMask(i).Value == SupportedPoint.RAP)
                {
                    ret.Add(new Tuple<int, int>(i, i + 1));
                    if(i + 1 < NumberOfPoints && getMask(i + 1) != SupportedPoint.RAP)
                        throw new System.NotSupportedException();
                    // Stops once a shaft starting at or after parameter has been added. Example:
                    // with parameter 2.5 and RAP pairs at (1,2) and (4,5), both pairs are
                    // returned, and the loop ends at index 4.
                    if(parameter <= i)
                    {
                        break;
                    }
                    // Skips the second RAP of the pair, so the next pass starts after the shaft.
                    i++;
                }
            }
            return ret;
        }
    }
}
