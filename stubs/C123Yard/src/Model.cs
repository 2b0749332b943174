// The stand-in's drawing: what the native C123Yard module keeps for the open drawing (road axes,
// surfaces, area proofs, sections with terrains, table rows, areas and properties, axis data),
// plus the blocks, layers, polylines and the labels and lines it inserts. The module's part (an
// example program, a test) creates these objects; the interop objects read and change them.
using System;
using System.Collections.Generic;
using System.Linq;
using Interop.C123YardXRXLib;

namespace C123Yard
{
	public static class Yard
	{
		/// <summary>The open drawing, shared by every interop object.</summary>
		public static YardDrawing Drawing = new YardDrawing();
	}

	public class YardDrawing
	{
		public List<AxisData> Axes = new List<AxisData>();
		public List<string> Surfaces = new List<string>();
		public List<AreaProofData> AreaProofs = new List<AreaProofData>();
		public List<SectData> Sects = new List<SectData>();
		public List<AxisGroupData> AxisGroups = new List<AxisGroupData>();
		public Dictionary<string, List<string>> Blocks = new Dictionary<string, List<string>>();
		public List<string> Layers = new List<string> { "0" };
		public List<string> Linetypes = new List<string> { "Continuous" };
		public Dictionary<long, List<double[]>> Polylines = new Dictionary<long, List<double[]>>();
		public List<BlockRefData> BlockRefs = new List<BlockRefData>();
		public List<LineData> Lines = new List<LineData>();
		public List<string> Messages = new List<string>();
		public List<short> HelpTopics = new List<short>();
		/// <summary>Answers to picks in the drawing, in order (x, y[, z]); none left cancels the pick.</summary>
		public Queue<double[]> Picks = new Queue<double[]>();
		public short CurrentAxis = -1;
		public short CurrentAreaProof = -1;
		public SectData ActiveSect;
		public TerrainData ActiveTerrain;
		public RowData ActiveRow;
		public AreaData ActiveArea;

		public double[] Pick()
		{
			return Picks.Count > 0 ? Picks.Dequeue() : null;
		}

		/// <summary>
		/// The polyline by its handle (hexadecimal): from memory, else the curve of that handle in the
		/// host's active drawing, its vertices as x, y, z and their station (the length along it in
		/// plan); null when neither has it.
		/// </summary>
		public List<double[]> Polyline(string handle)
		{
			List<double[]> pl;
			long h = Convert.ToInt64(handle, 16);
			if (Polylines.TryGetValue(h, out pl)) return pl;
			var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			if (doc == null) return null;
			using (var tr = doc.Database.TransactionManager.StartTransaction())
			{
				Autodesk.AutoCAD.DatabaseServices.Curve c;
				try { c = tr.GetObject(doc.Database.GetObjectId(new Autodesk.AutoCAD.DatabaseServices.Handle(h)), Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Curve; }
				catch (Autodesk.AutoCAD.Runtime.Exception) { return null; }
				if (c == null) return null;
				pl = new List<double[]>();
				double station = 0;
				for (int i = 0; i <= (int)c.EndParam; i++)
				{
					var p = c.GetPointAtParameter(i);
					if (pl.Count > 0) station += Math.Sqrt((p.X - pl[pl.Count - 1][0]) * (p.X - pl[pl.Count - 1][0]) + (p.Y - pl[pl.Count - 1][1]) * (p.Y - pl[pl.Count - 1][1]));
					pl.Add(new[] { p.X, p.Y, p.Z, station });
				}
				return pl;
			}
		}

		public AxisData AddAxis(string description, double startStation, params double[] xyPairs)
		{
			var a = new AxisData { Index = (short)Axes.Count, SortIndex = Axes.Count, Description = description, StartStation = startStation };
			for (int i = 0; i + 1 < xyPairs.Length; i += 2)
				a.Points.Add(new[] { xyPairs[i], xyPairs[i + 1] });
			Axes.Add(a);
			return a;
		}

		public AreaProofData AddAreaProof(string description, params double[] xyPairs)
		{
			var a = new AreaProofData { Index = (short)AreaProofs.Count, SortIndex = AreaProofs.Count, Description = description };
			for (int i = 0; i + 1 < xyPairs.Length; i += 2)
				a.Vertices.Add(new[] { xyPairs[i], xyPairs[i + 1] });
			AreaProofs.Add(a);
			return a;
		}

		public SectData AddSect(bool longitudinal, string description, int axisIndex, double station)
		{
			var s = new SectData { IsLSect = longitudinal, Index = Sects.Count(x => x.IsLSect == longitudinal), Description = description, AxisIndex = axisIndex, QSStation = station };
			s.SortIndex = s.Index;
			Sects.Add(s);
			if (ActiveSect == null)
				ActiveSect = s;
			return s;
		}

		public SectData FindSect(bool longitudinal, int index)
		{
			return Sects.FirstOrDefault(s => s.IsLSect == longitudinal && s.Index == index);
		}

		public AxisData Axis(int index)
		{
			return Axes.FirstOrDefault(a => a.Index == index);
		}
	}

