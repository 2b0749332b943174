// The coclasses of the stand-in: each works on C123Yard.Yard.Drawing (src/Model.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using C123Yard;

namespace Interop.C123YardXRXLib
{
	public class Co123AppClass : I123App
	{
		public void CallHelp(short topic) { Yard.Drawing.HelpTopics.Add(topic); }
		public void BreakCommand() { Yard.Drawing.Messages.Add("*Cancel*"); }

		public int GetPoint(IntPtr hwnd, out double x, out double y, out double z)
		{
			double[] p = Yard.Drawing.Pick();
			x = p == null ? 0 : p[0];
			y = p == null ? 0 : p[1];
			z = p != null && p.Length > 2 ? p[2] : 0;
			return p == null ? 0 : 1;
		}
	}

	public class CoDwgClass : CoDwg
	{
		YardDrawing D { get { return Yard.Drawing; } }

		int[] SectIndices(bool l) { return D.Sects.Where(s => s.IsLSect == l && !s.Erased).Select(s => s.Index).ToArray(); }
		public int[] GetLSects() { return SectIndices(true); }
		public int[] GetQSects() { return SectIndices(false); }
		public int DoesLSectExist() { return GetLSects().Length > 0 ? 1 : 0; }
		public int[] GetAxisQSects(short axisIndex)
		{
			return D.Sects.Where(s => !s.IsLSect && !s.Erased && s.AxisIndex == axisIndex).OrderBy(s => s.QSStation).Select(s => s.Index).ToArray();
		}
		public short GetCurrentRoadAxisIndex() { return D.CurrentAxis; }
		public short GetCurrentAreaProofIndex() { return D.CurrentAreaProof; }
		public short[] GetRoadAxes() { return D.Axes.Where(a => !a.Erased).Select(a => a.Index).ToArray(); }
		public short[] GetSurfaces() { return Enumerable.Range(0, D.Surfaces.Count).Select(i => (short)i).ToArray(); }
		public short[] GetAreaProofs() { return D.AreaProofs.Where(a => !a.Erased).Select(a => a.Index).ToArray(); }
		public object GetBlockNames() { return D.Blocks.Keys.ToArray(); }
		public object GetBlockAttributes(string block)
		{
			List<string> l;
			return D.Blocks.TryGetValue(block ?? "", out l) ? l.ToArray() : new string[0];
		}
		public object GetLayers() { return D.Layers.ToArray(); }
		public object GetLinetypes() { return D.Linetypes.ToArray(); }

		/// <summary>A block file holds one attribute tag a line; the block is named after the argument.</summary>
		public int LoadBlockDefinition(string file, string block)
		{
			if (!System.IO.File.Exists(file)) return 0;
			D.Blocks[block] = System.IO.File.ReadAllLines(file).Where(l => l.Trim().Length > 0).Select(l => l.Trim()).ToList();
			return 1;
		}

		public short PickRoadAxis(IntPtr hwnd)
		{
			double[] p = D.Pick();
			if (p == null) return -1;
			AxisData best = null;
			double bestDist = double.MaxValue;
			foreach (AxisData a in D.Axes.Where(a => !a.Erased))
			{
				double off;
				a.StationOf(p[0], p[1], out off);
				if (Math.Abs(off) < bestDist) { bestDist = Math.Abs(off); best = a; }
			}
			return best == null ? (short)-1 : best.Index;
		}

		/// <summary>The pick's first value is the surface's number.</summary>
		public short PickSurface(IntPtr hwnd)
		{
			double[] p = D.Pick();
			return p == null || p[0] < 0 || p[0] >= D.Surfaces.Count ? (short)-1 : (short)p[0];
		}

		/// <summary>The pick chooses the block reference nearest to the point; returns its value of the attribute.</summary>
		public string PickBlockAttribute(string block, string attribute, IntPtr hwnd)
		{
			double[] p = D.Pick();
			if (p == null) return null;
			BlockRefData r = D.BlockRefs.Where(b => b.Block == block)
				.OrderBy(b => (b.X - p[0]) * (b.X - p[0]) + (b.Y - p[1]) * (b.Y - p[1])).FirstOrDefault();
			string v = null;
			return r != null && r.Attributes.TryGetValue(attribute, out v) ? v : null;
		}

		/// <summary>Values of the attribute that occur more than once, as "text|count".</summary>
		public object GetBlockAttributeMultiples(string block, string attribute)
		{
			return D.BlockRefs.Where(b => b.Block == block && b.Attributes.ContainsKey(attribute))
				.GroupBy(b => b.Attributes[attribute]).Where(g => g.Count() > 1)
				.Select(g => g.Key + "|" + g.Count()).ToArray();
		}

		/// <summary>
		/// Draws one line through the references of the block in the order of the attribute's value
		/// (numeric where it is a number), from the value begin to end (empty: no limit); a break
		/// mode of 1 starts a new line where the values are not consecutive numbers.
		/// </summary>
		public int InsertLineOnBlocks(string block, string attribute, short lineObject, string layer, string linetype,
			int breakMode, int angleMode, double angle, string begin, string end)
		{
			D.Messages.Clear();
			var refs = D.BlockRefs.Where(b => b.Block == block && b.Attributes.ContainsKey(attribute)).ToList();
			if (refs.Count < 2)
			{
				D.Messages.Add("Zu wenige Blöcke " + block + " mit Attribut " + attribute);
				return 0;
			}
			Func<string, double> num = s => { double d; return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : double.NaN; };
			bool numeric = refs.All(r => !double.IsNaN(num(r.Attributes[attribute])));
			IEnumerable<BlockRefData> sorted = numeric ? refs.OrderBy(r => num(r.Attributes[attribute])) : refs.OrderBy(r => r.Attributes[attribute], StringComparer.Ordinal);
			var list = sorted.ToList();
			if (!string.IsNullOrEmpty(begin))
				list = list.SkipWhile(r => r.Attributes[attribute] != begin).ToList();
			if (!string.IsNullOrEmpty(end))
			{
				int e = list.FindIndex(r => r.Attributes[attribute] == end);
				if (e >= 0) list = list.Take(e + 1).ToList();
			}
			int count = 0;
			LineData line = null;
			for (int i = 0; i < list.Count; i++)
			{
				bool gap = i > 0 && breakMode == 1 && numeric && num(list[i].Attributes[attribute]) - num(list[i - 1].Attributes[attribute]) > 1;
				if (line == null || gap)
				{
					if (line != null && line.Points.Count < 2) D.Lines.Remove(line);
					else if (line != null) count++;
					line = new LineData { Kind = lineObject, Layer = layer, Linetype = linetype };
					D.Lines.Add(line);
				}
				line.Points.Add(new[] { list[i].X, list[i].Y, list[i].Z });
			}
			if (line != null && line.Points.Count < 2) D.Lines.Remove(line);
			else if (line != null) count++;
			D.Messages.Add(count + " Linie(n) über " + list.Count + " Blöcke gezeichnet");
			return count;
		}

		public object GetLinesOverBlocksMessages() { return D.Messages.ToArray(); }
	}

	public class Co123RoadAxisClass : I123RoadAxis
	{
		YardDrawing D { get { return Yard.Drawing; } }
		AxisData A { get { return D.Axis(D.CurrentAxis); } }

