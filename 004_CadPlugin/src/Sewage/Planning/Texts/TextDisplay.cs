using System;
using System.Collections.Generic;
using System.Drawing;
using CadPlugin.Sewage.Create.Settings;
using CadPlugin.Sewage.Plannings.Texts.Pipes;
using CadPlugin.Sewage.Plannings.Texts.Shafts;

namespace CadPlugin.Sewage.Plannings
{
	/// <summary>
	/// What a label is written from: a shaft, a pipe, or both (the pipe and its end shaft).
	/// </summary>
	class DisplaySelectedData
	{
		public IShaftData ShaftData { get; set; }
		public PipeData PipeData { get; set; }

		public static DisplaySelectedData CreateWithEndShaft(PipeShaftDataManager mgr)
		{
			return new DisplaySelectedData() { ShaftData = mgr.Data.EndShaft, PipeData = mgr.Data.Pipe };
		}
	}

	/// <summary>
	/// One label line: shown or not, drawn into the drawing at the end or only while jigging, its
	/// size and colour; the text comes from the data it is given.
	/// </summary>
	abstract class TextDisplaySingle
	{
		public string Name { get; }
		public bool Visible { get; set; } = true;
		public bool DrawAsFinal { get; set; } = true;
		public double TextSize { get; set; } = 0.5;
		public Color TextColor { get; set; } = Color.Black;

		protected TextDisplaySingle(string name)
		{
			Name = name;
		}

		/// <summary> Shown, and the data it is written from is there. </summary>
		public bool TextExists(DisplaySelectedData data) => Visible && HasData(data);
		protected abstract bool HasData(DisplaySelectedData data);
		public abstract string GetText(DisplaySelectedData data);

		protected static string Format(double d) => d.ToStringInvariant(2, false);
	}

	abstract class ShaftText : TextDisplaySingle
	{
		readonly Func<IShaftData, double> value;
		protected ShaftText(string name, Func<IShaftData, double> value) : base(name) { this.value = value; }
		protected override bool HasData(DisplaySelectedData data) => data.ShaftData != null;
		public override string GetText(DisplaySelectedData data) => Name + "=" + Format(value(data.ShaftData));
	}

	abstract class PipeText : TextDisplaySingle
	{
		protected PipeText(string name) : base(name) { }
		protected override bool HasData(DisplaySelectedData data) => data.PipeData != null;
	}

	/// <summary>
	/// The labels of a shaft and of a pipe, each in the order they are written.
	/// </summary>
	class TextDisplayOrdered
	{
		public List<TextDisplaySingle> ShaftDisplayOrder { get; } = new List<TextDisplaySingle>()
		{
			new Cover(), new Terrain(), new ShaftPipeIn(), new ShaftPipeOut(), new Bottom(),
		};

		public List<TextDisplaySingle> PipeDisplayOrder { get; } = new List<TextDisplaySingle>()
		{
			new Diameter(), new Length(), new Slope(), new PipeOut(), new PipeIn(),
		};
	}
}

namespace CadPlugin.Sewage.Plannings.Texts.Shafts
{
	class Cover : ShaftText { public Cover() : base("DH", s => s.CoverHeight) { } }
	class Terrain : ShaftText { public Terrain() : base("GH", s => s.TerrainHeight) { } }
	class ShaftPipeIn : ShaftText { public ShaftPipeIn() : base("EH", s => s.PipeInHeight) { } }
	class ShaftPipeOut : ShaftText { public ShaftPipeOut() : base("SH", s => s.PipeOutHeight) { } }
	class Bottom : ShaftText { public Bottom() : base("BH", s => s.BottomHeight) { } }
}

namespace CadPlugin.Sewage.Plannings.Texts.Pipes
{
	/// <summary> Nominal width in millimetres, e.g. DN 300. </summary>
	class Diameter : PipeText
	{
		public Diameter() : base("DN") { }
		public override string GetText(DisplaySelectedData data) => Name + " " + Math.Round(data.PipeData.Diameter * 1000).ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	class Length : PipeText
	{
		public Length() : base("L") { }
		public override string GetText(DisplaySelectedData data) => Name + "=" + Format(data.PipeData.Length2d) + " m";
	}

	/// <summary> The slope the pipe's ends give, in percent. </summary>
	class Slope : PipeText
	{
		public Slope() : base("I") { }
		public override string GetText(DisplaySelectedData data)
		{
			var length = data.PipeData.Length2d;
			var slope = length > 0 ? (data.PipeData.StartPoint.Z - data.PipeData.EndPoint.Z) / length * 100 : 0;
			return Name + "=" + Format(slope) + " %";
		}
	}

	/// <summary> Height where the pipe leaves the upper shaft, written at the pipe's start. </summary>
	class PipeOut : PipeText
	{
		public PipeOut() : base("SA") { }
		public override string GetText(DisplaySelectedData data) => Name + "=" + Format(data.PipeData.StartPoint.Z);
	}

	/// <summary> Height where the pipe comes into the lower shaft, written at the pipe's end. </summary>
	class PipeIn : PipeText
	{
		public PipeIn() : base("SE") { }
		public override string GetText(DisplaySelectedData data) => Name + "=" + Format(data.PipeData.EndPoint.Z);
	}
}
