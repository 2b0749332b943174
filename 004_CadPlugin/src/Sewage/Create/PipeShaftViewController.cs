using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CadPlugin.Sewage.Create.Settings;
using CadPlugin.Sewage.Plannings;

namespace CadPlugin.Sewage.Create
{
	/// <summary>
	/// The planning dialog between the picks: it shows the segment's values, lets the shafts'
	/// and the pipe's settings be changed (DataViewStateManager says whether the segment is worked
	/// out again or its picked point dropped) and ends with what to do next.
	/// </summary>
	class PipeShaftViewController
	{
		readonly PipeShaftDataManager manager;
		readonly ViewData viewData;
		readonly WaterDirection direction;
		readonly PipeShaftView view = new PipeShaftView();
		/// <summary>
		/// One action per field, run only after the dialog closes with something other than Cancel.
		/// A cancelled dialog leaves the data untouched.
		/// </summary>
		readonly List<Action> apply = new List<Action>();
		/// <summary>
		/// Collects, over all applied changes, whether a recalculation is needed or the picked
		/// point has to be dropped.
		/// </summary>
		ActionsRequired actions;

		public static CloseReason RunDownstream(PipeShaftDataManager manager, ViewData viewData) => new PipeShaftViewController(manager, viewData, WaterDirection.Downstream).Run();
		public static CloseReason RunUpstream(PipeShaftDataManager manager, ViewData viewData) => new PipeShaftViewController(manager, viewData, WaterDirection.Upstream).Run();

		PipeShaftViewController(PipeShaftDataManager manager, ViewData viewData, WaterDirection direction)
		{
			this.manager = manager;
			this.viewData = viewData;
			this.direction = direction;
		}

		CloseReason Run()
		{
			var data = manager.Data;
			view.AddInfo(Summary(data));
			// Downstream keeps the start shaft fixed and upstream keeps the end shaft fixed.
			// isStart chooses between the start-shaft and end-shaft rules.
			AddShaft("Start shaft", (ShaftData)data.StartShaft, direction == WaterDirection.Downstream, true);
			AddShaft("End shaft", (ShaftData)data.EndShaft, direction == WaterDirection.Upstream, false);
			var pipe = data.Pipe;
			AddNumber("Pipe diameter", pipe.Diameter, v => pipe.Diameter = v, () => DataViewStateManager.PipeValueChanged(PipeFields.Diameter, data));
			// Slopes are stored as fractions and shown in percent, so 0.015 is shown as 1.5 and
			// read back as 1.5 / 100.
			AddNumber("Slope %", pipe.Slope * 100, v => pipe.Slope = v / 100, () => DataViewStateManager.PipeValueChanged(PipeFields.Slope, data));
			AddNumber("Min. slope %", pipe.MinSlope * 100, v => pipe.MinSlope = v / 100, () => DataViewStateManager.PipeValueChanged(PipeFields.MinSlope, data));
			AddCheck("Segments", pipe.SegmentsUsed, v => pipe.SegmentsUsed = v, () => DataViewStateManager.PipeValueChanged(PipeFields.SegmentsUsed, data));
			AddNumber("Segment length", pipe.SegmentLength, v => pipe.SegmentLength = v, () => DataViewStateManager.PipeValueChanged(PipeFields.SegmentLength, data));
			AddNumber("Start/end segment length", pipe.StartEndSegmentLength, v => pipe.StartEndSegmentLength = v, () => DataViewStateManager.PipeValueChanged(PipeFields.StartEndSegmentLength, data));
			// The label switches have no rules, so changing them never asks for a recalculation.
			AddCheck("Pipe labels", viewData.DrawPipeLabels, v => viewData.DrawPipeLabels = v, null);
			AddCheck("Start shaft labels", viewData.DrawStartShaftLabels, v => viewData.DrawStartShaftLabels = v, null);
			AddCheck("End shaft labels", viewData.DrawEndShaftLabels, v => viewData.DrawEndShaftLabels = v, null);
			view.AddButtons(manager.MovingPointSet);

			Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(view);
			var reason = view.Reason;
			if (reason != CloseReason.Cancel)
			{
				// All values are set before anything acts on the collected requirements.
				foreach (var a in apply)
					a();
				// Dropping the picked point wins, and no recalculation runs in that case.
				if (actions.CancelEndPoint)
					manager.CancelMovingPoint();
				else if (actions.Recalculate)
					manager.Recalculate();
			}
			// Drawing needs a picked point; without one the point is picked first.
			if (reason == CloseReason.Draw && !manager.MovingPointSet)
				reason = CloseReason.SelectEndPoint;
			// Reset on every run. It is set only when another point is to be picked while one
			// exists, and then holds the point being replaced: the end point downstream, the start
			// point upstream.
			viewData.CanceledPoint = null;
			if (reason == CloseReason.SelectEndPoint && manager.MovingPointSet)
				viewData.CanceledPoint = direction == WaterDirection.Downstream ? data.EndPoint : data.StartPoint;
			return reason;
		}