		public void SetActive(short index) { if (D.Axis(index) != null) D.CurrentAxis = index; }
		public short Index { get { return A.Index; } }
		public int SortIndex { get { return A.SortIndex; } }
		public string Description { get { return A.Description; } set { A.Description = value; } }
		public double StartStation { get { return A.StartStation; } set { A.StartStation = value; } }
		public double EndStation { get { return A.EndStation; } }
		public bool Draw2dEdges { get { return A.Draw2dEdges; } set { A.Draw2dEdges = value; } }
		public bool Draw3dEdges { get { return A.Draw3dEdges; } set { A.Draw3dEdges = value; } }
		public bool DrawGradientSpiders { get { return A.DrawGradientSpiders; } set { A.DrawGradientSpiders = value; } }
		public double CalcEdgeDistance { get { return A.CalcEdgeDistance; } set { A.CalcEdgeDistance = value; } }
		public ERoadCrossSlopeEditMode CrossSlopeEditMode { get { return A.CrossSlopeEditMode; } set { A.CrossSlopeEditMode = value; } }
		public void Update() { A.Updates++; }
		public void ZoomExtents() { }
		public void Erase() { A.Erased = true; D.CurrentAxis = D.Axes.Where(a => !a.Erased).Select(a => a.Index).DefaultIfEmpty((short)-1).First(); }

		public void GetVisibilityMargins(out double startStation, out double endStation)
		{
			startStation = double.IsNaN(A.VisibleStart) ? A.StartStation : A.VisibleStart;
			endStation = double.IsNaN(A.VisibleEnd) ? A.EndStation : A.VisibleEnd;
		}

		public double GetZat(double station) { return A.ZAt(station); }
		public double GetHeightFor(ref C123COMPoint3d pt) { double off; return A.ZAt(A.StationOf(pt.dX, pt.dY, out off)); }

		public int PickStation(IntPtr hwnd, out double station)
		{
			double[] p = D.Pick();
			double off;
			station = p == null ? 0 : A.StationOf(p[0], p[1], out off);
			return p == null ? 0 : 1;
		}

		/// <summary>
		/// The pick gives the station, the road's distance left and right of the axis (the point's
		/// distance on its side), flags bit 1 when the point has a height: then the value is the
		/// slope from the axis height to it.
		/// </summary>
		public int PickCrossSlopeStation(IntPtr hwnd, out double station, out double value, out double width, out short flags,
			short left, double refStation, double refValue)
		{
			double[] p = D.Pick();
			station = value = width = 0;
			flags = 0;
			if (p == null) return 0;
			double off;
			station = A.StationOf(p[0], p[1], out off);
			width = Math.Abs(off);
			value = refValue;
			if (p.Length > 2 && width > 0)
			{
				value = (p[2] - A.ZAt(station)) / width;
				flags = 1;
			}
			return 1;
		}

		/// <summary>
		/// The pick gives the station and the point's offset from the axis (left negative); flags bit 1:
		/// an offset was found, bit 2: the point has a height (z).
		/// </summary>
		public int PickWidthStation(IntPtr hwnd, out double station, out double offset, out double z, out short flags,
			short left, double refStation, double searchValue)
		{
			double[] p = D.Pick();
			station = offset = z = 0;
			flags = 0;
			if (p == null) return 0;
			double off;
			station = A.StationOf(p[0], p[1], out off);
			offset = -off;
			flags = (short)((off != 0 ? 1 : 0) | (p.Length > 2 ? 2 : 0));
			z = p.Length > 2 ? p[2] : 0;
			return 1;
		}

		List<double[]> Side(List<double[]>[] l, bool left) { return l[left ? 0 : 1]; }

		static short Place(List<double[]> l, double[] v)
		{
			int i = l.FindIndex(x => x[0] > v[0]);
			if (i < 0) i = l.Count;
			l.Insert(i, v);
			return (short)i;
		}

		public short CrossSlopeVertexCount(bool left) { return (short)Side(A.Slopes, left).Count; }

		public bool GetCrossSlopeVertex(bool left, short index, out double station, out double value)
		{
			var l = Side(A.Slopes, left);
			bool ok = index >= 0 && index < l.Count;
			station = ok ? l[index][0] : 0;
			value = ok ? l[index][1] : 0;
			return ok;
		}

		public bool SetCrossSlopeVertex(bool left, short index, double station, double value, out short newIndex)
		{
			var l = Side(A.Slopes, left);
			newIndex = -1;
			if (index < 0 || index >= l.Count) return false;
			l.RemoveAt(index);
			newIndex = Place(l, new[] { station, value });
			return true;
		}

		public bool InsertCrossSlopeVertex(bool left, double station, double value, out short newIndex)
		{
			var l = Side(A.Slopes, left);
			newIndex = -1;
			if (l.Any(x => Math.Abs(x[0] - station) < 1e-6)) return false;
			newIndex = Place(l, new[] { station, value });
			return true;
		}

		public bool RemoveCrossSlopeVertex(bool left, short index)
		{
			var l = Side(A.Slopes, left);
			if (index < 0 || index >= l.Count) return false;
			l.RemoveAt(index);
			return true;
		}

		/// <summary>The other side takes this side's stations with the opposite slope.</summary>
		public void SynchronizeCrossSlope(bool fromLeft)
		{
			var other = Side(A.Slopes, !fromLeft);
			other.Clear();
			other.AddRange(Side(A.Slopes, fromLeft).Select(v => new[] { v[0], -v[1] }));
		}

		public short RoadWidthVertexCount(bool left) { return (short)Side(A.Widths, left).Count; }

		public bool GetRoadWidthVertex(bool left, short index, out double station, out double width, out int connType, out bool userDefined)
		{
			var l = Side(A.Widths, left);
			bool ok = index >= 0 && index < l.Count;
			station = ok ? l[index][0] : 0;
			width = ok ? l[index][1] : 0;
			connType = ok ? (int)l[index][2] : 0;
			userDefined = ok;
			return ok;
		}

		/// <summary>A vertex at the same station as the one before it is an error.</summary>
		public void GetRoadWidthVertexError(bool left, short index, out bool error, out string message)
		{
			var l = Side(A.Widths, left);
			error = index > 0 && index < l.Count && Math.Abs(l[index][0] - l[index - 1][0]) < 1e-6;
			message = error ? "Station doppelt" : "";
		}

		public bool SetRoadWidthVertex(bool left, short index, double station, double width, int connType, out short newIndex)
		{
			var l = Side(A.Widths, left);
			newIndex = -1;
			if (index < 0 || index >= l.Count) return false;
			l.RemoveAt(index);
			newIndex = Place(l, new[] { station, width, connType });
			return true;
		}

		public bool InsertRoadWidthVertex(bool left, double station, double width, int connType, out short newIndex)
		{
			newIndex = Place(Side(A.Widths, left), new[] { station, width, connType });
			return true;
		}

		public bool RemoveRoadWidthVertex(bool left, short index)
		{
			var l = Side(A.Widths, left);
			if (index < 0 || index >= l.Count) return false;
			l.RemoveAt(index);
			return true;
		}

		public double GetRoadWidthAt(bool left, double station) { return AxisData.Interpolate(Side(A.Widths, left), station); }

		/// <summary>The picked points (until no pick is left) become width vertices: station and distance.</summary>
		public bool AddRoadWidthPolyline(IntPtr hwnd, bool left)
		{
			int n = 0;
			double[] p;
			while ((p = D.Pick()) != null)
			{
				double off;
				double st = A.StationOf(p[0], p[1], out off);
				Place(Side(A.Widths, left), new[] { st, Math.Abs(off), 1 });
				n++;
			}
			return n > 0;
		}