	public class AxisData
	{
		public short Index;
		public int SortIndex;
		public string Description;
		public double StartStation;
		public bool Erased;
		public bool Draw2dEdges, Draw3dEdges, DrawGradientSpiders;
		public double CalcEdgeDistance = 3;
		public ERoadCrossSlopeEditMode CrossSlopeEditMode;
		public double VisibleStart = double.NaN, VisibleEnd = double.NaN;
		/// <summary>Plan polyline of the axis (x, y).</summary>
		public List<double[]> Points = new List<double[]>();
		/// <summary>Gradient: (station, height), sorted by station.</summary>
		public List<double[]> Heights = new List<double[]>();
		/// <summary>Road widths left [0] and right [1]: (station, width, connection type).</summary>
		public List<double[]>[] Widths = { new List<double[]>(), new List<double[]>() };
		/// <summary>Cross slopes left [0] and right [1]: (station, slope).</summary>
		public List<double[]>[] Slopes = { new List<double[]>(), new List<double[]>() };
		public int Wedges;
		public int SpiderMoves;
		public int Updates;

		public double Length
		{
			get
			{
				double l = 0;
				for (int i = 1; i < Points.Count; i++)
					l += Dist(Points[i - 1], Points[i]);
				return l;
			}
		}

		public double EndStation { get { return StartStation + Length; } }

		static double Dist(double[] a, double[] b)
		{
			return Math.Sqrt((b[0] - a[0]) * (b[0] - a[0]) + (b[1] - a[1]) * (b[1] - a[1]));
		}

		/// <summary>Station of the point's foot on the axis and its distance (left positive).</summary>
		public double StationOf(double x, double y, out double offset)
		{
			double best = double.MaxValue, station = StartStation, run = StartStation;
			offset = 0;
			for (int i = 1; i < Points.Count; i++)
			{
				double[] a = Points[i - 1], b = Points[i];
				double len = Dist(a, b);
				if (len == 0) continue;
				double ux = (b[0] - a[0]) / len, uy = (b[1] - a[1]) / len;
				double t = Math.Max(0, Math.Min(len, (x - a[0]) * ux + (y - a[1]) * uy));
				double fx = a[0] + ux * t, fy = a[1] + uy * t;
				double d = Math.Sqrt((x - fx) * (x - fx) + (y - fy) * (y - fy));
				if (d < best)
				{
					best = d;
					station = run + t;
					offset = ux * (y - a[1]) - uy * (x - a[0]);
				}
				run += len;
			}
			return station;
		}

		public double[] PointAt(double station)
		{
			double run = StartStation;
			for (int i = 1; i < Points.Count; i++)
			{
				double len = Dist(Points[i - 1], Points[i]);
				if (station <= run + len || i == Points.Count - 1)
				{
					double t = len == 0 ? 0 : (station - run) / len;
					return new[] { Points[i - 1][0] + (Points[i][0] - Points[i - 1][0]) * t, Points[i - 1][1] + (Points[i][1] - Points[i - 1][1]) * t };
				}
				run += len;
			}
			return Points.Count > 0 ? Points[0] : new[] { 0.0, 0.0 };
		}