		static string Summary(IPipeShaftData data)
		{
			// Invariant culture with two decimals, so 12.3456 is shown as "12.35" whatever the
			// system locale.
			Func<double, string> f = d => d.ToString("0.00", CultureInfo.InvariantCulture);
			var pipe = data.Pipe;
			return "Pipe: length " + f(pipe.Length2d) + ", out " + f(pipe.StartPoint.Z) + ", in " + f(pipe.EndPoint.Z);
		}

		/// <summary>
		/// The fixed shaft's terrain and pipe depth can be set; the picked shaft's heights are
		/// worked out, its minimum depth can be set.
		/// </summary>
		void AddShaft(string name, ShaftData shaft, bool isFixed, bool isStart)
		{
			// A missing shaft adds no fields.
			if (shaft == null)
				return;
			var data = manager.Data;
			// Binds each field's rule call to the start or the end shaft.
			Func<ShaftFields, Func<ActionsRequired>> changed = field => () => isStart
				? DataViewStateManager.StartShaftValueChanged(field, data)
				: DataViewStateManager.EndShaftValueChanged(field, data);
			AddNumber(name + " diameter", shaft.Diameter, v => shaft.Diameter = v, changed(ShaftFields.Diameter));
			if (isFixed)
			{
				// Terrain and depth both move the pipe heights at once. If both are changed, the
				// second call sees both new values.
				AddNumber(name + " terrain", shaft.TerrainHeight, v => { shaft.TerrainHeight = v; PlacePipeOut(shaft); }, changed(ShaftFields.Terrain));
				AddNumber(name + " pipe depth", shaft.TerrainPipeOutDelta, v => { shaft.TerrainPipeOutDelta = v; PlacePipeOut(shaft); }, changed(ShaftFields.TerrainPipeOutDelta));
			}
			else
			{
				// Minimum depth changes go through the pipe rules, not the shaft rules.
				AddCheck(name + " min. depth used", shaft.MinPipeOutDeltaUsed, v => shaft.MinPipeOutDeltaUsed = v, () => DataViewStateManager.PipeValueChanged(PipeFields.MinDelta, data));
				AddNumber(name + " min. depth", shaft.MinPipeOutDelta, v => shaft.MinPipeOutDelta = v, () => DataViewStateManager.PipeValueChanged(PipeFields.MinDelta, data));
			}
		}

		static void PlacePipeOut(ShaftData shaft)
		{
			// For example, terrain 100 and depth 2.5 give pipe-out 97.5 before LimitPipeOut.
			// Pipe-in is pipe-out plus InnerDrop.
			shaft.PipeOutHeight = shaft.LimitPipeOut(shaft.TerrainHeight - shaft.TerrainPipeOutDelta);
			shaft.PipeInHeight = shaft.PipeOutHeight + shaft.InnerDrop;
		}