		public void AddCrossSlopeWedges(IntPtr hwnd) { A.Wedges = Math.Max(A.Slopes[0].Count, A.Slopes[1].Count); }
		public void EraseCrossSlopeWedges(IntPtr hwnd) { A.Wedges = 0; }
		public void MoveGradientSpiders(IntPtr hwnd) { if (D.Pick() != null) A.SpiderMoves++; }
	}

	public class Co123AreaProofClass : I123AreaProof
	{
		YardDrawing D { get { return Yard.Drawing; } }
		AreaProofData A { get { return D.AreaProofs.FirstOrDefault(a => a.Index == D.CurrentAreaProof); } }

		public void SetActive(short index) { D.CurrentAreaProof = index; }
		public short Index { get { return A.Index; } }
		public int SortIndex { get { return A.SortIndex; } }
		public string Description { get { return A.Description; } set { A.Description = value; } }
		public bool Closed { get { return A.Closed; } set { A.Closed = value; } }
		public bool DrawAreaValue { get { return A.DrawAreaValue; } set { A.DrawAreaValue = value; } }
		public bool DrawCenterOfGravity { get { return A.DrawCenterOfGravity; } set { A.DrawCenterOfGravity = value; } }
		public bool DrawDescription { get { return A.DrawDescription; } set { A.DrawDescription = value; } }
		public bool DrawFrame { get { return A.DrawFrame; } set { A.DrawFrame = value; } }
		public bool DrawOrigin { get { return A.DrawOrigin; } set { A.DrawOrigin = value; } }
		public bool DrawPerimeterValue { get { return A.DrawPerimeterValue; } set { A.DrawPerimeterValue = value; } }
		public bool DrawTable { get { return A.DrawTable; } set { A.DrawTable = value; } }
		public bool DrawVertices { get { return A.DrawVertices; } set { A.DrawVertices = value; } }
		public string FrameWidth { get { return A.FrameWidth; } set { A.FrameWidth = value; } }
		public short AreaValueDecimals { get { return A.AreaValueDecimals; } set { A.AreaValueDecimals = value; } }
		public short PerimeterValueDecimals { get { return A.PerimeterValueDecimals; } set { A.PerimeterValueDecimals = value; } }
		public short VertexDecimals { get { return A.VertexDecimals; } set { A.VertexDecimals = value; } }
		public string AreaValuePrefix { get { return A.AreaValuePrefix; } set { A.AreaValuePrefix = value; } }
		public string AreaValueSuffix { get { return A.AreaValueSuffix; } set { A.AreaValueSuffix = value; } }
		public string PerimeterValuePrefix { get { return A.PerimeterValuePrefix; } set { A.PerimeterValuePrefix = value; } }
		public string PerimeterValueSuffix { get { return A.PerimeterValueSuffix; } set { A.PerimeterValueSuffix = value; } }
		public int StartIndex { get { return A.StartIndex; } set { A.StartIndex = value; } }
		public int StartIndexOffset { get { return A.StartIndexOffset; } }
		public int VertexCount { get { return A.Vertices.Count; } }
		public double AreaValue { get { return A.Area; } }
		public double PerimeterValue { get { return A.Perimeter; } }
		/// <summary>Inserts a vertex after the given one, halfway to the next (the first, when closed).</summary>
		public void AddVertex(int afterIndex)
		{
			var v = A.Vertices;
			if (afterIndex < 0 || afterIndex >= v.Count) return;
			double[] p = v[afterIndex], q = afterIndex + 1 < v.Count ? v[afterIndex + 1] : A.Closed ? v[0] : null;
			v.Insert(afterIndex + 1, q == null ? new[] { p[0], p[1] } : new[] { (p[0] + q[0]) / 2, (p[1] + q[1]) / 2 });
		}

		public bool GetVertex(int index, out double x, out double y)
		{
			bool ok = index >= 0 && index < A.Vertices.Count;
			x = ok ? A.Vertices[index][0] : 0;
			y = ok ? A.Vertices[index][1] : 0;
			return ok;
		}

		public void RemoveVertex(int index) { if (index >= 0 && index < A.Vertices.Count) A.Vertices.RemoveAt(index); }
		public bool PickOrigin() { double[] p = D.Pick(); if (p != null) A.Origin = p; return p != null; }

		/// <summary>One origin for the areas (indices separated by blanks), the same offset for each.</summary>
		public bool PickOriginMultiple(string indices)
		{
			double[] p = D.Pick();
			if (p == null) return false;
			foreach (AreaProofData a in Areas(indices)) a.Origin = p;
			return true;
		}

		IEnumerable<AreaProofData> Areas(string indices)
		{
			return indices.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(i => D.AreaProofs.FirstOrDefault(a => a.Index == int.Parse(i))).Where(a => a != null);
		}

		/// <summary>
		/// Writes the area proof as text (of the areas listed in indices, separated by blanks, or of the
		/// active one): per area its description, its vertices numbered from the start index, area and
		/// perimeter with their prefixes, suffixes and decimals.
		/// </summary>
		public void ExportToFile(string file, string indices)
		{
			var text = new System.Text.StringBuilder();
			foreach (AreaProofData a in indices == null ? new[] { A } : Areas(indices))
			{
				text.AppendLine("Flächennachweis: " + a.Description);
				string vf = "F" + a.VertexDecimals;
				for (int i = 0; i < a.Vertices.Count; i++)
				{
					double[] v = a.Vertices[(i + a.StartIndexOffset) % a.Vertices.Count];
					text.AppendLine((a.StartIndex + i) + "\t" + v[0].ToString(vf, CultureInfo.InvariantCulture) + "\t" + v[1].ToString(vf, CultureInfo.InvariantCulture));
				}
				text.AppendLine("Fläche: " + a.AreaValuePrefix + a.Area.ToString("F" + a.AreaValueDecimals, CultureInfo.InvariantCulture) + a.AreaValueSuffix);
				text.AppendLine("Umfang: " + a.PerimeterValuePrefix + a.Perimeter.ToString("F" + a.PerimeterValueDecimals, CultureInfo.InvariantCulture) + a.PerimeterValueSuffix);
				text.AppendLine();
			}
			System.IO.File.WriteAllText(file, text.ToString());
		}

		/// <summary>The pick's first value is the polyline's id; its vertices replace the area's.</summary>
		public bool PickPolyline()
		{
			double[] p = D.Pick();
			List<double[]> pl;
			if (p == null || !D.Polylines.TryGetValue((long)p[0], out pl)) return false;
			A.Vertices = pl.Select(v => new[] { v[0], v[1] }).ToList();
			return true;
		}

		public bool PickStartIndexVertex()
		{
			double[] p = D.Pick();
			if (p == null || A.Vertices.Count == 0) return false;
			A.StartIndexOffset = A.Vertices.Select((v, i) => new { d = (v[0] - p[0]) * (v[0] - p[0]) + (v[1] - p[1]) * (v[1] - p[1]), i }).OrderBy(x => x.d).First().i;
			return true;
		}

		public bool PickVertexPosition(int index)
		{
			double[] p = D.Pick();
			if (p == null || index < 0 || index >= A.Vertices.Count) return false;
			A.Vertices[index] = new[] { p[0], p[1] };
			return true;
		}

		public bool MoveFrame() { double[] p = D.Pick(); if (p != null) A.FramePosition = p; return p != null; }
		public void Erase() { A.Erased = true; }
		public void Update() { A.Updates++; }
		public void ZoomExtents() { }
	}

