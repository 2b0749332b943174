using System;
using System.Collections;
using System.Windows.Forms;
using Interop.C123YardXRXLib;

namespace WELBEBEX
{
	/// <summary>
	/// What every dialog reaches the drawing through: the C123Yard module's COM objects (one of
	/// each, sharing the module's active axis, section, terrain, area proof), the lists of the
	/// drawing's axes, surfaces and area proofs, its blocks, layers and linetypes, picks, the
	/// dialogs' settings (Defaults) and the number formats.
	/// </summary>
	public class ComManager
	{
		public const string C123_REG_KEY = @"Software\talnorio\C123";
		public const string C123_FILE_DLG_REG_KEY = @"Software\talnorio\FileDialogs";
		public const string StationMask = "#0.000";
		public const string DistanceMask = "#0.000";
		public const string WidthMask = "#0.000";
		public const string SlopeMask = "#0.00";
		public const string SlopeDeltaSMask = "#0.0000";

		public I123App IApp = new Co123AppClass();
		public I123Dwg IDwg = new CoDwgClass();
		public I123RoadAxis IRoadAxis = new Co123RoadAxisClass();
		public I123Sect ISect = new Co123SectClass();
		public I123SectTerrain ISectTerrain = new Co123SectTerrainClass();
		public I123QSectMultiInsert IQSectMultiInsert = new Co123QSectMultiInsertClass();
		public I123AxisKote IAxisKote = new Co123AxisKoteClass();
		public I123PolySeg IPolySeg = new Co123PolySegClass();
		readonly I123AreaProof _areaProof = new Co123AreaProofClass();

		public C123Defaults Defaults = new C123Defaults { Key = C123_REG_KEY };
		public ArrayList AxisIndices = new ArrayList();
		public ArrayList SurfaceIndices = new ArrayList();
		public ArrayList AreaProofIndices = new ArrayList();

		public ComManager()
		{
			BuildRoadAxesArray();
			BuildAreaProofArray();
			foreach (short i in IDwg.GetSurfaces())
				SurfaceIndices.Add((int)i);
		}

		public void BuildRoadAxesArray()
		{
			AxisIndices.Clear();
			foreach (short i in IDwg.GetRoadAxes())
				AxisIndices.Add((int)i);
		}

		public void BuildAreaProofArray()
		{
			AreaProofIndices.Clear();
			foreach (short i in IDwg.GetAreaProofs())
				AreaProofIndices.Add((int)i);
		}

		/// <summary>The drawing's current axis (null when there is none).</summary>
		public CRoadAxis GetActiveAxis()
		{
			short i = IDwg.GetCurrentRoadAxisIndex();
			return i < 0 ? null : SetActiveAxis(i);
		}

		public CRoadAxis SetActiveAxis(short iIndex)
		{
			if (!AxisIndices.Contains((int)iIndex))
				return null;
			IRoadAxis.SetActive(iIndex);
			return new CRoadAxis(IRoadAxis);
		}

		public CAreaProof SetActiveArea(int iIndex)
		{
			if (!AreaProofIndices.Contains(iIndex))
				return null;
			_areaProof.SetActive((short)iIndex);
			return new CAreaProof(_areaProof);
		}

		static ArrayList List(object names)
		{
			return new ArrayList((string[])names);
		}

		public ArrayList GetBlockNames() { return List(IDwg.GetBlockNames()); }
		public ArrayList GetAttributesOfBlock(string strBlock) { return List(IDwg.GetBlockAttributes(strBlock)); }
		public ArrayList GetLayers() { return List(IDwg.GetLayers()); }
		public ArrayList GetLinetypes() { return List(IDwg.GetLinetypes()); }
		public ArrayList GetTerrainNames() { return new ArrayList(ISect.GetTerrains()); }

		/// <summary>Loads the block of that name from the block file of the same name (beside the drawing's blocks).</summary>
		public bool LoadBlockDefinition(string strBlock)
		{
			return IDwg.LoadBlockDefinition(strBlock + ".dwg", strBlock) != 0;
		}

		/// <summary>Loads the block file; the block is named after the file.</summary>
		public bool LoadBlockDefinition(string strFile, out string strBlock)
		{
			strBlock = System.IO.Path.GetFileNameWithoutExtension(strFile);
			return IDwg.LoadBlockDefinition(strFile, strBlock) != 0;
		}

		public bool PickRoadAxis(Form form, out int iIndex)
		{
			iIndex = IDwg.PickRoadAxis(form.Handle);
			return iIndex >= 0;
		}

		public bool PickSurface(Form form, out int iIndex)
		{
			iIndex = IDwg.PickSurface(form.Handle);
			return iIndex >= 0;
		}

		/// <summary>A number format with that many decimals, e.g. 2: "#0.00".</summary>
		public static string GetFloatingMaskFromDecimals(short iDecimals)
		{
			return iDecimals <= 0 ? "#0" : "#0." + new string('0', iDecimals);
		}
	}
}
