using System;
using System.Windows.Forms;
using Interop.C123YardXRXLib;

namespace WELBEBEX
{
	/// <summary>
	/// The active road axis of the drawing, through the module's road-axis object: its data, its
	/// road widths and cross slopes left and right (vertices by station), and picks in the drawing
	/// (the form's window handed to the module).
	/// </summary>
	public class CRoadAxis
	{
		readonly I123RoadAxis _axis;

		public CRoadAxis(I123RoadAxis axis)
		{
			_axis = axis;
		}

		public string Description { get { return _axis.Description; } set { _axis.Description = value; } }
		public double StartStation { get { return _axis.StartStation; } set { _axis.StartStation = value; } }
		public double EndStation { get { return _axis.EndStation; } }
		public short Index { get { return _axis.Index; } }
		public int SortIndex { get { return _axis.SortIndex; } }
		public bool Draw2dEdges { get { return _axis.Draw2dEdges; } set { _axis.Draw2dEdges = value; } }
		public bool Draw3dEdges { get { return _axis.Draw3dEdges; } set { _axis.Draw3dEdges = value; } }
		public bool DrawGradientSpiders { get { return _axis.DrawGradientSpiders; } set { _axis.DrawGradientSpiders = value; } }
		public double CalcEdgeDistance { get { return _axis.CalcEdgeDistance; } }
		public ERoadCrossSlopeEditMode CrossSlopeEditMode { get { return _axis.CrossSlopeEditMode; } set { _axis.CrossSlopeEditMode = value; } }

		public void Update() { _axis.Update(); }
		public void ZoomExtents() { _axis.ZoomExtents(); }

		/// <summary>
		/// Module picks report success as a nonzero int. Reading form.Handle creates the window
		/// handle if the form has none yet, so the module always gets a valid owner window.
		/// </summary>
		static bool Picked(Form form, Func<IntPtr, int> pick)
		{
			return pick(form.Handle) != 0;
		}

		public bool PickStation(Form form, out double dStation)
		{
			// Lambdas cannot assign out parameters, so results are collected in locals and copied
			// out after the call.
			double st = 0;
			bool ok = Picked(form, h => _axis.PickStation(h, out st));
			dStation = st;
			return ok;
		}

		/// <summary>Station, offset (left negative), height and flags (1: offset, 2: height) of a picked point.</summary>
		public bool PickStation(Form form, out double dStation, out double dValue, out double dZ, out short iFlags,
			bool bLeft, bool bSearch, double dRefStation, double dSearchValue)
		{
			double st = 0, v = 0, z = 0;
			short f = 0;
			// The module takes the side as a short: 1 for left, 0 for right.
			bool ok = Picked(form, h => _axis.PickWidthStation(h, out st, out v, out z, out f, (short)(bLeft ? 1 : 0), dRefStation, dSearchValue));
			dStation = st; dValue = v; dZ = z; iFlags = f;
			return ok;
		}

		public bool PickCrossSlopeStation(Form form, out double dStation, out double dValue, out double dWidth, out short iFlags,
			bool bLeft, bool bSearch, double dRefStation, double dRefValue)
		{
			double st = 0, v = 0, w = 0;
			short f = 0;
			bool ok = Picked(form, h => _axis.PickCrossSlopeStation(h, out st, out v, out w, out f, (short)(bLeft ? 1 : 0), dRefStation, dRefValue));
			dStation = st; dValue = v; dWidth = w; iFlags = f;
			return ok;
		}

		public void GetVisibilityMargins(out double dStart, out double dEnd) { _axis.GetVisibilityMargins(out dStart, out dEnd); }
		public double GetZat(double dStation) { return _axis.GetZat(dStation); }

		public int CrossSlopeVertexCount(bool bLeft) { return _axis.CrossSlopeVertexCount(bLeft); }
		public bool GetCrossSlopeVertex(bool bLeft, short i, out double dStation, out double dValue) { return _axis.GetCrossSlopeVertex(bLeft, i, out dStation, out dValue); }
		public bool SetCrossSlopeVertex(bool bLeft, short i, double dStation, double dValue, out short iNewIndex) { return _axis.SetCrossSlopeVertex(bLeft, i, dStation, dValue, out iNewIndex); }
		public bool InsertCrossSlopeVertex(bool bLeft, double dStation, double dValue, out short iNewIndex) { return _axis.InsertCrossSlopeVertex(bLeft, dStation, dValue, out iNewIndex); }
		public bool RemoveCrossSlopeVertex(bool bLeft, short i) { return _axis.RemoveCrossSlopeVertex(bLeft, i); }
		public void SynchronizeCrossSlope(bool bFromLeft) { _axis.SynchronizeCrossSlope(bFromLeft); }