	public class Co123QSectMultiInsertClass : I123QSectMultiInsert
	{
		readonly List<KeyValuePair<string, double>> _qsects = new List<KeyValuePair<string, double>>();

		public int AxisIndex { get; set; }
		public int Surface0Index { get; set; }
		public string Surface0BorderlineCode { get; set; }
		public short Surface0Paralell { get; set; }
		public double Surface0ParalellDistance { get; set; }
		public string Surface0ParalellBorderlineCode { get; set; }
		public int Surface1Index { get; set; }
		public string Surface1BorderlineCode { get; set; }
		public short Surface1Paralell { get; set; }
		public double Surface1ParalellDistance { get; set; }
		public string Surface1ParalellBorderlineCode { get; set; }
		public short UseSurface1 { get; set; }
		public double LeftWidth { get; set; }
		public double RightWidth { get; set; }
		public short FillRowsFirst { get; set; }
		public short RowColSize { get; set; }
		public double RowDistance { get; set; }
		public double ColumnDistance { get; set; }
		public void ResetQSects() { _qsects.Clear(); }
		public void AddQSect(string description, double station) { _qsects.Add(new KeyValuePair<string, double>(description, station)); }
		public int GetQSectInsertCount() { return _qsects.Count; }

		public void GetQSect(int index, out double station, out string description)
		{
			station = _qsects[index].Value;
			description = _qsects[index].Key;
		}
	}

	/// <summary>Common part of the two labelling objects: block, attributes, offsets, rotation.</summary>
	public abstract class LabelInserter
	{
		protected YardDrawing D { get { return Yard.Drawing; } }
		protected string _block;
		protected readonly Dictionary<string, string> _descr = new Dictionary<string, string>();
		protected readonly List<object[]> _numeric = new List<object[]>();
		protected string _numberAttr, _numberPrefix, _numberSuffix;
		protected int _numberStart;
		protected int _offsetType;
		protected double _offset1, _offset2, _offset3, _rotation;

		public virtual void Reset()
		{
			_block = null; _descr.Clear(); _numeric.Clear(); _numberAttr = null;
			_offsetType = 0; _offset1 = _offset2 = _offset3 = _rotation = 0;
		}

		public void SetBlock(string block) { _block = block; }
		public void SetDescr(string attribute, string value) { _descr[attribute] = value; }
		public void SetOffset(int type, double d1, double d2, double d3) { _offsetType = type; _offset1 = d1; _offset2 = d2; _offset3 = d3; }
		public void SetRotation(double angle) { _rotation = angle; }

		protected BlockRefData Insert(double x, double y, double z, int number)
		{
			var r = new BlockRefData { Block = _block, X = x + _offset1, Y = y + _offset2, Z = z, Rotation = _rotation };
			foreach (var kv in _descr) r.Attributes[kv.Key] = kv.Value;
			if (_numberAttr != null) r.Attributes[_numberAttr] = _numberPrefix + (_numberStart + number) + _numberSuffix;
			D.BlockRefs.Add(r);
			return r;
		}

		protected static string Format(double v, string prefix, string suffix, int precision)
		{
			return prefix + v.ToString("F" + Math.Max(0, precision), CultureInfo.InvariantCulture) + suffix;
		}
	}

	/// <summary>
	/// Height labels along an axis: a block at each chosen station (axis points, interval, cross
	/// sections, gradient points, stations of the single point or geometry), with numeric attributes
	/// by type (2 X, 3 Y, 4 road height, 5 station, 6 axis distance, 9 label height).
	/// </summary>
	public class Co123AxisKoteClass : LabelInserter, I123AxisKote
	{
		int _axis;
		double[] _geometry;
		double _start = double.MinValue, _end = double.MaxValue;
		readonly List<Func<AxisData, IEnumerable<double>>> _sources = new List<Func<AxisData, IEnumerable<double>>>();

		public override void Reset() { base.Reset(); _sources.Clear(); _geometry = null; _start = double.MinValue; _end = double.MaxValue; }
		public void SetAxisIndex(int index) { _axis = index; }
		public void SetGeometry(object coords) { _geometry = coords as double[]; }
		public void SetNumericAttr(int type, string attribute, string prefix, string suffix, int precision) { _numeric.Add(new object[] { type, attribute, prefix, suffix, precision }); }
		public void SetDescrAttribute(string attribute, string prefix, string suffix, int start) { _numberAttr = attribute; _numberPrefix = prefix; _numberSuffix = suffix; _numberStart = start; }
		public void SetActiveSpan(double startStation, double endStation) { _start = startStation; _end = endStation; }
		public void SetAlignToRoadHeight(int align) { }

		IEnumerable<double> Geometry(AxisData a)
		{
			if (_geometry == null) yield break;
			for (int i = 0; i + 2 < _geometry.Length; i += 3)
			{
				double off;
				yield return a.StationOf(_geometry[i], _geometry[i + 1], out off);
			}
		}

		static IEnumerable<double> Interval(double from, double to, double step)
		{
			if (step <= 0) yield break;
			for (double s = Math.Ceiling(from / step) * step; s <= to + 1e-9; s += step) yield return s;
		}

		public void UseAxisPoints() { _sources.Add(a => a.PointStations()); }
		public void UseAxisStations() { _sources.Add(a => Interval(a.StartStation, a.EndStation, 100)); }
		public void UseAxisInterval(double interval) { _sources.Add(a => Interval(a.StartStation, a.EndStation, interval)); }
		public void UseGeometryVertices() { _sources.Add(Geometry); }
		public void UseGeometryInterval(double interval) { _sources.Add(a => { var g = Geometry(a).ToList(); return g.Count == 0 ? g : Interval(g.Min(), g.Max(), interval); }); }
		public void UseGradientPoints() { _sources.Add(a => a.Heights.Select(h => h[0])); }
		public void UseQSects() { _sources.Add(a => D.Sects.Where(s => !s.IsLSect && !s.Erased && s.AxisIndex == a.Index).Select(s => s.QSStation)); }

		public int Go()
		{
			AxisData a = D.Axis(_axis);
			if (a == null || _block == null) return 0;
			var stations = _sources.SelectMany(f => f(a)).Where(s => s >= _start - 1e-9 && s <= _end + 1e-9).Distinct().OrderBy(s => s).ToList();
			for (int i = 0; i < stations.Count; i++)
			{
				double st = stations[i];
				double[] p = a.PointAt(st);
				double z = a.ZAt(st);
				BlockRefData r = Insert(p[0], p[1], z, i);
				foreach (object[] n in _numeric)
				{
					double v;
					switch ((int)n[0])
					{
						case 2: v = p[0]; break;
						case 3: v = p[1]; break;
						case 5: v = st; break;
						case 6: v = _offset1; break;
						default: v = z; break;
					}
					r.Attributes[(string)n[1]] = Format(v, (string)n[2], (string)n[3], (int)n[4]);
				}
			}
			return stations.Count;
		}
	}

	/// <summary>
	/// Labels of a polyline's segments: a block at each segment's middle with numeric attributes by
	/// type (2 2D length, 3 3D length, 4 slope as a ratio, 5 delta Z), numbering and special texts.
	/// </summary>
	public class Co123PolySegClass : LabelInserter, I123PolySeg
	{
		long _source;
		bool _turn;
		readonly Dictionary<string, string> _special = new Dictionary<string, string>();

