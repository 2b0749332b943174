/*
 * Models a path whose first and last points are RAPs and whose inner RAPs come in adjacent pairs,
 * with the points between pairs forming pipe runs. The constructor fills rule managers for three
 * selection states. Initialize fixes the two end RAPs and hooks a handler that keeps inner RAPs
 * paired as the mask is edited. CheckCurrentState and CanUserSelectPoint test maskCollection
 * against the rules of currentState. ProcessPoints validates the state, adds one extra RAP at each
 * end of working copies so that every RAP has a partner, and turns them into alternating shaft and
 * pipe loaded points. ExtractShafts lists the same pairs by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MyExceptions;

using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;



namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    /// <summary>
    /// The path type is keyed on RAP. Index 0 and the last index must be RAP, and each inner RAP
    /// must be directly followed by a second RAP, which ExtractShafts enforces.
    /// </summary>
    public class RAP_RAP : PathTypeBase
    {
        public override SupportedPoint MainPointType => SupportedPoint.RAP;

        /// <summary>
        /// Returned to the base class as the name of the point the user is asked to pick.
        /// </summary>
        public override string PointToSelect => "Output RAP";

        /// <summary>
        /// Used both by Initialize and by IsPointCountValid. Counts below 2 cannot hold the two end
        /// RAPs.
        /// </summary>
        public override int MinimumPointsCount => 2;
        #region InitializeRules

        /// <summary>
        /// Each initializer writes into allStates, so every selection state has both rule managers
        /// set before the object is used.
        /// </summary>
        public RAP_RAP()
        {
            InitializeMainState();
            InitializeLhpState();
            InitializeKmpState();
        }
        /// <summary>
        /// In the MainPoint state, the only type with registered user rules is RAP. It gets one
        /// pair with a false flag, next to pairs whose flag is true.
        /// </summary>
        private void InitializeMainState()
        {
            var manager = new RuleManager();
            #region RAP
            {
                var ruleDict = new PathRules();
                ruleDict.AddRule(null, null, true);
                ruleDict.AddRule(SupportedPoint.RAP, null, false);

                manager.AddRule(SupportedPoint.RAP, ruleDict);
            }            
            #endregion
            // CanUserSelectPoint reads UserRules, while CheckCurrentState reads PathRules. Each
            // state therefore needs both.
            allStates[PointSelectionState.MainPoint].UserRules = manager;

            var pathManager = new RuleManager();
            #region RAP
            {
                var ruleDict = new PathRules();
                {
                    ruleDict.AddRule(null, SupportedPoint.RAP, true);
                    ruleDict.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                }
                pathManager.AddRule(SupportedPoint.RAP, ruleDict);
            }
            #endregion
            allStates[PointSelectionState.MainPoint].PathRules = pathManager;
        }
        /// <summary>
        /// The LhpPoint state has user rules only for LHP. Its path rules cover both RAP and LHP,
        /// so RAPs already placed still validate while LHPs are being chosen.
        /// </summary>
        private void InitializeLhpState()
        {
            var manager = new RuleManager();
            #region LHP
            {
                var ruleDict = new PathRules();
                ruleDict.AddRule(null, null, true);     // starting rap
                ruleDict.AddRule(null, SupportedPoint.LHP, true);
                ruleDict.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                ruleDict.AddRule(SupportedPoint.RAP, null, true);
                ruleDict.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, true);
                ruleDict.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                manager.AddRule(SupportedPoint.LHP, ruleDict);
            }            
            #endregion

            // Only LHP is keyed here, so any other type has no user rule of its own in this state.
            allStates[PointSelectionState.LhpPoint].UserRules = manager;

            var pathManager = new RuleManager();

            #region RAP
            {
                var ruleDict = new PathRules();
                {
                    // RAP RAP
                    ruleDict.AddRule(null, SupportedPoint.RAP, true);
                    ruleDict.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
                    ruleDict.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                }
                pathManager.AddRule(SupportedPoint.RAP, ruleDict);
            }
            #endregion
            #region LHP
            {
                var ruleDict = new PathRules();
                ruleDict.AddRule(null, null, true);
                ruleDict.AddRule(null, SupportedPoint.LHP, true);
                ruleDict.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                ruleDict.AddRule(SupportedPoint.RAP, null, true);
                ruleDict.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, true);
                ruleDict.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                pathManager.AddRule(SupportedPoint.LHP, ruleDict);
            }
            #endregion
            allStates[PointSelectionState.LhpPoint].PathRules = pathManager;
        }
        /// <summary>
        /// The KmpPoint state is the one AutoAssign switches to. Its path rules add KMP pairs to
        /// the RAP and LHP sets.
        /// </summary>
        private void InitializeKmpState()
        {
            // An empty RuleManager means no type has user rules registered in this state. How
            // CheckRule answers for an unregistered type is up to RuleManager.
            allStates[PointSelectionState.KmpPoint].UserRules = new RuleManager();
            var manager = new RuleManager();

            #region RAP
            {
                var ruleDict = new PathRules();
                {
                    // RAP RAP KMP
                    ruleDict.AddRule(null, SupportedPoint.RAP, true);
                    ruleDict.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
                    ruleDict.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                    ruleDict.AddRule(SupportedPoint.KMP, SupportedPoint.RAP, true);
                }
                manager.AddRule(SupportedPoint.RAP, ruleDict);
            }
            #endregion
            #region LHP
            {
                var ruleDict = new PathRules();
                ruleDict.AddRule(null, null, true);     // starting rap
                ruleDict.AddRule(null, SupportedPoint.LHP, true);
                ruleDict.AddRule(null, SupportedPoint.KMP, true);
                ruleDict.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                ruleDict.AddRule(SupportedPoint.RAP, null, true);
                ruleDict.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, true);
                ruleDict.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                ruleDict.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, true);
                ruleDict.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
                ruleDict.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);

                manager.AddRule(SupportedPoint.LHP, ruleDict);
            }
            #endregion
            #region KMP
            {
                var ruleDict = new PathRules();
                ruleDict.AddRule(null, null, true);     // starting rap
                ruleDict.AddRule(null, SupportedPoint.LHP, true);
                ruleDict.AddRule(null, SupportedPoint.KMP, true);
                
                ruleDict.AddRule(null, SupportedPoint.RAP, true);
                ruleDict.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
                ruleDict.AddRule(SupportedPoint.KMP, SupportedPoint.RAP, true);
                ruleDict.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);
                ruleDict.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, true);
                ruleDict.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
                ruleDict.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                manager.AddRule(SupportedPoint.KMP, ruleDict);
            }
            #endregion
            allStates[PointSelectionState.KmpPoint].PathRules = manager;
        }
        #endregion
        /// <summary>
        /// Throws for fewer than two points. Otherwise marks index 0 and NumberOfPoints - 1 as RAP
        /// and returns those two defaults.
        /// </summary>
        protected override IEnumerable<DefaultPoint> Initialize()
        {
            if (NumberOfPoints < MinimumPointsCount)
                throw new MyExceptions.NotSupportedException("RAP-RAP must have at least 2 points.");

            var newList = new List<DefaultPoint>();

            var obj = this as IPointsRuleCheck;
            {
                // first RAP
                newList.Add(new DefaultPoint(0, SupportedPoint.RAP));
                // second RAP
                newList.Add(new DefaultPoint(NumberOfPoints - 1, SupportedPoint.RAP));
            }
            // The end RAPs are written before the handler is subscribed, so these setMask calls do
            // not run the pairing logic.
            foreach (var item in newList)
                setMask(item.Index, item.Point);
            PointChanged += RAP_RAP_PointChangedWrapper;
            return newList;
        }
        /// <summary>
        /// Unsubscribes for the duration of the handler, so that setMask calls made inside it
        /// cannot re-enter it if they raise PointChanged. The finally re-subscribes even when the
        /// handler throws.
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
        /// Keeps inner RAPs paired. Removing a RAP clears its partner, and placing a RAP also sets
        /// index + 1 to RAP.
        /// </summary>
        private void RAP_RAP_PointChanged(PointTypeChangedEventArgs obj)
        {
            if (obj.OldValue != null)
            {
                if (obj.OldValue == SupportedPoint.RAP)
                {
                    int count = 0;
                    // Only inner indices are scanned, so the fixed RAP at index 0 is not counted.
                    // When i reaches obj.Index, count holds the RAPs at indices 1 to Index - 1.
                    for (int i = 1; i < maskCollection.Count() - 1; i++)
                    {
                        if (i == obj.Index)
                        {
                            // An even count means the changed point was the first of its pair, so
                            // its partner is at Index + 1. For mask R,K,R,R,K,R, clearing index 3
                            // finds one RAP before it (odd), so index 2 is cleared.
                            if (count % 2 == 0)
                                setMask(obj.Index + 1, null);
                            else
                                setMask(obj.Index - 1, null);
                        }
                        if (maskCollection.ElementAt(i) == SupportedPoint.RAP)
                            count++;
                    }
                }
            }
            if (obj.NewValue is SupportedPoint newValue)
            {
                switch (newValue)
                {
                    case SupportedPoint.RAP:
                        // A new RAP is taken to be the first of a pair, and its partner is forced
                        // at the following index.
                        setMask(obj.Index + 1, SupportedPoint.RAP);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when nothing is wrong. ProcessPoints treats any
        /// non-null result as invalid.
        /// </summary>
        public override List<RuleCheckItem> CheckCurrentState()
        {
            if (!maskInitialized)
                throw new InvalidOperationException("Not initialized!");
            int count = NumberOfPoints;
            List<RuleCheckItem> errorList = new List<RuleCheckItem>();
            // The pattern assigns the nullable mask to mask. An unassigned start point therefore
            // fails the equality and is reported.
            if (!(getMask(0) is var mask && mask == SupportedPoint.RAP)) 
            {
                errorList.Add(new RuleCheckItem
                {
                    Index = 0,
                    Message = "Start point is not RAP.",
                });
            }
            if (!(getMask(count - 1) is var lastMask && lastMask == SupportedPoint.RAP)) 
            {
                errorList.Add(new RuleCheckItem
                {
                    Index = 0,
                    Message = "End point is not RAP.",
                });
            }
            // The loop skips index 0 and the last index. Unassigned points are not reported.
            for (int i = 1; i < count - 1; i++)
            {
                if (!(getMask(i) is var selected && selected.HasValue))
                    continue;
                // Path rules for the point's type are checked against the whole mask at index i.
                if (!currentState.PathRules.CheckRule(selected.Value, i, maskCollection))
                {

                    string message = string.Format("{0} can't be selected between {1} and {2}",
                        selected.Value.ToString(),
                        getMask(i - 1),
                        i + 1 < NumberOfPoints ? getMask(i + 1).ToString() : "-");
                    errorList.Add(new RuleCheckItem(i, message));
                }
            }
            
            // An empty list is turned into null, so callers test for null, not for Any.
            return errorList.Any()? errorList : null;
        }

        /// <summary>
        /// Allows indices 1 to NumberOfPoints - 1, including the last index. It returns false until
        /// the mask is initialized.
        /// </summary>
        public override bool CanUserSelectPoint(int index, SupportedPoint pt)
        {
            bool flag = true;
            if (index < 1 || NumberOfPoints - 1 < index
                || !maskInitialized)
                flag = false;
            else
            {
                flag = currentState.UserRules.CheckRule(pt, index, maskCollection);
            }
            return flag;
        }
        /// <summary>
        /// Only inner indices can be unselected, so the two end RAPs can never be cleared this way.
        /// </summary>
        public override bool CanUserUnselectPoint(int index)
        {
            return 1<=index
                && index < NumberOfPoints - 1;
        }
        /// <summary>
        /// Returns the midpoint of the two points, moved to start2's Z by GetWithHeight. For
        /// (0,0,0) and (10,4,2), the midpoint is (5,2,1) and is then given height 2.
        /// </summary>
        Point3d getSMPFromRAPPoints(Point3d end1, Point3d start2)
        {
            Point3d? smp = null;

            if (smp == null)
            {
                smp = end1.Add(end1.GetVectorTo(start2).MultiplyBy(0.5));
            }
            smp = smp.Value.GetWithHeight(start2.Z);
            return smp.Value;
        }
        /// <summary>
        /// Adds a virtual RAP before the first and after the last point of the working copies, so
        /// the end RAPs can each form a shaft. terrainPoints gets a null placeholder at each end to
        /// stay aligned, and mask gets a RAP.
        /// </summary>
        private void FixPoints(List<Point3d> points, List<SupportedPoint?> mask)
        {
            double firstLength = 1;
            double lastLength = 1;
            var raps = new List<Point3d>();
            for (int i = 0; i < points.Count; i++)
            {
                if (mask[i].HasValue && mask[i].Value == SupportedPoint.RAP)
                    raps.Add(points[i]);
            }
            // With at least four RAPs, the pad lengths copy the spacing of the first and last
            // inner RAP pairs. Otherwise both stay 1.
            if (raps.Count >= 4)
            {
                var smpFirst = getSMPFromRAPPoints(raps[1], raps[2]);
                // Twice the distance to the midpoint gives the full pair spacing, measured after
                // the midpoint takes start2's height.
                firstLength = raps[1].GetVectorTo(smpFirst).Length * 2;


                int lastRapIndex = raps.Count;
                var smpLast = getSMPFromRAPPoints(raps[lastRapIndex - 3], raps[lastRapIndex - 2]);
                lastLength = raps[lastRapIndex - 3].GetVectorTo(smpLast).Length * 2;
            }

            var start = raps[0];
            var end = raps[raps.Count - 1];

            // The start direction has Z zeroed before normalizing, so the pad stays level with
            // start. For start (0,0,0), raps[1] (10,0,5) and length 1, the pad is (-1,0,0).
            var startVector = start.GetVectorTo(raps[1]).GetWithZ(0);
            points.Insert(0, start.Add(startVector.GetNormal().MultiplyBy(firstLength).Negate()));
            // Unlike the start pad, this vector keeps its Z, so the end pad can differ in height
            // from end.
            var endVector = end.GetVectorTo(raps[raps.Count - 2]);
            points.Add(end.Add(endVector.GetNormal().MultiplyBy(lastLength).Negate()));

            // terrain points for start/stop
            terrainPoints?.Insert(0, null);
            terrainPoints?.Add(null);

            mask.Insert(0, SupportedPoint.RAP);
            mask.Add(SupportedPoint.RAP);
        }
        /// <summary>
        /// Reads terrainPoints by padded index. For the first shaft, i is 0 and hits the null
        /// placeholder, so the terrain point of the next index is used instead.
        /// </summary>
        protected void checkTerrain(ShaftLoadedPoints s, int startRap)
        {
            if (TerrainPointsUsed)
            {
                if (terrainPoints[startRap] is Point3d point)
                    s.DMP = point;
                else
                {
                    // If dmp point was not assigned for fist rap take dmp for rap2
                    if (startRap + 1 < mainPoints.Count)
                        s.DMP = terrainPoints[startRap + 1];
                }

                // Still not assigned -> throw exception
                if (!s.DMP.HasValue)
                {
                    // Thrown only when terrain points are in use and neither index gives a point.
                    throw new InvalidOperationException(
                        $"DMP point for start RAP {startRap} not set!");
                }
            }
        }
        /// <summary>
        /// Builds an alternating sequence: a shaft for each RAP pair, then a pipe up to the next
        /// RAP. The state must be valid, and FixPoints pads the copies pts and list; the padding of
        /// terrainPoints is removed again at the end.
        /// </summary>
        public override IEnumerable<ILoadedPoints> ProcessPoints()
        {
            if (!maskInitialized)
                throw new KSopt.Exceptions.PathException("Point mask hasn't been set!");
            // ToList gives working copies, so padding pts and list leaves mainPoints and
            // maskCollection unchanged.
            List<Point3d> pts = mainPoints.ToList();
            

            // CheckCurrentState runs before padding, so it sees the unpadded mask and guarantees
            // that both ends are RAP.
            if (CheckCurrentState() != null)
                throw new InvalidOperationException("Points are not in valid state!");

            var LPS = new List<ILoadedPoints>();
            var list = maskCollection.ToList();

            // FixPoints runs outside the try. The finally only removes terrain placeholders once
            // they have been inserted.
            FixPoints(pts, list);
            try
            {

            // LHP type cannot occur in this configuration
            for (int j = 0; j < list.Count; j++)
                if (!list[j].HasValue)
                    list[j] = SupportedPoint.KMP;

            // i always sits on the first RAP of a pair. Example: original R,K,R,R,K,R padded to 8
            // points gives shaft (0,1), pipe 1..3, shaft (3,4), pipe 4..6, shaft (6,7), and then i
            // becomes 8 and the loop ends.
            int i = 0;
            while (i < pts.Count)
            {
                ShaftLoadedPoints lp = new ShaftLoadedPoints();
                LPS.Add(lp);

                Point3d start = pts[i];
                Point3d end = pts[i + 1];

                lp.InRAP = start;
                lp.OutRAP = end;
                checkTerrain(lp, i);

                // skip to next rap
                int j = i + 2;

                // there is at least one rap to process
                if (j < pts.Count)
                {
                    // The padded RAP at the end guarantees this scan stops inside the list.
                    while (!(list[j].Value == SupportedPoint.RAP))
                        j++;

                    // j - 1 is the last point before RAP
                    var segments = pts.GetRange(i + 1, j - i).Select(x => new PipePoint { Point = x }).ToArray();
                    {
                        // Pipe points from index i + 1 through j are included. These run from the
                        // shaft's OutRAP to the next RAP, and each takes its type from the padded
                        // mask.
                        for (int c = 0; c < segments.Length; c++)
                        {
                            segments[c].PointType = list[i + 1 + c].Value;
                        }
                        var pipeSegments = ExtractSegments(segments);
                        var pipePoint = new PipeLoadedPoints();
                        pipePoint.Segments.AddRange(pipeSegments);
                        LPS.Add(pipePoint);
                    }
                }

                // For the last shaft, j is i + 2, which moves i past the end and ends the loop.
                int numOfPoints = j - i;
                var smp = getSMPFromRAPPoints(start, end);
                lp.SMP = smp;
                // Skip to item j which we already processed
                i += numOfPoints;
            }
            return LPS;
            }
            finally
            {
                // The placeholders FixPoints added to terrainPoints are removed again.
                terrainPoints?.RemoveAt(0);
                terrainPoints?.RemoveAt(terrainPoints.Count - 1);
            }
        }

        /// <summary>
        /// Accepts 2 + 2n points: the two end RAPs plus whole inner pairs.
        /// </summary>
        public override bool IsPointCountValid(int pointCount)
        {
            bool flag = pointCount >= MinimumPointsCount
                && pointCount % 2 == 0;
            return flag;
        }

        public override void AutoAssign()
        {
            if (!IsPointCountValid(NumberOfPoints))
                throw new MyExceptions.NotSupportedException(
                    "Invalid number of points for RAP-RAP .\n" +
                    $"{NumberOfPoints} does not match (2 + 2 * n) ");
            // Marks RAP at each even index up to NumberOfPoints - 2. For 6 points, that is 0, 2
            // and 4.
            for (int i = 0; i < NumberOfPoints; i += 2)
            {
                setMask(i, SupportedPoint.RAP);
            }
            SetState(PointSelectionState.KmpPoint);
        }
        #region Shaft
        /// <summary>
        /// Returns shaft index pairs against the padded numbering. (-1, 0) is the start pad with
        /// the first RAP. For mask R,K,R,R,K,R the result is (-1,0), (2,3), (5,6), where 6 is the
        /// end pad.
        /// </summary>
        protected override List<Tuple<int, int>> ExtractShafts(double parameter)
        {
            var list = new List<Tuple<int, int>>();
            list.Add(new Tuple<int, int>(-1, 0));
            for (int i = 1; i < NumberOfPoints; i++)
            {
                // Every point from index 1 on must be assigned, or this throws.
                if (!getMask(i).HasValue)
                    throw new System.NotSupportedException("All points must be assigned");
                SupportedPoint type = getMask(i).Value;
                if (type == SupportedPoint.RAP)
                {
                    list.Add(new Tuple<int, int>(i, i + 1));
                    if (i + 1 < NumberOfPoints)
                    {
                        // The partner of an inner RAP must itself be RAP. The last index is exempt
                        // because its partner is the end pad.
                        if (!(getMask(i + 1) is var next && next == SupportedPoint.RAP))
                            throw new System.NotSupportedException();
                    }
                    // Stops after adding the first pair that starts at or after parameter. With
                    // parameter 1, only (-1,0) and (2,3) are returned.
                    if (parameter <= i)
                        break;
                    // Skips the partner index, so it is not read again as the start of a new pair.
                    i++;

                    continue;
                }
            }
            return list;
        }
        #endregion
    }
}