		public int RoadWidthVertexCount(bool bLeft) { return _axis.RoadWidthVertexCount(bLeft); }

		public bool GetRoadWidthVertex(bool bLeft, short i, out double dStation, out double dWidth, out ERoadWidthConnType eType, out bool bUserDefined)
		{
			int t;
			// The module returns the connection type as an int; the cast does no range check, so
			// an unknown value becomes an unnamed enum value.
			bool ok = _axis.GetRoadWidthVertex(bLeft, i, out dStation, out dWidth, out t, out bUserDefined);
			eType = (ERoadWidthConnType)t;
			return ok;
		}

		public void GetRoadWidthVertexError(bool bLeft, short i, out bool bError, out string sMsg) { _axis.GetRoadWidthVertexError(bLeft, i, out bError, out sMsg); }
		public bool SetRoadWidthVertex(bool bLeft, short i, double dStation, double dWidth, ERoadWidthConnType eType, out short iNewIndex) { return _axis.SetRoadWidthVertex(bLeft, i, dStation, dWidth, (int)eType, out iNewIndex); }
		public bool InsertRoadWidthVertex(bool bLeft, double dStation, double dWidth, ERoadWidthConnType eType, out short iNewIndex) { return _axis.InsertRoadWidthVertex(bLeft, dStation, dWidth, (int)eType, out iNewIndex); }
		public bool RemoveRoadWidthVertex(bool bLeft, short i) { return _axis.RemoveRoadWidthVertex(bLeft, i); }
		public double GetRoadWidthAt(bool bLeft, double dStation) { return _axis.GetRoadWidthAt(bLeft, dStation); }

		/// <summary>
		/// Maps the module's bool result to the nonzero-int convention Picked expects.
		/// </summary>
		public bool AddRoadWidthPolyline(Form form, bool bLeft) { return Picked(form, h => _axis.AddRoadWidthPolyline(h, bLeft) ? 1 : 0); }
		/// <summary>
		/// The lambda returns 1 only to fit Picked, which supplies the window handle; the result is
		/// not used.
		/// </summary>
		public void AddCrossSlopeWedges(Form form) { Picked(form, h => { _axis.AddCrossSlopeWedges(h); return 1; }); }
		public void EraseCrossSlopeWedges(Form form) { _axis.EraseCrossSlopeWedges(form.Handle); }
		public void MoveGradientSpiders(Form form) { Picked(form, h => { _axis.MoveGradientSpiders(h); return 1; }); }

		/// <summary>
		/// Fills the items with the drawing's axes (in sort order) and returns the index of the item of
		/// the active axis (else 0, -1 with no axis). Activates each axis in turn, then the active one again.
		/// </summary>
		public static int FillCollection(ComManager pComMgr, ComboBox.ObjectCollection items)
		{
			items.Clear();
			// Read before the loop changes the active axis, so it can be restored at the end.
			CRoadAxis active = pComMgr.GetActiveAxis();
			short activeIndex = active == null ? (short)-1 : active.Index;
			var list = new System.Collections.Generic.List<CAxesListItem>();
			foreach (int i in pComMgr.AxisIndices)
			{
				// Each axis is made active to get its wrapper, which changes the drawing's active
				// axis until the restore below.
				CRoadAxis a = pComMgr.SetActiveAxis((short)i);
				list.Add(new CAxesListItem((short)i, a.SortIndex, a.Description));
			}
			// List.Sort is not stable: axes with equal SortIndex may appear in any order.
			list.Sort((x, y) => x.SortIndex.CompareTo(y.SortIndex));
			// The first item is selected when the active axis is not listed; -1 only when there
			// are no axes.
			int sel = list.Count > 0 ? 0 : -1;
			foreach (CAxesListItem item in list)
			{
				int n = items.Add(item);
				// Add returns the new item's position, which equals its place in the sorted list
				// because the items were cleared first.
				if (item.AxisDataIndex == activeIndex) sel = n;
			}
			// With no axis active before, nothing is restored and the last axis of the loop stays
			// active.
			if (activeIndex >= 0) pComMgr.SetActiveAxis(activeIndex);
			return sel;
		}
	}
}