		public override void Reset() { base.Reset(); _special.Clear(); }
		public void SetSource(int type, long objectId, int turn) { _source = objectId; _turn = turn != 0; }
		public void SetNumericAttr(int type, string attribute, string prefix, string suffix, int precision, int sign, double scale, double corrValue)
		{
			_numeric.Add(new object[] { type, attribute, prefix, suffix, precision, sign, scale, corrValue });
		}
		public void SetNumberingAttribute(string attribute, string prefix, string suffix, int start) { _numberAttr = attribute; _numberPrefix = prefix; _numberSuffix = suffix; _numberStart = start; }
		public void SetSpecialAttribute(string attribute, string text) { _special[attribute] = text; }

		public int Go()
		{
			List<double[]> pl;
			if (_block == null || !D.Polylines.TryGetValue(_source, out pl)) return 0;
			var pts = _turn ? Enumerable.Reverse(pl).ToList() : pl;
			for (int i = 1; i < pts.Count; i++)
			{
				double[] a = pts[i - 1], b = pts[i];
				double za = a.Length > 2 ? a[2] : 0, zb = b.Length > 2 ? b[2] : 0;
				double l2 = Math.Sqrt((b[0] - a[0]) * (b[0] - a[0]) + (b[1] - a[1]) * (b[1] - a[1]));
				double dz = zb - za;
				BlockRefData r = Insert((a[0] + b[0]) / 2, (a[1] + b[1]) / 2, (za + zb) / 2, i - 1);
				foreach (var kv in _special) r.Attributes[kv.Key] = kv.Value;
				foreach (object[] n in _numeric)
				{
					double v;
					switch ((int)n[0])
					{
						case 3: v = Math.Sqrt(l2 * l2 + dz * dz); break;
						case 4: v = l2 == 0 ? 0 : dz / l2; break;
						case 5: v = dz; break;
						default: v = l2; break;
					}
					// sign 0: without sign, 2: turned round; the scale (e.g. 100 for a slope in percent) and the correction
					if ((int)n[5] == 0) v = Math.Abs(v);
					if ((int)n[5] == 2) v = -v;
					v = v * (double)n[6] + (double)n[7];
					r.Attributes[(string)n[1]] = Format(v, (string)n[2], (string)n[3], (int)n[4]);
				}
			}
			return pts.Count - 1;
		}
	}

	public class Co123SectClass : Co123Sect
	{
		YardDrawing D { get { return Yard.Drawing; } }
		SectData S { get { return D.ActiveSect; } }

		void Activate(bool l, int index)
		{
			SectData s = D.FindSect(l, index);
			if (s != null) D.ActiveSect = s;
		}

		public void SetActiveLSect(int index) { Activate(true, index); }
		public void SetActiveQSect(int index) { Activate(false, index); }

		public void GetCurrentSectInfo(out short index, out int type)
		{
			index = (short)(S == null ? -1 : S.Index);
			type = S == null ? -1 : S.IsLSect ? 1 : 0;
		}

		public short index { get { return (short)S.Index; } }
		public string Description { get { return S.Description; } set { S.Description = value; } }
		public int SortIndex { get { return S.SortIndex; } }
		public string AssociatedAxisDescription { get { AxisData a = D.Axis(S.AxisIndex); return a == null ? "" : a.Description; } }
		public int AssociatedAxisIndex { get { return S.AxisIndex; } }
		public double QSStation { get { return S.QSStation; } }
		public double Curve { get { return S.Curve; } }
		public double ScaleValue { get { return S.ScaleValue; } set { S.ScaleValue = value; } }
		public double ScaleFactor { get { return S.ScaleFactor; } set { S.ScaleFactor = value; } }
		public double HeightFactor { get { return S.HeightFactor; } set { S.HeightFactor = value; } }
		public double RefHeight { get { return S.RefHeight; } set { S.RefHeight = value; } }
		public double EndStation { get { return S.EndStation; } }
		public double VisibleStartStation { get { return double.IsNaN(S.VisibleStart) ? S.StartStation : S.VisibleStart; } }
		public double VisibleEndStation { get { return double.IsNaN(S.VisibleEnd) ? S.EndStation : S.VisibleEnd; } }
		public void SetVisibilityMargins(double start, double end) { S.VisibleStart = start; S.VisibleEnd = end; }
		public double DescriptionLength { get { return S.DescriptionLength; } set { S.DescriptionLength = value; } }
		public double TailLength { get { return S.TailLength; } set { S.TailLength = value; } }
		public int HasAxisDescription { get { return S.HasAxisDescription; } set { S.HasAxisDescription = value; } }
		public double AxisDescriptionTextHeight { get { return S.AxisDescriptionTextHeight; } set { S.AxisDescriptionTextHeight = value; } }
		public int HasGradient { get { return S.HasGradient; } }
		public short PropDrawRules { get { return S.PropDrawRules; } set { S.PropDrawRules = value; } }
		public double PropRegularDistance { get { return S.PropRegularDistance; } set { S.PropRegularDistance = value; } }
		public string[] GetTerrains() { return S.Terrains.Select(t => t.Name).ToArray(); }

		public void SetTerrainDescription(string name, string description)
		{
			TerrainData t = S.Terrains.FirstOrDefault(x => x.Name == name);
			if (t != null) t.Description = description;
		}

		public short GetQSectLSectTerrainCount() { return (short)S.LSectTerrains.Count; }

		public void GetQSectLSectTerrain(short i, out short lsectIndex, out string terrainName, out string text,
			out string lsectText, out int draw, out short drawType, out double parameter)
		{
			LSectTerrainRef r = S.LSectTerrains[i];
			lsectIndex = r.LSectIndex; terrainName = r.TerrainName; text = r.Text;
			lsectText = r.LSectText; draw = r.Draw; drawType = r.DrawType; parameter = r.Parameter;
		}

		public string[] GetTableRows() { return S.Rows.Select(r => r.Name).ToArray(); }
		public short VisibleRowCount { get { return (short)S.Rows.Count(r => r.Draw != 0); } }

		/// <summary>Moves the row one place up (-1) or down (0) among all rows.</summary>
		public void MoveRow(string row, short down)
		{
			int i = S.Rows.FindIndex(r => r.Name == row);
			int j = down == 0 ? i + 1 : i - 1;
			if (i < 0 || j < 0 || j >= S.Rows.Count) return;
			RowData r0 = S.Rows[i];
			S.Rows[i] = S.Rows[j];
			S.Rows[j] = r0;
		}

		public int CanDuplicateRow(string row) { RowData r = S.Rows.FirstOrDefault(x => x.Name == row); return r != null && r.TypeInt != 0 ? 1 : 0; }

		public string DuplicateRow(string row)
		{
			RowData r = S.Rows.First(x => x.Name == row);
			int n = 1;
			while (S.Rows.Any(x => x.Name == row + "_" + n)) n++;
			var c = new RowData { Name = row + "_" + n, Description = r.Description, TypeInt = r.TypeInt, Draw = r.Draw, Height = r.Height, BaseTerrain = r.BaseTerrain, OtherTerrainForHeightDiff = r.OtherTerrainForHeightDiff, Reasons = (short[])r.Reasons.Clone() };
			S.Rows.Insert(S.Rows.IndexOf(r) + 1, c);
			return c.Name;
		}