		public static double Interpolate(List<double[]> values, double station)
		{
			if (values.Count == 0) return 0;
			if (station <= values[0][0]) return values[0][1];
			for (int i = 1; i < values.Count; i++)
				if (station <= values[i][0])
				{
					double[] a = values[i - 1], b = values[i];
					return b[0] == a[0] ? b[1] : a[1] + (b[1] - a[1]) * (station - a[0]) / (b[0] - a[0]);
				}
			return values[values.Count - 1][1];
		}

		public double ZAt(double station) { return Interpolate(Heights, station); }

		public List<double> PointStations()
		{
			var l = new List<double>();
			double run = StartStation;
			l.Add(run);
			for (int i = 1; i < Points.Count; i++)
				l.Add(run += Dist(Points[i - 1], Points[i]));
			return l;
		}
	}

	public class AreaProofData
	{
		public short Index;
		public int SortIndex;
		public string Description;
		public bool Erased;
		public bool Closed = true;
		public bool DrawAreaValue = true, DrawCenterOfGravity, DrawDescription = true, DrawFrame, DrawOrigin, DrawPerimeterValue, DrawTable, DrawVertices;
		public string FrameWidth = "0";
		public short AreaValueDecimals = 2, PerimeterValueDecimals = 2, VertexDecimals = 3;
		public string AreaValuePrefix = "", AreaValueSuffix = "", PerimeterValuePrefix = "", PerimeterValueSuffix = "";
		public int StartIndex = 1;
		/// <summary>Vertex the numbering starts at (picked); vertices are numbered from there on.</summary>
		public int StartIndexOffset;
		public double[] Origin;
		public double[] FramePosition;
		public List<double[]> Vertices = new List<double[]>();
		public int Updates;

		public double Area
		{
			get
			{
				double a = 0;
				for (int i = 0; i < Vertices.Count; i++)
				{
					double[] p = Vertices[i], q = Vertices[(i + 1) % Vertices.Count];
					a += p[0] * q[1] - q[0] * p[1];
				}
				return Math.Abs(a) / 2;
			}
		}

		public double Perimeter
		{
			get
			{
				double l = 0;
				int n = Closed ? Vertices.Count : Vertices.Count - 1;
				for (int i = 0; i < n; i++)
				{
					double[] p = Vertices[i], q = Vertices[(i + 1) % Vertices.Count];
					l += Math.Sqrt((q[0] - p[0]) * (q[0] - p[0]) + (q[1] - p[1]) * (q[1] - p[1]));
				}
				return l;
			}
		}
	}

	public class SectData
	{
		public bool IsLSect;
		public int Index;
		public int SortIndex;
		public string Description;
		public bool Erased;
		public int AxisIndex = -1;
		public double QSStation, Curve, ScaleValue = 100, ScaleFactor = 1, HeightFactor = 1, RefHeight;
		public double StartStation, EndStation = 100;
		public double VisibleStart = double.NaN, VisibleEnd = double.NaN;
		public double DescriptionLength = 2, TailLength = 1, AxisDescriptionTextHeight = 0.25;
		public int HasAxisDescription, HasGradient;
		public short PropDrawRules;
		public double PropRegularDistance = 10;
		public double[] StartPosition = { 0, 0, 0 };
		public List<TerrainData> Terrains = new List<TerrainData>();
		public List<RowData> Rows = new List<RowData>();
		public List<AreaData> Areas = new List<AreaData>();
		public List<PropData> CustomProps = new List<PropData>();
		public List<string> AreaTypes = new List<string>();
		public List<string> LengthTypes = new List<string>();
		/// <summary>Terrains of longitudinal sections shown in this cross section.</summary>
		public List<LSectTerrainRef> LSectTerrains = new List<LSectTerrainRef>();
		public Dictionary<int, string> SewageRows = new Dictionary<int, string>();
		public Dictionary<int, string> NetworkTerrains = new Dictionary<int, string>();
		public string NetworkData;
		public int Updates, Zooms;