		/// <summary> A changed value is set, and what it requires is added up. </summary>
		void Changed(Func<ActionsRequired> rules)
		{
			// Without rules the value is still set, but nothing further is required.
			if (rules == null)
				return;
			var r = rules();
			actions.Recalculate |= r.Recalculate;
			actions.CancelEndPoint |= r.CancelEndPoint;
		}

		void AddNumber(string label, double value, Action<double> set, Func<ActionsRequired> rules)
		{
			var box = view.AddNumber(label, value.ToString("0.###", CultureInfo.InvariantCulture));
			apply.Add(() =>
			{
				double v;
				// Text that does not parse keeps the old value without a message. Only a value
				// that differs from the shown one is set.
				if (double.TryParse(box.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v) && v != value)
				{
					set(v);
					Changed(rules);
				}
			});
		}

		void AddCheck(string label, bool value, Action<bool> set, Func<ActionsRequired> rules)
		{
			var box = view.AddCheck(label, value);
			apply.Add(() =>
			{
				// Only boxes the user toggled are set.
				if (box.Checked != value)
				{
					set(box.Checked);
					Changed(rules);
				}
			});
		}
	}

	/// <summary>
	/// The planning dialog: a label and field per value, a check box per switch, and the buttons
	/// that close it.
	/// </summary>
	class PipeShaftView : Form
	{
		/// <summary>
		/// Top of the next row. Every row adds 26.
		/// </summary>
		int y = 10;
		/// <summary>
		/// Stays Cancel when the form is closed other than through one of the buttons, such as the
		/// title-bar close.
		/// </summary>
		public CloseReason Reason { get; private set; } = CloseReason.Cancel;

		public PipeShaftView()
		{
			Text = "Pipe planning";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			Width = 420;
		}

		public void AddInfo(string text)
		{
			Controls.Add(new Label() { Text = text, Location = new Point(10, y), Width = 390 });
			y += 26;
		}

		public TextBox AddNumber(string label, string value)
		{
			Controls.Add(new Label() { Text = label, Location = new Point(10, y + 3), Width = 220 });
			var box = new TextBox() { Text = value, Location = new Point(240, y), Width = 150 };
			Controls.Add(box);
			y += 26;
			return box;
		}

		public CheckBox AddCheck(string label, bool value)
		{
			var box = new CheckBox() { Text = label, Checked = value, Location = new Point(10, y), Width = 380 };
			Controls.Add(box);
			y += 26;
			return box;
		}

		public void AddButtons(bool pointSet)
		{
			var buttons = new[]
			{
				new KeyValuePair<string, CloseReason>("Select point", CloseReason.SelectEndPoint),
				new KeyValuePair<string, CloseReason>("Draw", CloseReason.Draw),
				new KeyValuePair<string, CloseReason>("Finish", CloseReason.Finish),
				new KeyValuePair<string, CloseReason>("Cancel", CloseReason.Cancel),
			};
			var x = 10;
			foreach (var b in buttons)
			{
				var reason = b.Value;
				var button = new Button() { Text = b.Key, Location = new Point(x, y + 10), Width = 90 };
				// Every button records its reason before closing. All buttons except Cancel close
				// with OK.
				button.Click += (s, e) => { Reason = reason; DialogResult = reason == CloseReason.Cancel ? DialogResult.Cancel : DialogResult.OK; Close(); };
				if (reason == CloseReason.Draw)
				{
					// Draw is disabled until a point is set. Run also turns Draw without a point
					// into SelectEndPoint.
					button.Enabled = pointSet;
					AcceptButton = button;
				}
				if (reason == CloseReason.Cancel)
					CancelButton = button;
				Controls.Add(button);
				x += 96;
			}
			// Height covers all rows plus the button row placed 10 below them.
			ClientSize = new Size(410, y + 50);
		}
	}
}