		public void SetTableRowDraw(string row, short draw) { RowData r = S.Rows.FirstOrDefault(x => x.Name == row); if (r != null) r.Draw = draw; }
		public string[] GetAreaTypes() { return S.AreaTypes.ToArray(); }
		public string[] GetLengthTypes() { return S.LengthTypes.ToArray(); }
		public string[] GetAreas() { return S.Areas.Select(a => a.Name).ToArray(); }

		string NewName(string prefix, IEnumerable<string> names)
		{
			var used = new HashSet<string>(names);
			int n = 0;
			while (used.Contains(prefix + n)) n++;
			return prefix + n;
		}

		/// <summary>The picked polyline (the pick's first value is its id) becomes an area, closed when it ends where it starts.</summary>
		public string AddAreaFromDwg(IntPtr hwnd)
		{
			double[] p = D.Pick();
			List<double[]> pl;
			if (p == null || !D.Polylines.TryGetValue((long)p[0], out pl) || pl.Count < 2) return null;
			var a = new AreaData { Name = NewName("AREA_", S.Areas.Select(x => x.Name)), SourcePolyline = (long)p[0] };
			a.Closed = pl.Count > 2 && pl[0][0] == pl[pl.Count - 1][0] && pl[0][1] == pl[pl.Count - 1][1];
			a.Vertices = pl.Take(a.Closed ? pl.Count - 1 : pl.Count).Select(v => new[] { v[0], v[1] }).ToList();
			var calc = new AreaProofData { Vertices = a.Vertices, Closed = a.Closed };
			a.Value = a.Closed ? calc.Area : calc.Perimeter;
			a.AreaType = a.Closed ? (S.AreaTypes.FirstOrDefault() ?? "") : (S.LengthTypes.FirstOrDefault() ?? "");
			S.Areas.Add(a);
			return a.Name;
		}

		public void RemoveArea(string name) { S.Areas.RemoveAll(a => a.Name == name); }
		public string[] GetCustomProps() { return S.CustomProps.Select(p => p.Name).ToArray(); }

		public string AddCustomProp(double station)
		{
			int n = S.CustomProps.Count;
			while (S.CustomProps.Any(p => p.Name == "PROP_" + n)) n++;
			S.CustomProps.Add(new PropData { Name = "PROP_" + n, Station = station, Text = "" });
			return "PROP_" + n;
		}

		/// <summary>The pick's x in the section drawing gives the station (from the section's start, by its scale).</summary>
		public int PickStation(IntPtr hwnd, out double station)
		{
			double[] p = D.Pick();
			station = p == null ? 0 : S.StartStation + (p[0] - S.StartPosition[0]) / S.ScaleFactor;
			return p == null ? 0 : 1;
		}

		public void EraseCustomProp(string name) { S.CustomProps.RemoveAll(p => p.Name == name); }

		/// <summary>A new terrain from the picked polyline (the pick's first value is its id; x is the station, z the height); null when none is picked.</summary>
		public string AddTerrain(IntPtr hwnd)
		{
			double[] p = D.Pick();
			if (p == null || !D.Polylines.ContainsKey((long)p[0])) return null;
			return AddNewTerrainFromPolyline(((long)p[0]).ToString("X"), "Gelände", null);
		}

		string NewTerrain()
		{
			string name = NewName("TERR_", S.Terrains.Select(t => t.Name));
			S.Terrains.Add(new TerrainData { Name = name, Description = name });
			return name;
		}

		public void RemoveTerrain(string name) { S.Terrains.RemoveAll(t => t.Name == name); }

		/// <summary>The polyline (by its handle, hexadecimal) becomes a terrain: x is the station (of a polyline from the drawing: its length in plan), z the height; the number, when given, is its border line number.</summary>
		public string AddNewTerrainFromPolyline(string handle, string description, object number)
		{
			List<double[]> pl = D.Polyline(handle);
			if (pl == null) return null;
			string name = NewTerrain();
			TerrainData t = S.Terrains.Last();
			t.Description = description;
			t.BorderlineNumber = Convert.ToString(number);
			t.Vertices = pl.Select(v => new C123COMTerrainVertex { dX = v[0], dY = v[1], dZ = v.Length > 2 ? v[2] : 0, dStation = v.Length > 3 ? v[3] : v[0], bReal = 1, bValid = 1 }).ToList();
			return name;
		}

		public void Update() { S.Updates++; }
		public void BeginUpdate() { }
		public void EndUpdate() { if (S != null) S.Updates++; }
		public void ZoomExtents() { S.Zooms++; }

		public void Erase()
		{
			S.Erased = true;
			D.ActiveSect = D.Sects.FirstOrDefault(s => !s.Erased && s.IsLSect == S.IsLSect);
		}

		public int IsLSSelected() { return S != null && S.IsLSect ? 1 : 0; }
		public C123COMPoint3d GetStartPosition() { return new C123COMPoint3d { dX = S.StartPosition[0], dY = S.StartPosition[1], dZ = S.StartPosition[2] }; }

		public int CreateLS(string polylineHandle)
		{
			List<double[]> pl = D.Polyline(polylineHandle);
			if (pl == null || pl.Count < 2) return -1;
			SectData s = D.AddSect(true, "LS " + polylineHandle, -1, 0);
			s.StartStation = pl[0][pl[0].Length > 3 ? 3 : 0];
			s.EndStation = pl[pl.Count - 1][pl[0].Length > 3 ? 3 : 0];
			D.ActiveSect = s;
			return s.Index;
		}

		public string GetNetworkTerrain(int networkId) { string t; return S.NetworkTerrains.TryGetValue(networkId, out t) ? t : null; }
		public int[] GetAllNetworksIds() { return S.SewageRows.Keys.ToArray(); }
		public int[] GetAllNetworkLS(int networkId) { return D.Sects.Where(s => s.IsLSect && !s.Erased && s.SewageRows.ContainsKey(networkId)).Select(s => s.Index).ToArray(); }
		public int NumberOfSewageRows() { return S.SewageRows.Count; }

		public string CreateSewageRow(int networkId, string terrain)
		{
			string name = "SEWAGE_" + networkId;
			if (!S.Rows.Any(r => r.Name == name)) S.AddRow(name, "Abwasser " + networkId, 1, false);
			S.SewageRows[networkId] = name;
			S.NetworkTerrains[networkId] = terrain;
			return name;
		}

		public void DeleteSewageRow(int networkId)
		{
			string name;
			if (!S.SewageRows.TryGetValue(networkId, out name)) return;
			S.Rows.RemoveAll(r => r.Name == name);
			S.SewageRows.Remove(networkId);
			S.NetworkTerrains.Remove(networkId);
		}

		public string GetSewageRow(int networkId) { string r; return S.SewageRows.TryGetValue(networkId, out r) ? r : null; }
		public string GetNetworkDataForLS(int lsIndex) { SectData s = D.FindSect(true, lsIndex); return s == null ? null : s.NetworkData; }
		public void SetNetworkDataForLS(int lsIndex, string data) { SectData s = D.FindSect(true, lsIndex); if (s != null) s.NetworkData = data; }
	}

	public class Co123SectTerrainClass : Co123SectTerrain
	{
		YardDrawing D { get { return Yard.Drawing; } }
		TerrainData T { get { return D.ActiveTerrain; } }

		public void SetTerrain(string name) { D.ActiveTerrain = D.ActiveSect.Terrains.FirstOrDefault(t => t.Name == name); }
		public string Name { get { return T.Name; } }
		public string Description { get { return T.Description; } }
		public short VertexCount { get { return (short)T.Vertices.Count; } }
		public C123COMTerrainVertex this[short index] { get { return T.Vertices[index]; } set { T.Vertices[index] = value; } }

