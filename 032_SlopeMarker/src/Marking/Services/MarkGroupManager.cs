/*
 * Holds the filters and the optional per-line callback that a marking run checks at each step.
 * Groups, columns and short-line indexes each count as "include everything" while their list is
 * empty, and each becomes a whitelist once it has an entry. The Add methods return the same
 * instance, so calls can be chained while the filters are set up.
 */
using SlopeMarker.Models;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Marking.Services {
	class MarkGroupManager {
		public bool ApplyToDraw { get; set; }

		public IShortLineAction ShortLineAction { get; set; }

		public List<string> MarkGroups { get; } = new();
		public List<int> MarkColumns { get; } = new();

		public HashSet<int> ShortLineIndexes { get; } = new();
		public HashSet<int> ShortLineIndexData { get; } = new();

		public MarkGroupManager AddGroups (params string[] groups) {
			// Groups are left-padded with '0' to two characters, so "5" is stored as "05" while
			// "123" stays "123"; lookups must use the padded form.
			MarkGroups.AddRange(groups.Select(x => x.PadLeft(2, '0')));
			return this;
		}

		public MarkGroupManager AddColumns (params int[] columns) {
			MarkColumns.AddRange(columns);
			return this;
		}

		public MarkGroupManager AddIndexes (params int[] indexes) {
			foreach (var item in indexes) {
				if (ShortLineIndexes.Contains(item)) continue;
				ShortLineIndexes.Add(item);
			}

			return this;
		}

		/// <summary>
		/// These indexes are also accepted by IsShortLineIncluded and are the only ones for which
		/// DisplayAlgorithmForIndex is true.
		/// </summary>
		public MarkGroupManager AddAlorithmPointsForIndexes (params int[] indexes) {
			foreach (var item in indexes)
				if (!ShortLineIndexData.Contains(item)) ShortLineIndexData.Add(item);

			return this;
		}

		public bool IsGroupIncluded (string group) {
			if (!MarkGroups.Any()) {
				return true;
			}

			return MarkGroups.Contains(group);
		}

		public bool IsColumnIncluded (int column) {
			if (!MarkColumns.Any())
				return true;

			return MarkColumns.Contains(column);
		}

		/// <summary>
		/// If the index whitelist is empty, every index passes, even when ShortLineIndexData holds
		/// entries; otherwise an index passes when it is in either set.
		/// </summary>
		public bool IsShortLineIncluded (int index) {
			if (!ShortLineIndexes.Any()) {
				return true;
			} else {
				var r = ShortLineIndexes.Contains(index);

				if (!r) {
					r = ShortLineIndexData.Contains(index);
				}

				return r;
			}
		}

		public bool DisplayAlgorithmForIndex (int index) {
			return ShortLineIndexData.Contains(index);
		}

		/// <summary>
		/// Does nothing while no ShortLineAction is set.
		/// </summary>
		public void ShortLineDrawAction (TransactionWrapper tw, ShortLineDrawParams data, params string[] text) {
			ShortLineAction?.Run(tw, data, text);
		}
	}
}
