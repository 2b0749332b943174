/*
 * Classifies picked points for a path that ends at an AP, and turns them into loaded geometry: a
 * shaft (real or fake) from the first point, followed by a pipe built from all points. The
 * constructor fills two selection states with rule tables. UserRules decide what the user may pick
 * at an index, and PathRules validate the whole mask in CheckCurrentState. Initialize marks the
 * last index as AP and hooks a point-changed handler. ProcessPoints initializes and auto-assigns
 * masks when needed, validates them, then builds the shaft and the pipe segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using Autodesk.AutoCAD.Geometry;
using T = Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    /// <summary>
    /// Masks are indexed in point order: index 0 is the start, the last index must hold AP, and the
    /// indexes between hold LHP, or also KMP in the KMP state.
    /// </summary>
    public class ConnectionAP : PathTypeBase
    {
        public override SupportedPoint MainPointType => SupportedPoint.RAP;
        /// <summary>
        /// Two points is also the floor enforced by Initialize, IsPointCountValid and AutoAssign.
        /// </summary>
        public override int MinimumPointsCount => 2;
        public override string PointToSelect => "Connection";

        /// <summary>
        /// Creates new instance of ConnectionAP.
        /// </summary>
        public ConnectionAP()
        {
            // Each state in allStates gets its own tables, which are read later through
            // currentState by CanUserSelectPoint and CheckCurrentState.
            InitializeLhpState();
            InitializeKmpState();
        }

        private void InitializeLhpState()
        {
            RuleManager pathConfigurationRules = new RuleManager();

            {
                // Each AddRule call pairs two optional point types (null included) with a flag,
                // and the finished table is registered under LHP.
                PathRules currentPointRules = new PathRules();
                //LHP --> LHP-(LHP|KMP|AP), --> AP
                currentPointRules.AddRule(null, null, true);

                currentPointRules.AddRule(null, SupportedPoint.LHP, true);
                //HACK for first pipe segment.
                currentPointRules.AddRule(null, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.LHP, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.RAP, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.RAP, null, false);
                currentPointRules.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, false);

                currentPointRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);

                pathConfigurationRules.AddRule(SupportedPoint.LHP, currentPointRules);
            }


            // The LHP state uses the same pairs for UserRules and PathRules, but each is a
            // separately built object, so the two managers share no PathRules instance.
            allStates[PointSelectionState.LhpPoint].UserRules = pathConfigurationRules;


            //Path config rules.
            RuleManager pathConfigurationRules1 = new RuleManager();

            {
                PathRules currentPointRules = new PathRules();
                //LHP --> LHP-(LHP|KMP|AP), --> AP
                currentPointRules.AddRule(null, null, true);

                currentPointRules.AddRule(null, SupportedPoint.LHP, true);
                //HACK for first pipe segment.
                currentPointRules.AddRule(null, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.LHP, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.RAP, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.RAP, null, false);
                currentPointRules.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, false);

                currentPointRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);

                pathConfigurationRules1.AddRule(SupportedPoint.LHP, currentPointRules);
            }

            allStates[PointSelectionState.LhpPoint].PathRules = pathConfigurationRules1;
        }

        private void InitializeKmpState()
        {
            // The KMP state gets an empty user rule manager; only its PathRules are filled below.
            allStates[PointSelectionState.KmpPoint].UserRules = new RuleManager();


            //Path config rules.
            RuleManager pathConfigurationRules = new RuleManager();
            //LHP
            {
                PathRules currentPointRules = new PathRules();
                //LHP --> LHP-(LHP|KMP|AP), --> AP
                currentPointRules.AddRule(null, null, true);

                currentPointRules.AddRule(null, SupportedPoint.LHP, true);
                // Unlike the LHP state, KMP pairs appear here: the flag is true for (null, KMP),
                // (LHP, KMP) and (KMP, KMP), and false when the first type is RAP.
                currentPointRules.AddRule(null, SupportedPoint.KMP, true);
                currentPointRules.AddRule(null, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.RAP, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.KMP, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.LHP, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.RAP, null, false);
                currentPointRules.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, false);
                currentPointRules.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, false);

                currentPointRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
                currentPointRules.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
                currentPointRules.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);
                pathConfigurationRules.AddRule(SupportedPoint.LHP, currentPointRules);
            }
            //KMP
            {
                // Same pairs as the LHP table above, in a different order, registered under KMP.
                PathRules currentPointRules = new PathRules();
                //LHP --> LHP-(LHP|KMP|AP), --> AP
                currentPointRules.AddRule(null, null, true);

                currentPointRules.AddRule(null, SupportedPoint.LHP, true);
                currentPointRules.AddRule(null, SupportedPoint.KMP, true);
                currentPointRules.AddRule(null, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.RAP, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.KMP, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.LHP, SupportedPoint.AP, false);
                currentPointRules.AddRule(SupportedPoint.RAP, null, false);
                currentPointRules.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, false);
                currentPointRules.AddRule(SupportedPoint.RAP, SupportedPoint.LHP, false);

                currentPointRules.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);
                currentPointRules.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
                currentPointRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);

                pathConfigurationRules.AddRule(SupportedPoint.KMP, currentPointRules);
            }

            allStates[PointSelectionState.KmpPoint].PathRules = pathConfigurationRules;
        }

        protected override IEnumerable<DefaultPoint> Initialize()
        {
            if (NumberOfPoints < 2) throw new MyExceptions.NotSupportedException("Connection pipe must have at least 2 points.");
            var result = new List<DefaultPoint>();

            //Last point in pipe segment must be AP
            result.Add(new DefaultPoint(NumberOfPoints - 1, SupportedPoint.AP));

            // Only the last index is preset here; with 4 points only index 3 gets AP. Index 0 and
            // the interior stay unset until AutoAssign, AssignRemaining or the user fills them.
            foreach (var item in result) setMask(item.Index, item.Point);

            PointChanged += ConnectionAP_PointChangedWrapper;

            return result;
        }

        private void ConnectionAP_PointChangedWrapper(PointTypeChangedEventArgs e)
        {
            try
            {
                // Detaching during the call stops mask changes made inside the handler from
                // re-entering it, and finally reattaches it even if the handler throws.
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
            if (!obj.NewValue.HasValue) return;
        }

        public override List<RuleCheckItem> CheckCurrentState()
        {
            if (!maskInitialized) throw new InvalidOperationException("Not initialized!");

            int maskCount = NumberOfPoints;

            List<RuleCheckItem> result = new List<RuleCheckItem>();
            // A missing or non-AP last mask is reported with Index 0, not with the last index.
            if (getMask(maskCount - 1) == null || getMask(maskCount - 1) != SupportedPoint.AP)
            {
                result.Add(new RuleCheckItem() { Index = 0, Message = "End point is not AP." });
            }

            // Only interior indexes are checked against the current state's PathRules. The first
            // and last masks are not checked here, and unset interior masks are skipped.
            for (int i = 1; i < maskCount - 1; i++)
            {
                var item = getMask(i);
                if (item == null) continue;

                if (!this.currentState.PathRules.CheckRule(item.Value, i, maskCollection))
                {
                    // Inside the loop i + 1 is at most the last index, so the right-neighbour
                    // branch is always taken. An unset neighbour prints as empty text.
                    string message = string.Format("{0} can't be selected between {1} and {2}",
                        item.Value.ToString(),
                        getMask(i - 1),
                        i + 1 < NumberOfPoints ? getMask(i + 1).ToString() : "-");
                    result.Add(new RuleCheckItem(i, message));
                }
            }

            // Returns null rather than an empty list when nothing fails, and ProcessPoints tests
            // for that null.
            return result.Any() ? result : null;
        }

        public override bool CanUserSelectPoint(int index, SupportedPoint pt)
        {
            bool result = true;
            // Allowed indexes run from 1 through the last, so index 0 is never user-selectable.
            // With 4 points, indexes 1, 2 and 3 pass this range test before UserRules decides.
            if (!(1 <= index && index <= NumberOfPoints - 1) || !maskInitialized) result = false;
            else
            {
                result = currentState.UserRules.CheckRule(pt, index, maskCollection);
            }
            return result;
        }

        public override bool CanUserUnselectPoint(int index)
        {
            // Both ends are fixed: with 4 points only 1 and 2 can be unselected, and with 2 points
            // none can.
            return 1 <= index && index <= NumberOfPoints - 2;
        }

        public override IEnumerable<ILoadedPoints> ProcessPoints()
        {
            // When masks were never initialized, they are built from mainPoints and AutoAssign
            // then makes every interior point LHP.
            if (!maskInitialized)
            {
                ((IPointsRuleCheck)this).InitializePoints(mainPoints);
                AutoAssign();
            }
            var stationPoints = mainPoints;
            var error = CheckCurrentState();
            if (error != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Points are not in valid state:");
                foreach (var item in error)
                {
                    string toPrint = string.Format("{0} : {1}", item.Index, item.Message);
                    sb.AppendLine(toPrint);
                }
                // The first error ends up on the heading's line, because Append adds no line break
                // and each AppendLine breaks only after its own item.
                throw new NotSupportedException(sb.ToString());
            }
            List<ILoadedPoints> result = new List<ILoadedPoints>();
            var maskCollectionLocal = maskCollection.ToList();

            //NOTE DONT USE SYNTAX SUGAR WITH ARRAY OR COLLECTION!!!!
            if (maskCollectionLocal[0] != SupportedPoint.RAP)
            {
                // A first mask that is not RAP, including an unset one, yields a fake shaft
                // holding only the first point.
                var fakeShaft = new FakeShaftLoadedPoints();
                fakeShaft.OutRAP = stationPoints[0];
                result.Add(fakeShaft);
            }
            else
            {
                var shaft = new ShaftLoadedPoints();
                shaft.OutRAP = stationPoints[0];

                double distance = 1;
                // The shaft extends past the first point, away from the second. With p0 (0,0,0)
                // and p1 (10,0,0) the unit direction is (-1,0,0), so SMP is (-0.5,0,0) and InRAP
                // is (-1,0,0).
                var dirVect = stationPoints[1].GetVectorTo(stationPoints[0]);
                dirVect = dirVect.GetNormal();

                var toAdd = dirVect.MultiplyBy(distance / 2);
                shaft.SMP = stationPoints[0].Add(toAdd);
                shaft.InRAP = shaft.SMP.Value.Add(toAdd);

                result.Add(shaft);

            }

            var pipePoints = stationPoints.Select(x => new PipePoint { Point = x }).ToArray();

            for (int i = 1; i < pipePoints.Length; i++)
            {
                // Value throws if any mask from index 1 onward is unset, so all of them must be
                // filled by this point. Index 0 is typed just below instead.
                pipePoints[i].PointType = maskCollectionLocal[i].Value;
            }

            // Both ends are typed RAP only for the ExtractSegments call; the last point is
            // switched back to AP after it returns.
            pipePoints[0].PointType = SupportedPoint.RAP;
            pipePoints[pipePoints.Length - 1].PointType = SupportedPoint.RAP;

            var pipeSegments = ExtractSegments(pipePoints);


            pipePoints[pipePoints.Length - 1].PointType = SupportedPoint.AP;

            PipeLoadedPoints pipe = new PipeLoadedPoints();

            pipe.Segments.AddRange(pipeSegments);
            // The result always has two items, the shaft or fake shaft first and then the pipe.
            result.Add(pipe);

            return result;
        }

        public override bool IsPointCountValid(int pointCount)
        {
            return pointCount >= 2;
        }

        public override void AutoAssign()
        {
            if (!IsPointCountValid(NumberOfPoints))
                throw new MyExceptions.NotSupportedException("Invalid number of points for ConnectionAP .\n"
                    + string.Format("{0} does not match (2 + n) ", NumberOfPoints));
            // Every interior point becomes LHP, and the last point is never touched. For example,
            // with 5 points, indexes 1, 2 and 3 are set and index 4 keeps its AP mask.
            for (int i = 1; i < NumberOfPoints - 1; i++)
            {
                setMask(i, SupportedPoint.LHP);
            }
        }

        public override void AssignRemaining(SupportedPoint defaultPoint)
        {
            // Index 0 gets RAP only when unset, before the base call runs; a RAP first mask is
            // what makes ProcessPoints build a ShaftLoadedPoints rather than a fake shaft.
            if (getMask(0) == null) setMask(0, SupportedPoint.RAP);
            base.AssignRemaining(defaultPoint);
        }

        protected override List<Tuple<int, int>> ExtractShafts(double parameter)
        {
            throw new NotSupportedException("This is not used!");
        }
    }
}