		public void UpdateVertex3d(short index, double x, double y, double z)
		{
			C123COMTerrainVertex v = T.Vertices[index];
			v.dX = x; v.dY = y; v.dZ = z;
			T.Vertices[index] = v;
		}

		public void RemoveVertex(short index) { T.Vertices.RemoveAt(index); }

		/// <summary>Inserts a vertex at the station (kept in station order); returns the station.</summary>
		public double InsertVertexStation(double x, double y, double z, double referenceStation)
		{
			var v = new C123COMTerrainVertex { dX = x, dY = y, dZ = z, dStation = referenceStation, bReal = 1, bValid = 1 };
			int i = T.Vertices.FindIndex(w => w.dStation > referenceStation);
			T.Vertices.Insert(i < 0 ? T.Vertices.Count : i, v);
			return referenceStation;
		}

		public string BorderlineNumber { get { return T.BorderlineNumber; } set { T.BorderlineNumber = value; } }
		public int Backwards { get { return T.Backwards; } set { T.Backwards = value; } }
		public int OwnStation { get { return T.OwnStation; } set { T.OwnStation = value; } }
		public double OwnStartStation { get { return T.OwnStartStation; } set { T.OwnStartStation = value; } }
		public int ThirdDimension { get { return T.ThirdDimension; } set { T.ThirdDimension = value; } }
		public int Sect2dBase { get { return T.Sect2dBase; } set { T.Sect2dBase = value; } }
		public int HasParallel { get { return T.HasParallel; } set { T.HasParallel = value; } }
		public double ParallelDistance { get { return T.ParallelDistance; } set { T.ParallelDistance = value; } }
		public string ParallelBorderlineNumber { get { return T.ParallelBorderlineNumber; } set { T.ParallelBorderlineNumber = value; } }
		public int DrawPropsAtVertices { get { return T.DrawPropsAtVertices; } set { T.DrawPropsAtVertices = value; } }

		/// <summary>Station of the vertex nearest to the point in plan.</summary>
		public double GetStationAt3d(ref C123COMPoint3d pt)
		{
			double x = pt.dX, y = pt.dY;
			return T.Vertices.OrderBy(v => (v.dX - x) * (v.dX - x) + (v.dY - y) * (v.dY - y)).Select(v => v.dStation).FirstOrDefault();
		}

		public double GetHeightAtStation(double station) { return AxisData.Interpolate(T.Vertices.Select(v => new[] { v.dStation, v.dZ }).ToList(), station); }
		public double GetHeightAtStationLS(double station) { return GetHeightAtStation(station); }
		public double GetStationAsLSStation(double station) { return station - D.ActiveSect.StartStation; }
		public double GetLSStationAsStation(double stationLS) { return stationLS + D.ActiveSect.StartStation; }

		public C123COMPoint3d GetPosition2dAtStation(double station)
		{
			SectData s = D.ActiveSect;
			return new C123COMPoint3d { dX = s.StartPosition[0] + (station - s.StartStation) * s.ScaleFactor, dY = s.StartPosition[1], dZ = 0 };
		}
	}

	public class Co123SectTableRowClass : Co123SectTableRow
	{
		YardDrawing D { get { return Yard.Drawing; } }
		RowData R { get { return D.ActiveRow; } }

		public void SetTableRow(string name) { D.ActiveRow = D.ActiveSect.Rows.FirstOrDefault(r => r.Name == name); }
		public string Name { get { return R.Name; } }
		public string Description { get { return R.Description; } set { R.Description = value; } }
		public int TypeInt { get { return R.TypeInt; } }
		public string BaseTerrain { get { return R.BaseTerrain; } set { R.BaseTerrain = value; } }
		public string OtherTerrainForHeightDiff { get { return R.OtherTerrainForHeightDiff; } set { R.OtherTerrainForHeightDiff = value; } }
		public short Draw { get { return R.Draw; } }
		public double Height { get { return R.Height; } set { R.Height = value; } }
		public short Precision { get { return R.Precision; } set { R.Precision = value; } }
		public short BorderStyle { get { return R.BorderStyle; } set { R.BorderStyle = value; } }

		public void GetReasons(out short r0, out short r1, out short r2, out short r3, out short r4, out short r5, out short r6, out short r7)
		{
			short[] r = R.Reasons;
			r0 = r[0]; r1 = r[1]; r2 = r[2]; r3 = r[3]; r4 = r[4]; r5 = r[5]; r6 = r[6]; r7 = r[7];
		}

		// The dialog sends only the enabled bit (16); which reasons are possible (1) stays the module's.
		public void SetReasons(short r0, short r1, short r2, short r3, short r4, short r5, short r6, short r7) { R.Reasons = new[] { r0, r1, r2, r3, r4, r5, r6, r7 }.Select((v, i) => (short)(v | R.Reasons[i] & 1)).ToArray(); }
		public void GetHeightDiffDetails(out short mode, out double value) { mode = R.HeightDiffMode; value = R.HeightDiffValue; }
		public void SetHeightDiffDetails(short mode, double value) { R.HeightDiffMode = mode; R.HeightDiffValue = value; }

		/// <summary>Rows lie below the section's start, drawn rows one under the other.</summary>
		public void GetDimensions(out C123COMPoint3d topLeft, out double width, out double height, out double textDistance)
		{
			SectData s = D.ActiveSect;
			double y = s.StartPosition[1];
			foreach (RowData r in s.Rows.Where(r => r.Draw != 0))
			{
				if (r == R) break;
				y -= r.Height;
			}
			topLeft = new C123COMPoint3d { dX = s.StartPosition[0] - s.DescriptionLength, dY = y, dZ = 0 };
			width = s.DescriptionLength + (s.EndStation - s.StartStation) * s.ScaleFactor + s.TailLength;
			height = R.Height;
			textDistance = s.DescriptionLength;
		}
	}

	public class Co123QSectAreaClass : I123QSectArea
	{
		YardDrawing D { get { return Yard.Drawing; } }
		AreaData A { get { return D.ActiveArea; } }

		public void SetActiveArea(string name) { D.ActiveArea = D.ActiveSect.Areas.FirstOrDefault(a => a.Name == name); }
		public string Name { get { return A.Name; } }
		public string AreaType { get { return A.AreaType; } set { A.AreaType = value; } }
		public int Closed { get { return A.Closed ? 1 : 0; } }
		public int Real { get { return A.Real ? 1 : 0; } }
		public double Value { get { return A.Value; } }
		public double CenterX { get { return A.CenterX; } }
		public short VertexCount { get { return (short)A.Vertices.Count; } }

		public void GetVertex(short index, out double x, out double y)
		{
			x = A.Vertices[index][0];
			y = A.Vertices[index][1];
		}

		void Recalculate()
		{
			var p = new AreaProofData { Vertices = A.Vertices, Closed = A.Closed };
			A.Value = A.Closed ? p.Area : p.Perimeter;
		}

		/// <summary>A new vertex after the given one, halfway to the next.</summary>
		public void InsertVertex(short afterIndex)
		{
			var v = A.Vertices;
			double[] p = v[afterIndex], q = afterIndex + 1 < v.Count ? v[afterIndex + 1] : A.Closed ? v[0] : p;
			v.Insert(afterIndex + 1, new[] { (p[0] + q[0]) / 2, (p[1] + q[1]) / 2 });
			Recalculate();
		}