		public TerrainData AddTerrain(string name, string description, params double[] stationHeightPairs)
		{
			var t = new TerrainData { Name = name, Description = description };
			for (int i = 0; i + 1 < stationHeightPairs.Length; i += 2)
				t.Vertices.Add(new C123COMTerrainVertex { dStation = stationHeightPairs[i], dX = stationHeightPairs[i], dZ = stationHeightPairs[i + 1], bReal = 1, bValid = 1 });
			Terrains.Add(t);
			return t;
		}

		public RowData AddRow(string name, string description, int type, bool draw)
		{
			var r = new RowData { Name = name, Description = description, TypeInt = type, Draw = (short)(draw ? 1 : 0) };
			Rows.Add(r);
			return r;
		}

		public AreaData AddArea(string name, string type, double value, params double[] xyPairs)
		{
			var a = new AreaData { Name = name, AreaType = type, Value = value };
			for (int i = 0; i + 1 < xyPairs.Length; i += 2)
				a.Vertices.Add(new[] { xyPairs[i], xyPairs[i + 1] });
			Areas.Add(a);
			return a;
		}
	}

	/// <summary>A terrain of a longitudinal section (index -1: of the cross section itself) shown in a cross section.</summary>
	public class LSectTerrainRef
	{
		public short LSectIndex;
		public string TerrainName, Text, LSectText;
		public int Draw;
		public short DrawType;
		public double Parameter;
	}

	public class TerrainData
	{
		public string Name, Description, BorderlineNumber = "";
		public int Backwards, OwnStation, ThirdDimension, Sect2dBase, HasParallel, DrawPropsAtVertices;
		public double OwnStartStation, ParallelDistance;
		public string ParallelBorderlineNumber = "";
		public List<C123COMTerrainVertex> Vertices = new List<C123COMTerrainVertex>();
	}

	public class RowData
	{
		public string Name, Description, BaseTerrain = "", OtherTerrainForHeightDiff = "";
		public int TypeInt;
		public short Draw;
		public double Height = 1;
		public short Precision = 2, BorderStyle;
		public short[] Reasons = new short[8];
		public short HeightDiffMode;
		public double HeightDiffValue;
	}

	public class AreaData
	{
		public string Name, AreaType;
		public double Value;
		public bool Closed = true;
		public bool Real = true;

		/// <summary>Distance of the area's centre of gravity from the axis (x of the vertices' centroid).</summary>
		public double CenterX
		{
			get
			{
				double a = 0, cx = 0;
				for (int i = 0; i < Vertices.Count; i++)
				{
					double[] p = Vertices[i], q = Vertices[(i + 1) % Vertices.Count];
					double c = p[0] * q[1] - q[0] * p[1];
					a += c;
					cx += (p[0] + q[0]) * c;
				}
				return a == 0 ? 0 : cx / (3 * a);
			}
		}
		public List<double[]> Vertices = new List<double[]>();
		/// <summary>Polyline handle in the drawing the area was taken from (UpdateFromDwg).</summary>
		public long SourcePolyline;
	}

	public class PropData
	{
		public string Name, Text, HeightRef = "*GRADIENT";
		public double Station, Height;
		public int DrawAtAxis;
	}

	/// <summary>Quantities of one axis group: its area types, billing positions ("nr|description"), null sections.</summary>
	public class AxisGroupData
	{
		public short Index;
		public string Description;
		public int AxisIndex;
		public List<AreaTypeData> AreaTypes = new List<AreaTypeData>();
		public List<string> AccountPositions = new List<string>();
		/// <summary>Null sections: station and area type.</summary>
		public List<KeyValuePair<double, string>> NullQSects = new List<KeyValuePair<double, string>>();
	}

	/// <summary>An area type (REB 21.013): bounding terrains, billing position, sign, width for lengths.</summary>
	public class AreaTypeData
	{
		public string Name, Description = "", Upper = "", Lower = "", Left = "", Right = "", AccountPos = "";
		public bool IsArea = true, Negative;
		public double LengthWidth;
	}

	public class BlockRefData
	{
		public string Block;
		public double X, Y, Z, Rotation;
		public Dictionary<string, string> Attributes = new Dictionary<string, string>();
	}

	public class LineData
	{
		public short Kind;
		public string Layer, Linetype;
		public List<double[]> Points = new List<double[]>();
	}
}
