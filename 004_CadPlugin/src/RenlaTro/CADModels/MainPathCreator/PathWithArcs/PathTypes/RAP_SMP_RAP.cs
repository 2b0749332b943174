/*
 * Defines a path layout in which each SMP point is flanked by a RAP point on both sides, and the
 * two ends of the path are fixed as SMP followed by RAP, and RAP followed by SMP. The constructor
 * loads rule tables for three selection states. Initialize then fixes the end masks and hooks a
 * handler that keeps the RAP neighbours in step when an SMP is set or cleared. CheckCurrentState
 * validates the mask and must pass before ProcessPoints runs. ProcessPoints pads both ends of the
 * points, then turns the sequence into alternating shaft and pipe loaded-point objects.
 */
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using KSopt.Exceptions;
using MyExceptions;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
	/// <summary>
	/// Interior points are numbered from 2 to NumberOfPoints - 3, because indices 0, 1, n-2 and n-1
	/// are reserved for the fixed SMP/RAP pairs at the ends.
	/// </summary>
	public class RAP_SMP_RAP : PathTypeBase
	{
		public override SupportedPoint MainPointType => SupportedPoint.SMP;

		/// <summary>
		/// Four is the smallest path the layout allows: the start SMP and its RAP, then the end RAP
		/// and its SMP.
		/// </summary>
		public override int MinimumPointsCount => 4;

		/// <summary>
		/// All three states are filled in here, so every state needs a rule table from allStates
		/// before this constructor runs.
		/// </summary>
		public RAP_SMP_RAP()
		{
			InitializeMainState();
			InitializeLhpState();
			InitializeKmpState();
		}

		private void InitializeMainState()
		{
			RuleManager rules = new RuleManager();
			PathRules pathRules = new PathRules();
			// A null/null rule in UserRules lets an SMP be chosen in the main state whatever its
			// surrounding types are.
			pathRules.AddRule(null, null, isValid: true);
			rules.AddRule(SupportedPoint.SMP, pathRules);
			allStates[PointSelectionState.MainPoint].UserRules = rules;
			// PathRules is keyed by the type being checked, so SMP and RAP each get their own
			// table of allowed type pairs.
			RuleManager pathRules2 = new RuleManager();
			PathRules spk = new PathRules();
			spk.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, isValid: true);
			PathRules sp = new PathRules();
			sp.AddRule(null, SupportedPoint.SMP, isValid: true);
			sp.AddRule(SupportedPoint.RAP, SupportedPoint.SMP, isValid: true);
			pathRules2.AddRule(SupportedPoint.SMP, spk);
			pathRules2.AddRule(SupportedPoint.RAP, sp);
			allStates[PointSelectionState.MainPoint].PathRules = pathRules2;
		}

		/// <summary>
		/// The same SMP and RAP tables are built here with LHP added, both as a selectable type and
		/// as an allowed neighbour of an SMP's RAP.
		/// </summary>
		private void InitializeLhpState()
		{
			RuleManager rules = new RuleManager();
			PathRules pathRules = new PathRules();
			pathRules.AddRule(null, null, isValid: true);
			pathRules.AddRule(null, SupportedPoint.LHP, isValid: true);
			pathRules.AddRule(null, SupportedPoint.RAP, isValid: true);
			pathRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, isValid: true);
			pathRules.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, isValid: true);
			pathRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, isValid: true);
			rules.AddRule(SupportedPoint.LHP, pathRules);
			allStates[PointSelectionState.LhpPoint].UserRules = rules;
			RuleManager rules2 = new RuleManager();
			PathRules spk = new PathRules();
			spk.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, isValid: true);
			PathRules sp = new PathRules();
			sp.AddRule(null, SupportedPoint.SMP, isValid: true);
			sp.AddRule(SupportedPoint.RAP, SupportedPoint.SMP, isValid: true);
			sp.AddRule(SupportedPoint.LHP, SupportedPoint.SMP, isValid: true);
			PathRules lnp = new PathRules();
			lnp.AddRule(null, null, isValid: true);
			lnp.AddRule(null, SupportedPoint.LHP, isValid: true);
			lnp.AddRule(null, SupportedPoint.RAP, isValid: true);
			lnp.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, isValid: true);
			lnp.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, isValid: true);
			lnp.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, isValid: true);
			rules2.AddRule(SupportedPoint.SMP, spk);
			rules2.AddRule(SupportedPoint.RAP, sp);
			rules2.AddRule(SupportedPoint.LHP, lnp);
			allStates[PointSelectionState.LhpPoint].PathRules = rules2;
		}

		/// <summary>
		/// The KMP state leaves UserRules empty and only widens PathRules, so it validates KMP
		/// points but offers nothing for the user to select.
		/// </summary>
		private void InitializeKmpState()
		{
			allStates[PointSelectionState.KmpPoint].UserRules = new RuleManager();
			RuleManager rules = new RuleManager();
			PathRules spk = new PathRules();
			spk.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, isValid: true);
			PathRules sp = new PathRules();
			sp.AddRule(null, SupportedPoint.SMP, isValid: true);
			sp.AddRule(SupportedPoint.RAP, SupportedPoint.SMP, isValid: true);
			sp.AddRule(SupportedPoint.LHP, SupportedPoint.SMP, isValid: true);
			sp.AddRule(SupportedPoint.KMP, SupportedPoint.SMP, isValid: true);
			PathRules lnp = new PathRules();
			lnp.AddRule(null, null, isValid: true);
			lnp.AddRule(null, SupportedPoint.LHP, isValid: true);
			lnp.AddRule(null, SupportedPoint.RAP, isValid: true);
			lnp.AddRule(null, SupportedPoint.KMP, isValid: true);
			lnp.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, isValid: true);
			lnp.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, isValid: true);
			lnp.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, isValid: true);
			lnp.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, isValid: true);
			lnp.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, isValid: true);
			lnp.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, isValid: true);
			PathRules kmp = new PathRules();
			kmp.AddRule(null, null, isValid: true);
			kmp.AddRule(null, SupportedPoint.LHP, isValid: true);
			kmp.AddRule(null, SupportedPoint.RAP, isValid: true);
			kmp.AddRule(null, SupportedPoint.KMP, isValid: true);
			kmp.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, isValid: true);
			kmp.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, isValid: true);
			kmp.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, isValid: true);
			kmp.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, isValid: true);
			kmp.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, isValid: true);
			kmp.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, isValid: true);
			rules.AddRule(SupportedPoint.SMP, spk);
			rules.AddRule(SupportedPoint.RAP, sp);
			rules.AddRule(SupportedPoint.LHP, lnp);
			rules.AddRule(SupportedPoint.KMP, kmp);
			allStates[PointSelectionState.KmpPoint].PathRules = rules;
		}

		/// <summary>
		/// Called with NumberOfPoints already known. Below four points the fixed end pairs would
		/// overlap, so the call throws instead.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<DefaultPoint> Initialize()
		{
			if (NumberOfPoints < MinimumPointsCount)
			{
				throw new NotSupportedException("RAP-SMP-RAP must have at least 4 points.", null);
			}
			System.Collections.Generic.List<DefaultPoint> pointMask = new System.Collections.Generic.List<DefaultPoint>();
			pointMask.Add(new DefaultPoint(0, SupportedPoint.SMP));
			pointMask.Add(new DefaultPoint(1, SupportedPoint.RAP));
			// For n = 7 the mask becomes 0 SMP, 1 RAP, 5 RAP, 6 SMP, which leaves indices 2 to 4
			// for the user.
			pointMask.Add(new DefaultPoint(NumberOfPoints - 2, SupportedPoint.RAP));
			pointMask.Add(new DefaultPoint(NumberOfPoints - 1, SupportedPoint.SMP));
			foreach (DefaultPoint p in pointMask)
			{
				setMask(p.Index, p.Point);
			}
			// The handler is subscribed through the wrapper so that it can detach itself while it
			// runs.
			PointChanged += RAP_SMP_RAP_PointChangedWrapper;
			return pointMask;
		}

		/// <summary>
		/// Unsubscribes while the real handler runs, so its own setMask calls do not re-enter it.
		/// The finally block resubscribes even if the handler throws.
		/// </summary>
		private void RAP_SMP_RAP_PointChangedWrapper(PointTypeChangedEventArgs e)
		{
			try
			{
				PointChanged -= RAP_SMP_RAP_PointChangedWrapper;
				RAP_SMP_RAP_PointChanged(e);
			}
			finally
			{
				PointChanged += RAP_SMP_RAP_PointChangedWrapper;
			}
		}

		/// <summary>
		/// Keeps RAP neighbours in step with SMP changes. Clearing an SMP clears both of its
		/// neighbours. Clearing a RAP next to an SMP clears that SMP and the SMP's other RAP.
		/// Setting an SMP marks both neighbours as RAP, so selecting an SMP at index 4 sets indices
		/// 3 and 5 to RAP.
		/// </summary>
		private void RAP_SMP_RAP_PointChanged(PointTypeChangedEventArgs obj)
		{
			if (obj.OldValue.HasValue)
			{
				SupportedPoint? oldValue = obj.OldValue;
				SupportedPoint supportedPoint = SupportedPoint.SMP;
				if (oldValue == supportedPoint)
				{
					setMask(obj.Index - 1, null);
					setMask(obj.Index + 1, null);
				}
				oldValue = obj.OldValue;
				supportedPoint = SupportedPoint.RAP;
				if (oldValue == supportedPoint)
				{
					SupportedPoint? mask = getMask(obj.Index - 1);
					SupportedPoint? mask2 = getMask(obj.Index + 1);
					// The left side wins. If both neighbours are SMP, only the left SMP and its
					// outer RAP are cleared.
					if (mask == SupportedPoint.SMP)
					{
						setMask(obj.Index - 2, null);
						setMask(obj.Index - 1, null);
					}
					else if (mask2 == SupportedPoint.SMP)
					{
						setMask(obj.Index + 1, null);
						setMask(obj.Index + 2, null);
					}
				}
			}
			if (obj.NewValue.HasValue)
			{
				switch (obj.NewValue.Value)
				{
				case SupportedPoint.SMP:
					setMask(obj.Index - 1, SupportedPoint.RAP);
					setMask(obj.Index + 1, SupportedPoint.RAP);
					break;
				}
			}
		}

		/// <summary>
		/// Returns null rather than an empty list when nothing is wrong, and ProcessPoints depends
		/// on that null. The four end checks all report Index 0.
		/// </summary>
		public override System.Collections.Generic.List<RuleCheckItem> CheckCurrentState()
		{
			if (!maskInitialized)
			{
				throw new System.InvalidOperationException("Not initialized!");
			}
			int n = NumberOfPoints;
			System.Collections.Generic.List<RuleCheckItem> errors = new System.Collections.Generic.List<RuleCheckItem>();
			if (getMask(0) != SupportedPoint.SMP)
			{
				errors.Add(new RuleCheckItem
				{
					Index = 0,
					Message = "Start point is not SMP."
				});
			}
			if (getMask(1) != SupportedPoint.RAP)
			{
				errors.Add(new RuleCheckItem
				{
					Index = 0,
					Message = "Start output point is not RAP."
				});
			}
			if (getMask(n - 2) != SupportedPoint.RAP)
			{
				errors.Add(new RuleCheckItem
				{
					Index = 0,
					Message = "End input point is not RAP."
				});
			}
			if (getMask(n - 1) != SupportedPoint.SMP)
			{
				errors.Add(new RuleCheckItem
				{
					Index = 0,
					Message = "End point is not SMP."
				});
			}
			// Only the interior range is checked against the current state's PathRules, and points
			// that are still unassigned are skipped.
			for (int i = 2; i < n - 2; i++)
			{
				SupportedPoint? mask = getMask(i);
				if (mask.HasValue && !currentState.PathRules.CheckRule(mask.Value, i, maskCollection))
				{
					string message = string.Format("{0} can't be selected between {1} and {2}", mask.Value.ToString(), getMask(i - 1), (i + 1 < NumberOfPoints) ? getMask(i + 1).ToString() : "-");
					errors.Add(new RuleCheckItem(i, message));
				}
			}
			return errors.Any() ? errors : null;
		}

		/// <summary>
		/// Refuses the four fixed end indices, and refuses everything until the mask is
		/// initialized. Otherwise the current state's UserRules decide.
		/// </summary>
		public override bool CanUserSelectPoint(int index, SupportedPoint pt)
		{
			bool result = true;
			if (2 > index || NumberOfPoints - 2 <= index || !maskInitialized)
			{
				result = false;
			}
			else
			{
				result = currentState.UserRules.CheckRule(pt, index, maskCollection);
			}
			return result;
		}

		/// <summary>
		/// Uses the same interior range as selection, but does not check whether the mask is
		/// initialized.
		/// </summary>
		public override bool CanUserUnselectPoint(int index)
		{
			return 2 <= index && index < NumberOfPoints - 2;
		}

		/// <summary>
		/// Mirrors the second point through the first, and the second-to-last through the last. For
		/// first (0,0) and second (1,0) the new point is (-1,0). Index lookups use NumberOfPoints,
		/// so they must run before the inserts change the list size.
		/// </summary>
		private void FixPoints(System.Collections.Generic.List<Point3d> points, System.Collections.Generic.List<SupportedPoint?> mask)
		{
			Point3d first = points[0];
			Point3d second = points[1];
			Point3d beforeEnd = points[NumberOfPoints - 2];
			Point3d end = points[NumberOfPoints - 1];
			points.Insert(0, first.Add(second.GetVectorTo(first)));
			points.Add(end.Add(beforeEnd.GetVectorTo(end)));
			// Null entries keep terrainPoints aligned with the shifted indices of points.
			terrainPoints?.Insert(0, null);
			terrainPoints?.Add(null);
			// The padded mask reads RAP, SMP, RAP, …, RAP, SMP, RAP, so every SMP, including both
			// ends, has a RAP on each side.
			mask.Insert(0, SupportedPoint.RAP);
			mask.Add(SupportedPoint.RAP);
		}

		/// <summary>
		/// Returns two points at half of ShaftDiameter from currentSmp: one toward the previous
		/// point and one toward the next. A missing neighbour is replaced by a unit step along -X
		/// or +X.
		/// </summary>
		private System.Tuple<Point3d, Point3d> createInOutRAP(Point3d? lastSmp, Point3d currentSmp, Point3d? nextSmp)
		{
			double shaftDiameter = (double)KsoptDefaults.Current.ShaftDiameter / 2.0;
			Point3d last = lastSmp ?? currentSmp.Add(new Vector3d(-1.0, 0.0, 0.0));
			Point3d next = nextSmp ?? currentSmp.Add(new Vector3d(1.0, 0.0, 0.0));
			Vector3d vecLast = currentSmp.GetVectorTo(last).GetNormal();
			Point3d inTmp = currentSmp.Add(vecLast.MultiplyBy(shaftDiameter));
			Vector3d vecNext = currentSmp.GetVectorTo(next).GetNormal();
			Point3d outTmp = currentSmp.Add(vecNext.MultiplyBy(shaftDiameter));
			return new System.Tuple<Point3d, Point3d>(inTmp, outTmp);
		}

		/// <summary>
		/// smpIndex is an index into the padded lists. If the SMP has no terrain point, the
		/// previous entry is tried first, then the next one, and the method throws if none of them
		/// is set.
		/// </summary>
		protected void checkTerrain(ShaftLoadedPoints s, int smpIndex)
		{
			if (TerrainPointsUsed)
			{
				if (terrainPoints[smpIndex].HasValue)
				{
					s.DMP = terrainPoints[smpIndex];
				}
				else
				{
					if (smpIndex > 0)
					{
						s.DMP = terrainPoints[smpIndex - 1];
					}
					if (!s.DMP.HasValue && smpIndex + 1 < mainPoints.Count)
					{
						s.DMP = terrainPoints[smpIndex + 1];
					}
				}
				if (!s.DMP.HasValue)
				{
					throw new System.InvalidOperationException($"DMP point for SMP {smpIndex} not set!");
				}
			}
		}

		/// <summary>
		/// Throws unless the mask is initialized and CheckCurrentState reports no errors. The
		/// padding and the KMP defaults are applied to a copy of the mask, while FixPoints modifies
		/// the list held in points.
		/// </summary>
		public override System.Collections.Generic.IEnumerable<ILoadedPoints> ProcessPoints()
		{
			if (!maskInitialized)
			{
				throw new PathException("Point mask hasn't been set!", null);
			}
			System.Collections.Generic.List<Point3d> points = mainPoints;
			if (CheckCurrentState() != null)
			{
				throw new System.InvalidOperationException("Points are not in valid state!");
			}
			System.Collections.Generic.List<ILoadedPoints> overrideLpts = new System.Collections.Generic.List<ILoadedPoints>();
			System.Collections.Generic.List<SupportedPoint?> mask = maskCollection.ToList();
			FixPoints(points, mask);
			// Any point left unassigned after validation is treated as KMP when building the pipe.
			for (int i = 0; i < mask.Count; i++)
			{
				if (!mask[i].HasValue)
				{
					mask[i] = SupportedPoint.KMP;
				}
			}
			// Index 1 is the first real SMP after the padding point, and each pass jumps straight
			// to the next SMP.
			int i2 = 1;
			while (i2 + 1 < points.Count)
			{
				ShaftLoadedPoints lp = new ShaftLoadedPoints();
				overrideLpts.Add(lp);
				// The SMP takes the Z of the RAP after it. Its InRAP and OutRAP are the points
				// directly on either side.
				lp.SMP = points[i2].GetOnZ(points[i2 + 1].Z);
				lp.InRAP = points[i2 - 1];
				lp.OutRAP = points[i2 + 1];
				checkTerrain(lp, i2);
				// The last SMP is followed only by the padding RAP, so no pipe is built after it.
				int nextSmp = i2 + 1;
				if (nextSmp < points.Count - 1)
				{
					// The scan always finds an SMP, because validation guarantees the last real
					// point is an SMP.
					while (mask[nextSmp].Value != SupportedPoint.SMP)
					{
						nextSmp++;
					}
					// Takes the points strictly between the two SMPs, RAPs included. For padded
					// SMPs at 1 and 4 this is indices 2 and 3.
					System.Collections.Generic.List<PathTypeBase.PipePoint> pipePoints = points.GetRange(i2 + 1, nextSmp - i2 - 1).Select((Point3d x) => new PathTypeBase.PipePoint
					{
						Point = x
					}).ToList();
					for (int j = 0; j < pipePoints.Count; j++)
					{
						pipePoints[j].PointType = mask[i2 + 1 + j].Value;
					}
					System.Tuple<Point3d, Point3d> inSmp = createInOutRAP((i2 > 0) ? points[i2 - 1] : ((Point3d?)null), points[i2], points[i2 + 1]);
					System.Tuple<Point3d, Point3d> nextInSmp = createInOutRAP(points[nextSmp - 1], points[nextSmp], (nextSmp + 2 < points.Count) ? points[nextSmp + 2] : ((Point3d?)null));
					System.Collections.Generic.List<PipeLoadedSegment> segments = PathTypeBase.ExtractSegments(pipePoints.ToArray());
					PipeLoadedPoints intermediateLp = new PipeLoadedPoints();
					intermediateLp.Segments.AddRange(segments);
					overrideLpts.Add(intermediateLp);
				}
				// Moves to the next SMP. With an original n of 7, the output is shaft, pipe,
				// shaft, pipe, shaft.
				i2 += nextSmp - i2;
			}
			return overrideLpts;
		}

		/// <summary>
		/// Valid counts are 4, 7, 10 and so on: the two end pairs plus groups of three for each
		/// interior RAP-SMP-RAP.
		/// </summary>
		public override bool IsPointCountValid(int pointCount)
		{
			bool result = pointCount >= MinimumPointsCount && (pointCount - 4) % 3 == 0;
			return result;
		}

		/// <summary>
		/// Rejects invalid counts. For n = 10 it sets SMP at indices 3 and 6, then switches to the
		/// KMP state.
		/// </summary>
		public override void AutoAssign()
		{
			if (!IsPointCountValid(NumberOfPoints))
			{
				throw new NotSupportedException("Invalid number of points for RAP-SMP-RAP .\n" + $"{NumberOfPoints} does not match (4 + 3 * n) ", null);
			}
			for (int i = 2; i < NumberOfPoints - 2; i += 3)
			{
				setMask(i + 1, SupportedPoint.SMP);
			}
			SetState(PointSelectionState.KmpPoint);
		}

		/// <summary>
		/// The first tuple, (-1, 1), covers the start SMP with a virtual RAP before index 0. Each
		/// later RAP at index i adds (i, i+2), and the last one can reach index n.
		/// </summary>
		protected override System.Collections.Generic.List<System.Tuple<int, int>> ExtractShafts(double parameter)
		{
			System.Collections.Generic.List<System.Tuple<int, int>> result = new System.Collections.Generic.List<System.Tuple<int, int>>();
			result.Add(new System.Tuple<int, int>(-1, 1));
			for (int i = 2; i < NumberOfPoints; i++)
			{
				if (!getMask(i).HasValue)
				{
					throw new System.NotSupportedException("All points must be assigned");
				}
				SupportedPoint? mask = getMask(i);
				SupportedPoint supportedPoint = mask.Value;
				if (supportedPoint == SupportedPoint.RAP)
				{
					result.Add(new System.Tuple<int, int>(i, i + 2));
					// Every RAP that is followed by two more points must begin a RAP, SMP, RAP
					// triple. Otherwise the method throws.
					if (i + 2 < NumberOfPoints && (getMask(i + 1) != SupportedPoint.SMP || getMask(i + 2) != SupportedPoint.RAP))
					{
						throw new System.NotSupportedException();
					}
					// Stops after the first shaft whose starting RAP index is at or past the
					// parameter.
					if (parameter <= (double)i)
					{
						break;
					}
					// Together with the loop increment this skips the SMP and the closing RAP.
					// Non-RAP points are stepped over one at a time.
					i += 2;
				}
			}
			return result;
		}
	}
}
