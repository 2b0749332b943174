/*
 * Decides whether a point type may sit at a position in a sequence of point types by matching
 * neighbour patterns around that position. PathRules stores each SingleRule under the key of every
 * point in its left pattern, and also under every right-pattern point when the rule works both
 * ways. A query looks up rules by the element just before the position and accepts if any of them
 * matches, either as written or mirrored.
 */
using System.Collections.Generic;
using System.Linq;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
	public class SingleRule
	{
		public List<SupportedPoint?> Left { get; set; }
		public List<SupportedPoint?> Right { get; set; }
		public bool BothDirections { get; set; } = true;
		public bool IsAllowed(int index, IEnumerable<SupportedPoint?> mask)
		{
			if (CheckLeft(index, mask))
				return true;
			if (!BothDirections)
				return false;

			return CheckRight(index, mask);
		}

		/// <summary>
		/// The first pattern must end just before index and the second must start just after it;
		/// the element at index itself is never compared. Example: first [A], second [B], mask
		/// [A,X,B], index 1 passes the bounds (1&gt;=1, 2&lt;3) and matches.
		/// </summary>
		private bool Check(int index, IEnumerable<SupportedPoint?> mask, IEnumerable<SupportedPoint?> first, IEnumerable<SupportedPoint?> second)
		{
			var leftCnt = first.Count();
			var rightCnt = second.Count();

			if (index < leftCnt || index + rightCnt >= mask.Count())
				return false;

			for (int i = 0; i < leftCnt; i++)
			{
				var left = first.ElementAt(i);
				var maskLeft = mask.ElementAt(index - leftCnt + i);
				if (left != maskLeft)
					return false;
			}
			for (int i = 0; i < rightCnt; i++)
			{
				var right = second.ElementAt(i);
				var maskRight = mask.ElementAt(index + i + 1);//1-(element, который мы проверяем) (первый правый)
				if (right != maskRight)
					return false;
			}
			return true;
		}

		private bool CheckLeft(int index, IEnumerable<SupportedPoint?> mask)
		{
			return Check(index, mask, Left, Right);
		}
		private bool CheckRight(int index, IEnumerable<SupportedPoint?> mask)
		{
			// Mirrored check: reversed Right goes before index and reversed Left after, so a rule
			// of A before and B after also accepts mask [B,X,A].
			var right = Right.ToList();
			right.Reverse();
			var left = Left.ToList();
			left.Reverse();
			return Check(index, mask, right, left);
		}

	}
	public class PathRules
	{
		Dictionary<int, List<SingleRule>> rules = new Dictionary<int, List<SingleRule>>();
		public void AddRule(SupportedPoint? previous, SupportedPoint? next, bool bothDirections = true)
		{
			AddRuleMulti(new SupportedPoint?[] { previous }, new SupportedPoint?[] { next }, bothDirections);
		}
		public void AddRuleMulti(IEnumerable<SupportedPoint?> previous, IEnumerable<SupportedPoint?> next, bool bothDirections = true)
		{
			var rule = new SingleRule()
			{
				BothDirections = bothDirections,
				Left = previous.ToList(),
				Right = next.ToList()
			};
			foreach (var p in previous)
			{
				var hash = getHash(p);
				if (!rules.ContainsKey(hash))
					rules.Add(hash, new List<SingleRule>());

				rules[hash].Add(rule);
			}

			if (bothDirections)
			{
				foreach (var n in next)
				{
					var hash = getHash(n);
					if (!rules.ContainsKey(hash))
						rules.Add(hash, new List<SingleRule>());

					rules[hash].Add(rule);
				}
			}
		}


		public bool IsAllowed(IEnumerable<SupportedPoint?> mask, int index)
		{
			// index must be at least 1. A rule stored under a right-pattern point is found here
			// when the sequence runs the mirrored way.
			var element = mask.ElementAt(index - 1);//Для простоты предположим, что это левый элемент
			int hash = getHash(element);
			var res = false;
			if (rules.ContainsKey(hash))
			{
				foreach (var r in rules[hash])
				{
					if (r.IsAllowed(index, mask))
					{
						res = true;
						break;
					}
				}
			}
			return res;
		}
		private int getHash(SupportedPoint? p)
		{
			// Null points share the key -1.
			int val = -1;
			if (p.HasValue)
				val = (int)p.Value;

			return val;
		}
	}
}
