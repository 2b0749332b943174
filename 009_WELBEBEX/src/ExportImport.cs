using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WELBEBEX.ExportImport.Core;

namespace WELBEBEX.ExportImport.Core
{
	public enum Side
	{
		Left,
		Right,
	}

	/// <summary>A cross-slope list that an import fills.</summary>
	public interface IAxisSlopeStations
	{
		void AddSlope(Export.StationData data, Side side);
		void ClearSlope(Side side);
		void Replace(List<Export.StationData> data, Side side);
	}

	/// <summary>A road-width list that an import fills.</summary>
	public interface IAxisWidthStations
	{
		void Replace(List<Export.StationData> data, Side side);
	}
}

namespace WELBEBEX.Export
{
	/// <summary>One vertex: station, value (width, or slope as a ratio) and extra value (the width's connection type).</summary>
	public class StationData
	{
		public double Station;
		public double Value;
		public int ExtraValue;
	}

	/// <summary>
	/// The station files of an axis: the first line is the axis' description, then one vertex a
	/// line: side (L/R), station, value and extra value, separated by blanks, numbers with a point.
	/// </summary>
	static class StationFile
	{
		internal static void Save(string filter, string description, IEnumerable<CRoadVertexItem> left, IEnumerable<CRoadVertexItem> right, System.Func<CRoadVertexItem, int> extra)
		{
			using (var dlg = new SaveFileDialog { Filter = filter, FileName = description })
			{
				if (dlg.ShowDialog() != DialogResult.OK) return;
				var lines = new List<string> { description };
				lines.AddRange(left.Select(i => Line("L", i, extra)));
				lines.AddRange(right.Select(i => Line("R", i, extra)));
				File.WriteAllLines(dlg.FileName, lines);
			}
		}

		static string Line(string side, CRoadVertexItem i, System.Func<CRoadVertexItem, int> extra)
		{
			return side + " " + i.Station.ToString("R", CultureInfo.InvariantCulture) + " " + i.Value.ToString("R", CultureInfo.InvariantCulture) + " " + extra(i);
		}

		/// <summary>The file's vertices of each side, in station order; null when no file was chosen.</summary>
		internal static Dictionary<Side, List<StationData>> Load(string filter)
		{
			using (var dlg = new OpenFileDialog { Filter = filter })
			{
				if (dlg.ShowDialog() != DialogResult.OK) return null;
				var result = new Dictionary<Side, List<StationData>> { { Side.Left, new List<StationData>() }, { Side.Right, new List<StationData>() } };
				foreach (string line in File.ReadAllLines(dlg.FileName).Skip(1))
				{
					string[] f = line.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
					if (f.Length < 3) continue;
					result[f[0] == "L" ? Side.Left : Side.Right].Add(new StationData
					{
						Station = double.Parse(f[1], CultureInfo.InvariantCulture),
						Value = double.Parse(f[2], CultureInfo.InvariantCulture),
						ExtraValue = f.Length > 3 ? int.Parse(f[3]) : 0,
					});
				}
				foreach (List<StationData> l in result.Values)
					l.Sort((a, b) => a.Station.CompareTo(b.Station));
				return result;
			}
		}
	}

	public static class AxisWidthExport
	{
		public const string Filter = "Fahrbahnbreiten|*.WDH|Alle Dateien|*.*";

		public static void Save(string description, List<CRoadWidthItem> left, List<CRoadWidthItem> right)
		{
			StationFile.Save(Filter, description, left, right, i => (int)((CRoadWidthItem)i).ConnType);
		}
	}

	/// <summary>Replaces each side that the file has vertices for.</summary>
	public static class AxisWidthImport
	{
		public static void Load(IAxisWidthStations target)
		{
			var data = StationFile.Load(AxisWidthExport.Filter);
			if (data == null) return;
			foreach (var side in data.Where(d => d.Value.Count > 0))
				target.Replace(side.Value, side.Key);
		}
	}

	public static class AxisSlopeExport
	{
		public const string Filter = "Querneigungen|*.QNG|Alle Dateien|*.*";

		public static void Save(string description, List<CRoadCrossSlopeItem> left, List<CRoadCrossSlopeItem> right)
		{
			StationFile.Save(Filter, description, left, right, i => 0);
		}
	}

	public static class AxisSlopeImport
	{
		public static void Load(IAxisSlopeStations target)
		{
			var data = StationFile.Load(AxisSlopeExport.Filter);
			if (data == null) return;
			foreach (var side in data.Where(d => d.Value.Count > 0))
				target.Replace(side.Value, side.Key);
		}
	}
}
