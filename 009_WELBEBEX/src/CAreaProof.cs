using System.Globalization;
using Interop.C123YardXRXLib;

namespace WELBEBEX
{
	/// <summary>
	/// The active area proof ("Flächennachweis") of the drawing, through the module's area-proof
	/// object IAreaProof: its settings, vertices, picks in the drawing and the text export.
	/// </summary>
	public class CAreaProof
	{
		/// <summary>
		/// Public, so callers can reach module members not wrapped here; the reference is fixed at
		/// construction.
		/// </summary>
		public readonly I123AreaProof IAreaProof;

		public CAreaProof(I123AreaProof areaProof)
		{
			IAreaProof = areaProof;
		}

		public string Description { get { return IAreaProof.Description; } set { IAreaProof.Description = value; } }
		public short Index { get { return IAreaProof.Index; } }
		public int SortIndex { get { return IAreaProof.SortIndex; } }
		public bool Closed { get { return IAreaProof.Closed; } set { IAreaProof.Closed = value; } }
		public bool DrawAreaValue { get { return IAreaProof.DrawAreaValue; } set { IAreaProof.DrawAreaValue = value; } }
		public bool DrawCenterOfGravity { get { return IAreaProof.DrawCenterOfGravity; } set { IAreaProof.DrawCenterOfGravity = value; } }
		public bool DrawDescription { get { return IAreaProof.DrawDescription; } set { IAreaProof.DrawDescription = value; } }
		public bool DrawFrame { get { return IAreaProof.DrawFrame; } set { IAreaProof.DrawFrame = value; } }
		public bool DrawOrigin { get { return IAreaProof.DrawOrigin; } set { IAreaProof.DrawOrigin = value; } }
		public bool DrawPerimeterValue { get { return IAreaProof.DrawPerimeterValue; } set { IAreaProof.DrawPerimeterValue = value; } }
		public bool DrawTable { get { return IAreaProof.DrawTable; } set { IAreaProof.DrawTable = value; } }
		public bool DrawVertices { get { return IAreaProof.DrawVertices; } set { IAreaProof.DrawVertices = value; } }
		public string FrameWidth { get { return IAreaProof.FrameWidth; } set { IAreaProof.FrameWidth = value; } }
		/// <summary>
		/// The module keeps the decimals as a short; values outside the short range wrap in the
		/// unchecked cast.
		/// </summary>
		public int AreaValueDecimals { get { return IAreaProof.AreaValueDecimals; } set { IAreaProof.AreaValueDecimals = (short)value; } }
		public int PerimeterValueDecimals { get { return IAreaProof.PerimeterValueDecimals; } set { IAreaProof.PerimeterValueDecimals = (short)value; } }
		public int VertexDecimals { get { return IAreaProof.VertexDecimals; } set { IAreaProof.VertexDecimals = (short)value; } }

		public string AreaValueString()
		{
			// No format provider is passed, so the decimal separator follows the current culture
			// of the user.
			return IAreaProof.AreaValue.ToString(ComManager.GetFloatingMaskFromDecimals(IAreaProof.AreaValueDecimals));
		}

		public string PerimeterValueString()
		{
			return IAreaProof.PerimeterValue.ToString(ComManager.GetFloatingMaskFromDecimals(IAreaProof.PerimeterValueDecimals));
		}

		public void AddVertex(int iAfterIndex) { IAreaProof.AddVertex(iAfterIndex); }
		public bool GetVertex(int i, out double x, out double y) { return IAreaProof.GetVertex(i, out x, out y); }
		public void RemoveVertex(int i) { IAreaProof.RemoveVertex(i); }
		public bool PickOrigin() { return IAreaProof.PickOrigin(); }
		public bool PickOriginMultiple(string sIndices) { return IAreaProof.PickOriginMultiple(sIndices); }
		public bool PickPolyline() { return IAreaProof.PickPolyline(); }
		public bool PickStartIndexVertex() { return IAreaProof.PickStartIndexVertex(); }
		public bool PickVertexPosition(int i) { return IAreaProof.PickVertexPosition(i); }
		public bool MoveFrame() { return IAreaProof.MoveFrame(); }
		public void Erase() { IAreaProof.Erase(); }
		public void Update() { IAreaProof.Update(); }
		public void ZoomExtents() { IAreaProof.ZoomExtents(); }
		/// <summary>
		/// Null indices select the module's single-proof export; ExportToFileMultiple passes its
		/// index list through unchanged.
		/// </summary>
		public void ExportToFile(string sFile) { IAreaProof.ExportToFile(sFile, null); }
		public void ExportToFileMultiple(string sFile, string sIndices) { IAreaProof.ExportToFile(sFile, sIndices); }
	}
}
