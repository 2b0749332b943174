/*
 * Defines a path type whose shafts are single points marked SMP, with the first and last points
 * always required to be SMP. The constructor fills the rule managers of three selection states,
 * with rule sets keyed by SMP in the main-point state, by SMP and LHP in the LHP state, and by
 * SMP, LHP and KMP in the KMP state. CheckCurrentState and CanUserSelectPoint consult the
 * PathRules and UserRules of whichever state is current. Initialize or AutoAssign must run before
 * validation so the mask exists. ProcessPoints then splits the points at every SMP into
 * alternating shaft and pipe results, bounding each pipe with RAP points offset from the shafts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KSopt.Exceptions;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    public class SMP : PathTypeBase
    {
        #region Overrides
        public override SupportedPoint MainPointType
        {
            get { return SupportedPoint.SMP; }
        }

        /// <summary>
        /// Below two points there would be no distinct start and end SMP; Initialize and
        /// IsPointCountValid both enforce this count.
        /// </summary>
        public override int MinimumPointsCount
        {
            get { return 2; }
        }

        public SMP() : base()
        {
            InitializeMainState();
            InitializeLhpState();
            InitializeKmpState();
        }

        /// <summary>
        /// The main-point state gets identical UserRules and PathRules, each holding one rule set
        /// keyed by SMP. Each AddRule call records a pair of point types, either of which may be
        /// null, together with a flag.
        /// </summary>
        private void InitializeMainState()
        {
            RuleManager ruleManager1 = new RuleManager();
            {
                PathRules smpRules = new PathRules();
                smpRules.AddRule(null, null, true);
                smpRules.AddRule(null, SupportedPoint.SMP, true);
                smpRules.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);

                ruleManager1.AddRule(SupportedPoint.SMP, smpRules);
            }

            this.allStates[PointSelectionState.MainPoint].UserRules = ruleManager1;

            RuleManager ruleManager2 = new RuleManager();
            {
                PathRules smpRules = new PathRules();
                smpRules.AddRule(null, null, true);
                smpRules.AddRule(null, SupportedPoint.SMP, true);
                smpRules.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);

                ruleManager2.AddRule(SupportedPoint.SMP, smpRules);
            }
            this.allStates[PointSelectionState.MainPoint].PathRules = ruleManager2;
        }

        /// <summary>
        /// In the LHP state users may only place LHP points, because UserRules is keyed by LHP
        /// alone. Validation also covers SMP points through a second rule set.
        /// </summary>
        private void InitializeLhpState()
        {
            RuleManager ruleManager1 = new RuleManager();
            {
                PathRules lhpRules = new PathRules();
                lhpRules.AddRule(null, null, true);
                lhpRules.AddRule(null, SupportedPoint.LHP, true);
                lhpRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                lhpRules.AddRule(SupportedPoint.SMP, null, true);
                lhpRules.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, true);
                lhpRules.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);

                ruleManager1.AddRule(SupportedPoint.LHP, lhpRules);
            }

            this.allStates[PointSelectionState.LhpPoint].UserRules = ruleManager1;

            RuleManager ruleManager2 = new RuleManager();
            {
                PathRules smpRules= new PathRules();
                // This is the only entry in the file registered with a false flag.
                smpRules.AddRule(null, null, false);
                smpRules.AddRule(null, SupportedPoint.SMP, true);
                smpRules.AddRule(null, SupportedPoint.LHP, true);
                smpRules.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);
                smpRules.AddRule(SupportedPoint.LHP, SupportedPoint.SMP, true);
                smpRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);

                PathRules lhpRules = new PathRules();
                lhpRules.AddRule(null, null, true);
                lhpRules.AddRule(null, SupportedPoint.LHP, true);
                lhpRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                lhpRules.AddRule(SupportedPoint.SMP, null, true);
                lhpRules.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, true);
                lhpRules.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);

                ruleManager2.AddRule(PointSelections.SupportedPoint.SMP, smpRules);
                ruleManager2.AddRule(PointSelections.SupportedPoint.LHP, lhpRules);
            }

            this.allStates[PointSelectionState.LhpPoint].PathRules = ruleManager2;
        }

        /// <summary>
        /// In the KMP state UserRules registers no rule sets. Validation still covers SMP, LHP and
        /// KMP points through ruleManager2.
        /// </summary>
        private void InitializeKmpState()
        {
            this.allStates[PointSelectionState.KmpPoint].UserRules = new RuleManager();

            RuleManager ruleManager2 = new RuleManager();
            {
                PathRules smpRules = new PathRules();
                smpRules.AddRule(null, null, true);
                smpRules.AddRule(null, SupportedPoint.SMP, true);
                smpRules.AddRule(null, SupportedPoint.LHP, true);
                smpRules.AddRule(null, SupportedPoint.KMP, true);
                smpRules.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);
                smpRules.AddRule(SupportedPoint.LHP, SupportedPoint.SMP, true);
                smpRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                smpRules.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
                smpRules.AddRule(SupportedPoint.SMP, SupportedPoint.KMP, true);
                smpRules.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);

                PathRules lhpRules = new PathRules();
                lhpRules.AddRule(null, null, true);
                lhpRules.AddRule(null, SupportedPoint.LHP, true);
                lhpRules.AddRule(null, SupportedPoint.KMP, true);
                lhpRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                lhpRules.AddRule(SupportedPoint.SMP, null, true);
                lhpRules.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, true);
                lhpRules.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);
                lhpRules.AddRule(SupportedPoint.SMP, SupportedPoint.KMP, true);
                lhpRules.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
                lhpRules.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);

                PathRules kmpRules = new PathRules();
                kmpRules.AddRule(null, null, true);
                kmpRules.AddRule(null, SupportedPoint.LHP, true);
                kmpRules.AddRule(null, SupportedPoint.KMP, true);
                kmpRules.AddRule(null, SupportedPoint.SMP, true);
                kmpRules.AddRule(SupportedPoint.SMP, SupportedPoint.SMP, true);
                kmpRules.AddRule(SupportedPoint.KMP, SupportedPoint.SMP, true);
                kmpRules.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);
                kmpRules.AddRule(SupportedPoint.SMP, SupportedPoint.LHP, true);
                kmpRules.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
                kmpRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);

                ruleManager2.AddRule(SupportedPoint.SMP, smpRules);
                ruleManager2.AddRule(SupportedPoint.LHP, lhpRules);
                ruleManager2.AddRule(SupportedPoint.KMP, kmpRules);
            }

            this.allStates[PointSelectionState.KmpPoint].PathRules = ruleManager2;
        }
        #endregion

        #region AbstractReferences

        /// <summary>
        /// Fixes index 0 and index NumberOfPoints-1 as SMP in the mask and returns them. For
        /// example, with 5 points the defaults are indices 0 and 4.
        /// </summary>
        protected override IEnumerable<DefaultPoint> Initialize()
        {
            if (NumberOfPoints < MinimumPointsCount)
                throw new MyExceptions.NotSupportedException("SMP must have at least 2 points.");

            List<DefaultPoint> defaultPoints = new List<DefaultPoint>();

            defaultPoints.Add(new DefaultPoint(0, SupportedPoint.SMP));
            defaultPoints.Add(new DefaultPoint(NumberOfPoints - 1, SupportedPoint.SMP));

            foreach (var pt in defaultPoints)
                setMask(pt.Index, pt.Point);
            return defaultPoints;
        }

        /// <summary>
        /// Returns null rather than an empty list when nothing is wrong, and ProcessPoints relies
        /// on that to mean valid. The end points are checked directly. Unassigned interior points
        /// are skipped, and assigned ones are checked against the current state's PathRules using
        /// the whole mask.
        /// </summary>
        public override List<RuleCheckItem> CheckCurrentState()
        {
            if (!maskInitialized)
                throw new InvalidOperationException("Not initialized!");
            int numpoints = NumberOfPoints;
            List<RuleCheckItem> invalidPoints = new List<RuleCheckItem>();
            if (getMask(0) == null || getMask(0) != SupportedPoint.SMP)
                invalidPoints.Add(new RuleCheckItem()
                {
                    Index = 0,
                    Message = "Start point is not SMP."
                });
            if (getMask(numpoints-1) == null || getMask(numpoints-1) != SupportedPoint.SMP)
                invalidPoints.Add(new RuleCheckItem()
                {
                    Index = numpoints - 1,
                    Message = "End point is not SMP."
                });
            for (int i = 1; i < numpoints - 1; ++i)
            {
                var pm = getMask(i);
                if (pm == null)
                    continue;
                if (!this.currentState.PathRules.CheckRule(pm.Value, i, this.maskCollection))
                {
                    string msg = "{0} can't be selected between {1} and {2}";
                    // string.Format renders an unassigned neighbour as empty text.
                    msg = string.Format(msg, pm.Value.ToString(), getMask(i - 1), (i + 1 >= NumberOfPoints ? "-" : getMask(i + 1).ToString()));
                    invalidPoints.Add(new RuleCheckItem(i, msg));
                }

            }
            return invalidPoints.Any() ? invalidPoints : null;
        }

        /// <summary>
        /// Only indices 1 through NumberOfPoints-1 reach the current state's UserRules. Index 0,
        /// anything past the end, or a mask that has not been set up yields false.
        /// </summary>
        public override bool CanUserSelectPoint(int index, SupportedPoint pt)
        {
            bool cansel = true;
            if (index < 1 || NumberOfPoints-1 < index || !this.maskInitialized)
                cansel = false;
            else
            {
                cansel = this.currentState.UserRules.CheckRule(pt, index, this.maskCollection);
            }
            return cansel;
        }

        /// <summary>
        /// Both end points are excluded, so they keep their SMP assignment.
        /// </summary>
        public override bool CanUserUnselectPoint(int index)
        {
            return 1 <= index && index < NumberOfPoints - 1;
        }

        /// <summary>
        /// Returns the entry and exit points at half the shaft diameter from currentSmp, directed
        /// toward the previous and next points. Z is dropped from the direction, so both results
        /// keep currentSmp's height. A missing neighbour is replaced by a unit step along -X or +X.
        /// For example, take diameter 2, current (10,0,5), no last point and next (10,20,0): the
        /// radius is 1, in = (9,0,5) and out = (10,1,5).
        /// </summary>
        Tuple<Point3d, Point3d> createInOutRAP(Point3d? lastSmp, Point3d currentSmp, Point3d? nextSmp)
        {
            double smpDiameter = KsoptDefaults.Current.ShaftDiameter / 2;
            Point3d lastPoint, nextPoint;
            Point3d inRap, outRap;

            lastPoint = lastSmp == null ? currentSmp.Add(new Vector3d(-1,0,0)) : (Point3d)lastSmp;
            nextPoint = nextSmp == null ? currentSmp.Add(new Vector3d(1, 0, 0)) : (Point3d)nextSmp;

            Vector3d norm;
            norm = currentSmp.GetVectorTo(lastPoint).GetWithZ(0).GetNormal();
            inRap = currentSmp.Add(norm.MultiplyBy(smpDiameter));
            norm = currentSmp.GetVectorTo(nextPoint).GetWithZ(0).GetNormal();
            outRap = currentSmp.Add(norm.MultiplyBy(smpDiameter));

            return new Tuple<Point3d, Point3d>(inRap,outRap);
        }

        /// <summary>
        /// Does nothing unless terrain points are in use. A terrain point stored for this index
        /// overrides any DMP already on the shaft. If the shaft still has no DMP afterwards,
        /// processing aborts with an exception.
        /// </summary>
        protected void checkTerrain(ShaftLoadedPoints s, int smpPointIndex)
        {
            if (!this.TerrainPointsUsed)
                return;
            if (this.terrainPoints[smpPointIndex] != null)
                s.DMP = this.terrainPoints[smpPointIndex];
            if (s.DMP == null)
            {
                throw new InvalidOperationException(string.Format("DMP point for smp {0} not set!", smpPointIndex));
            }
        }

        /// <summary>
        /// Produces shaft and pipe entries in path order. Example: a mask of [SMP, null, LHP, SMP]
        /// gives Shaft(0), Pipe(points 1 and 2 framed by RAPs) and Shaft(3).
        /// </summary>
        public override IEnumerable<ILoadedPoints> ProcessPoints()
        {
            if (!this.maskInitialized)
                throw new PathException("Point mask hasn't been set!");
            var points = mainPoints.ToList();

            if (CheckCurrentState() != null)
                throw new InvalidOperationException("Points are not in valid state!");
            List<ILoadedPoints> returnPoints = new List<ILoadedPoints>();

            // Unassigned points are processed as KMP. The copy leaves maskCollection itself
            // untouched.
            var assignedMask = this.maskCollection.ToList();
            for (int i = 0; i < assignedMask.Count; ++i)
                if (assignedMask[i] == null)
                    assignedMask[i] = SupportedPoint.KMP;

            // The loop index jumps from one SMP to the next. When i is the last point, j equals
            // points.Count, no pipe is built, and the step ends the loop.
            for (int i = 0; i < points.Count;)
            {
                ShaftLoadedPoints s = new ShaftLoadedPoints();
                returnPoints.Add(s);
                s.SMP = points[i];
                checkTerrain(s, i);

                //find the other smp/E

                int j = i + 1;
                if (j < points.Count)
                {
                    while (assignedMask[j].Value != SupportedPoint.SMP) ++j;
                    // Takes only the points strictly between the two SMPs, each typed from the
                    // filled-in mask.
                    List<PathTypeBase.PipePoint> PList = points.GetRange(i + 1, j - i - 1).Select(x => new PipePoint() { Point = x }).ToList();

                    for (int k = 0; k < PList.Count; ++k)
                    {
                        PList[k].PointType = assignedMask[i + 1 + k].Value;
                    }
                    // end1 is computed around shaft i using its immediate neighbour points, and
                    // only end1 is stored on this shaft. end2 supplies the pipe's closing RAP at
                    // shaft j, and that shaft computes its own RAPs on its own iteration.
                    Tuple<Point3d, Point3d> end1 = createInOutRAP(i <= 0 ? (Point3d?)null : points[i - 1], points[i], points[i + 1]),
                        end2 = createInOutRAP(points[j - 1], points[j], j + 2 >= points.Count() ? (Point3d?)null : points[j + 2]);
                    s.InRAP = end1.Item1;
                    s.OutRAP = end1.Item2;
                    // The pipe starts at shaft i's exit RAP and ends at shaft j's entry RAP, so
                    // ExtractSegments receives RAP-bounded sequences.
                    PList.Insert(0, new PathTypeBase.PipePoint()
                    {
                        Point = end1.Item2,
                        PointType = SupportedPoint.RAP
                    });
                    PList.Add(new PathTypeBase.PipePoint()
                    {
                        Point = end2.Item1,
                        PointType = SupportedPoint.RAP
                    });
                    var tmpPipeSegments = ExtractSegments(PList.ToArray());
                    PipeLoadedPoints pipes = new PipeLoadedPoints();
                    pipes.Segments.AddRange(tmpPipeSegments);
                    returnPoints.Add(pipes);
                }
                int step = (j - i);
                i += step;
            }

            return returnPoints;
        }

        public override bool IsPointCountValid(int pointCount)
        {
            bool valid = pointCount >= MinimumPointsCount;
            return valid;
        }

        /// <summary>
        /// Marks every point SMP, which makes each point its own shaft. It then switches to the KMP
        /// state, whose PathRules cover all three point types.
        /// </summary>
        public override void AutoAssign()
        {
            if (!IsPointCountValid(NumberOfPoints))
                throw new MyExceptions.NotSupportedException("Invalid number of points for SMP .\n" +
                string.Format("{0} does not match (2 + n) ", NumberOfPoints));
            for (int i = 0; i < NumberOfPoints; ++i)
            {
                setMask(i, SupportedPoint.SMP);
            }
            this.SetState(PointSelectionState.KmpPoint);
        }

        /// <summary>
        /// Each shaft is returned as a (start, end) index pair with equal values, because an SMP
        /// shaft is a single point. Index 0 is added without looking at the mask. Every later point
        /// must be assigned, otherwise an exception is thrown. For example, a mask of [SMP, LHP,
        /// SMP] gives (0,0) and (2,2).
        /// </summary>
        protected override List<Tuple<int, int>> ExtractShafts(double parameter)
        {
            List<Tuple<int, int>> shafts = new List<Tuple<int, int>>();

            shafts.Add(new Tuple<int, int>(0, 0));
            for (int j = 1; j < this.NumberOfPoints; ++j)
            {
                if (this.getMask(j) == null)
                    throw new System.NotSupportedException("All points must be assigned");
                var pt = (SupportedPoint)this.getMask(j);
                if (pt == SupportedPoint.SMP)
                {
                    shafts.Add(new Tuple<int, int>(j, j));
                }
            }

            return shafts;
        }

        #endregion
    }
}