		public void RemoveVertex(short index) { A.Vertices.RemoveAt(index); Recalculate(); }

		public int PickVertexPosition(IntPtr hwnd, short index)
		{
			double[] p = D.Pick();
			if (p == null) return 0;
			A.Vertices[index] = new[] { p[0], p[1] };
			Recalculate();
			return 1;
		}

		public int CanUpdateFromDwg() { return A.SourcePolyline != 0 && D.Polylines.ContainsKey(A.SourcePolyline) ? 1 : 0; }

		/// <summary>Takes the vertices of the area's polyline again and recomputes its value (area, or length for an open one).</summary>
		public void UpdateFromDwg()
		{
			List<double[]> pl = D.Polylines[A.SourcePolyline];
			A.Vertices = pl.Take(A.Closed && pl.Count > 2 && pl[0][0] == pl[pl.Count - 1][0] && pl[0][1] == pl[pl.Count - 1][1] ? pl.Count - 1 : pl.Count).Select(v => new[] { v[0], v[1] }).ToList();
			Recalculate();
		}
	}

	public class Co123SectPropClass : I123SectProp
	{
		PropData _prop;

		public void SetProp(string name) { _prop = Yard.Drawing.ActiveSect.CustomProps.FirstOrDefault(p => p.Name == name); }
		public double Station { get { return _prop.Station; } set { _prop.Station = value; } }
		public string Text { get { return _prop.Text; } set { _prop.Text = value; } }
		public string HeightRef { get { return _prop.HeightRef; } set { _prop.HeightRef = value; } }
		public double Height { get { return _prop.Height; } set { _prop.Height = value; } }
		public int DrawAtAxis { get { return _prop.DrawAtAxis; } set { _prop.DrawAtAxis = value; } }
	}

	public class Co123AxisDataClass : I123AxisData
	{
		YardDrawing D { get { return Yard.Drawing; } }
		AxisGroupData _group;

		public void SetActive(short index) { _group = D.AxisGroups.FirstOrDefault(g => g.Index == index); }
		public short[] GetAxes() { return D.AxisGroups.Select(g => g.Index).ToArray(); }
		public string GetAxisDescription(short index) { AxisGroupData g = D.AxisGroups.FirstOrDefault(x => x.Index == index); return g == null ? null : g.Description; }

		IEnumerable<SectData> Sects() { return D.Sects.Where(s => !s.IsLSect && !s.Erased && s.AxisIndex == _group.AxisIndex).OrderBy(s => s.QSStation); }
		public int[] GetQSects() { return Sects().Select(s => s.Index).ToArray(); }
		public string[] GetAreaTypeNames() { return _group.AreaTypes.Select(t => t.Name).ToArray(); }
		AreaTypeData Type(string name) { return _group.AreaTypes.FirstOrDefault(t => t.Name == name); }

		public void GetAreaType(string name, out string description, out int isArea, out string upper, out string lower, out string left, out string right)
		{
			AreaTypeData t = Type(name) ?? new AreaTypeData { Name = name };
			description = t.Description; isArea = t.IsArea ? 1 : 0; upper = t.Upper; lower = t.Lower; left = t.Left; right = t.Right;
		}

		/// <summary>Adds the type (old name empty or not known) or changes it; a new name renames it in the sections' areas too.</summary>
		public void SetAreaType(string oldName, string name, string description, string upper, string lower, string left, string right)
		{
			AreaTypeData t = Type(oldName ?? "");
			if (t == null)
				_group.AreaTypes.Add(t = new AreaTypeData());
			else if (t.Name != name)
				foreach (AreaData a in Sects().SelectMany(s => s.Areas).Where(a => a.AreaType == t.Name))
					a.AreaType = name;
			t.Name = name; t.Description = description; t.Upper = upper; t.Lower = lower; t.Left = left; t.Right = right;
		}

		public void RemoveAreaType(string name)
		{
			_group.AreaTypes.RemoveAll(t => t.Name == name);
			_group.NullQSects.RemoveAll(n => n.Value == name);
		}

		public void GetAreaTypeBilling(string name, out string accountPos, out int negative, out double lengthWidth)
		{
			AreaTypeData t = Type(name) ?? new AreaTypeData();
			accountPos = t.AccountPos; negative = t.Negative ? 1 : 0; lengthWidth = t.LengthWidth;
		}

		public void SetAreaTypeBilling(string name, string accountPos, int negative, double lengthWidth)
		{
			AreaTypeData t = Type(name);
			if (t == null) return;
			t.AccountPos = accountPos; t.Negative = negative != 0; t.LengthWidth = lengthWidth;
		}

		/// <summary>
		/// Quantity of the area type along the group's axis by Elling's method: over the cross
		/// sections that have it and the null sections (area 0) of the type, in station order,
		/// (A1 k1 + A2 k2) / 2 times their distance, k = 1 - ys / R in a curve of radius R.
		/// </summary>
		public double GetAreaTypeSum(string areaType)
		{
			var qs = Sects().Where(s => s.Areas.Any(a => a.AreaType == areaType))
				.Select(s =>
				{
					var l = s.Areas.Where(a => a.AreaType == areaType).ToList();
					double area = l.Sum(a => a.Value);
					double ys = area == 0 ? 0 : l.Sum(a => a.CenterX * a.Value) / area;
					return new { s.QSStation, Ak = area * (s.Curve == 0 ? 1 : 1 - ys / s.Curve) };
				})
				.Concat(_group.NullQSects.Where(n => n.Value == areaType).Select(n => new { QSStation = n.Key, Ak = 0.0 }))
				.OrderBy(x => x.QSStation).ToList();
			double sum = 0;
			for (int i = 1; i < qs.Count; i++)
				sum += (qs[i - 1].Ak + qs[i].Ak) / 2 * (qs[i].QSStation - qs[i - 1].QSStation);
			return sum;
		}

		public string[] GetAccountPositions() { return _group.AccountPositions.ToArray(); }
		public void AddAccountPosition(string posNr, string description) { _group.AccountPositions.Add(posNr + "|" + description); }

		public void SetAccountPosition(string oldPosNr, string posNr, string description)
		{
			int i = _group.AccountPositions.FindIndex(p => p.Split('|')[0] == oldPosNr);
			if (i < 0) return;
			_group.AccountPositions[i] = posNr + "|" + description;
			foreach (AreaTypeData t in _group.AreaTypes.Where(t => t.AccountPos == oldPosNr)) t.AccountPos = posNr;
		}

		public void RemoveAccountPosition(string posNr)
		{
			_group.AccountPositions.RemoveAll(p => p.Split('|')[0] == posNr);
			foreach (AreaTypeData t in _group.AreaTypes.Where(t => t.AccountPos == posNr)) t.AccountPos = "";
		}

		public string[] GetNullQSects() { return _group.NullQSects.Select(n => n.Key.ToString("R", CultureInfo.InvariantCulture) + "|" + n.Value).ToArray(); }

		public void AddNullQSect(double station, string areaType)
		{
			if (!_group.NullQSects.Any(n => n.Key == station && n.Value == areaType))
				_group.NullQSects.Add(new KeyValuePair<double, string>(station, areaType));
		}

		public void RemoveNullQSect(double station, string areaType) { _group.NullQSects.RemoveAll(n => Math.Abs(n.Key - station) < 0.0005 && n.Value == areaType); }
	}
}
