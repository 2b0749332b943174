// Stand-in for the COM interop of the native C123Yard module (Interop.C123YardXRXLib and the older
// type-library name Interop.C123YardTALRIRALib), which cannot be had. Only the interfaces and
// members that 009 WELBEBEX, 015 C123GUI and 026 BrameFen (through its COM123CADWrapper) call are
// here; the coclasses (…Class, src/CoClasses.cs) keep everything in memory in C123Yard.Yard.Drawing.
// Interface objects work like the native ones: SetActive… selects the object that the other
// members then read and write; the active section, terrain, row and area are shared by all of them.
using System;

namespace Interop.C123YardXRXLib
{
	public struct C123COMPoint3d
	{
		public double dX;
		public double dY;
		public double dZ;
	}

	public struct C123COMTerrainVertex
	{
		public double dX;
		public double dY;
		public double dZ;
		public double dStation;
		public int bReal;
		public int bValid;
	}

	public enum ERoadCrossSlopeEditMode
	{
		eIndependent = 0,
		eOnlyLeft = 1,
		eOnlyRight = 2,
	}

	/// <summary>
	/// These interfaces carry no ComImport or Guid attribute, unlike those of a type-library
	/// import, so they are plain .NET interfaces. Casting an object to one of them is an ordinary
	/// .NET cast that succeeds only if the stub class implements it, whereas the native module
	/// answers such a cast through COM QueryInterface.
	/// </summary>
	public interface I123App
	{
		void CallHelp(short topic);
		void BreakCommand();
		int GetPoint(IntPtr hwnd, out double x, out double y, out double z);
	}

	public interface I123Dwg
	{
		int[] GetLSects();
		int[] GetQSects();
		int DoesLSectExist();
		int[] GetAxisQSects(short axisIndex);
		short GetCurrentRoadAxisIndex();
		short GetCurrentAreaProofIndex();
		short[] GetRoadAxes();
		short[] GetSurfaces();
		short[] GetAreaProofs();
		object GetBlockNames();
		object GetBlockAttributes(string block);
		object GetLayers();
		object GetLinetypes();
		int LoadBlockDefinition(string file, string block);
		short PickRoadAxis(IntPtr hwnd);
		short PickSurface(IntPtr hwnd);
		string PickBlockAttribute(string block, string attribute, IntPtr hwnd);
		object GetBlockAttributeMultiples(string block, string attribute);
		int InsertLineOnBlocks(string block, string attribute, short lineObject, string layer, string linetype,
			int breakMode, int angleMode, double angle, string begin, string end);
		object GetLinesOverBlocksMessages();
	}

	public interface CoDwg : I123Dwg { }

	public interface I123RoadAxis
	{
		void SetActive(short index);
		short Index { get; }
		int SortIndex { get; }
		string Description { get; set; }
		double StartStation { get; set; }
		double EndStation { get; }
		bool Draw2dEdges { get; set; }
		bool Draw3dEdges { get; set; }
		bool DrawGradientSpiders { get; set; }
		double CalcEdgeDistance { get; set; }
		ERoadCrossSlopeEditMode CrossSlopeEditMode { get; set; }
		void Update();
		void ZoomExtents();
		void Erase();
		void GetVisibilityMargins(out double startStation, out double endStation);
		double GetZat(double station);
		double GetHeightFor(ref C123COMPoint3d pt);
		int PickStation(IntPtr hwnd, out double station);
		int PickCrossSlopeStation(IntPtr hwnd, out double station, out double value, out double width, out short flags,
			short left, double refStation, double refValue);
		int PickWidthStation(IntPtr hwnd, out double station, out double offset, out double z, out short flags,
			short left, double refStation, double searchValue);
		short CrossSlopeVertexCount(bool left);
		bool GetCrossSlopeVertex(bool left, short index, out double station, out double value);
		bool SetCrossSlopeVertex(bool left, short index, double station, double value, out short newIndex);
		bool InsertCrossSlopeVertex(bool left, double station, double value, out short newIndex);
		bool RemoveCrossSlopeVertex(bool left, short index);
		void SynchronizeCrossSlope(bool fromLeft);
		short RoadWidthVertexCount(bool left);
		bool GetRoadWidthVertex(bool left, short index, out double station, out double width, out int connType, out bool userDefined);
		void GetRoadWidthVertexError(bool left, short index, out bool error, out string message);
		bool SetRoadWidthVertex(bool left, short index, double station, double width, int connType, out short newIndex);
		bool InsertRoadWidthVertex(bool left, double station, double width, int connType, out short newIndex);
		bool RemoveRoadWidthVertex(bool left, short index);
		double GetRoadWidthAt(bool left, double station);
		bool AddRoadWidthPolyline(IntPtr hwnd, bool left);
		void AddCrossSlopeWedges(IntPtr hwnd);
		void EraseCrossSlopeWedges(IntPtr hwnd);
		void MoveGradientSpiders(IntPtr hwnd);
	}

	public interface I123AreaProof
	{
		void SetActive(short index);
		short Index { get; }
		int SortIndex { get; }
		string Description { get; set; }
		bool Closed { get; set; }
		bool DrawAreaValue { get; set; }
		bool DrawCenterOfGravity { get; set; }
		bool DrawDescription { get; set; }
		bool DrawFrame { get; set; }
		bool DrawOrigin { get; set; }
		bool DrawPerimeterValue { get; set; }
		bool DrawTable { get; set; }
		bool DrawVertices { get; set; }
		string FrameWidth { get; set; }
		short AreaValueDecimals { get; set; }
		short PerimeterValueDecimals { get; set; }
		short VertexDecimals { get; set; }
		string AreaValuePrefix { get; set; }
		string AreaValueSuffix { get; set; }
		string PerimeterValuePrefix { get; set; }
		string PerimeterValueSuffix { get; set; }
		int StartIndex { get; set; }
		int StartIndexOffset { get; }
		int VertexCount { get; }
		double AreaValue { get; }
		double PerimeterValue { get; }
		void AddVertex(int afterIndex);
		bool GetVertex(int index, out double x, out double y);
		void RemoveVertex(int index);
		bool PickOrigin();
		bool PickOriginMultiple(string indices);
		bool PickPolyline();
		bool PickStartIndexVertex();
		bool PickVertexPosition(int index);
		bool MoveFrame();
		void Erase();
		void Update();
		void ZoomExtents();
		void ExportToFile(string file, string indices);
	}

	public interface I123QSectMultiInsert
	{
		int AxisIndex { get; set; }
		int Surface0Index { get; set; }
		string Surface0BorderlineCode { get; set; }
		short Surface0Paralell { get; set; }
		double Surface0ParalellDistance { get; set; }
		string Surface0ParalellBorderlineCode { get; set; }
		int Surface1Index { get; set; }
		string Surface1BorderlineCode { get; set; }
		short Surface1Paralell { get; set; }
		double Surface1ParalellDistance { get; set; }
		string Surface1ParalellBorderlineCode { get; set; }
		short UseSurface1 { get; set; }
		double LeftWidth { get; set; }
		double RightWidth { get; set; }
		short FillRowsFirst { get; set; }
		short RowColSize { get; set; }
		double RowDistance { get; set; }
		double ColumnDistance { get; set; }
		void ResetQSects();
		void AddQSect(string description, double station);
		int GetQSectInsertCount();
		void GetQSect(int index, out double station, out string description);
	}

	public interface I123AxisKote
	{
		void Reset();
		void SetAxisIndex(int index);
		void SetGeometry(object coords);
		void SetBlock(string block);
		void SetNumericAttr(int type, string attribute, string prefix, string suffix, int precision);
		void SetDescr(string attribute, string value);
		void SetDescrAttribute(string attribute, string prefix, string suffix, int start);
		void SetActiveSpan(double startStation, double endStation);
		void SetAlignToRoadHeight(int align);
		void SetOffset(int type, double d1, double d2, double d3);
		void SetRotation(double angle);
		void UseAxisPoints();
		void UseAxisStations();
		void UseAxisInterval(double interval);
		void UseGeometryVertices();
		void UseGeometryInterval(double interval);
		void UseGradientPoints();
		void UseQSects();
		int Go();
	}

	public interface I123PolySeg
	{
		void Reset();
		void SetSource(int type, long objectId, int turn);
		void SetBlock(string block);
		void SetNumericAttr(int type, string attribute, string prefix, string suffix, int precision, int sign, double scale, double corrValue);
		void SetDescr(string attribute, string value);
		void SetNumberingAttribute(string attribute, string prefix, string suffix, int start);
		void SetSpecialAttribute(string attribute, string text);
		void SetOffset(int type, double d1, double d2, double d3);
		void SetRotation(double angle);
		int Go();
	}

	public interface I123Sect
	{
		void SetActiveLSect(int index);
		void SetActiveQSect(int index);
		void GetCurrentSectInfo(out short index, out int type);
		short index { get; }
		string Description { get; set; }
		int SortIndex { get; }
		string AssociatedAxisDescription { get; }
		int AssociatedAxisIndex { get; }
		double QSStation { get; }
		double Curve { get; }
		double ScaleValue { get; set; }
		double ScaleFactor { get; set; }
		double HeightFactor { get; set; }
		double RefHeight { get; set; }
		double EndStation { get; }
		double VisibleStartStation { get; }
		double VisibleEndStation { get; }
		void SetVisibilityMargins(double start, double end);
		double DescriptionLength { get; set; }
		double TailLength { get; set; }
		int HasAxisDescription { get; set; }
		double AxisDescriptionTextHeight { get; set; }
		int HasGradient { get; }
		short PropDrawRules { get; set; }
		double PropRegularDistance { get; set; }
		string[] GetTerrains();
		void SetTerrainDescription(string name, string description);
		short GetQSectLSectTerrainCount();
		void GetQSectLSectTerrain(short i, out short lsectIndex, out string terrainName, out string text,
			out string lsectText, out int draw, out short drawType, out double parameter);
		string[] GetTableRows();
		short VisibleRowCount { get; }
		void MoveRow(string row, short down);
		int CanDuplicateRow(string row);
		string DuplicateRow(string row);
		void SetTableRowDraw(string row, short draw);
		string[] GetAreaTypes();
		string[] GetLengthTypes();
		string[] GetAreas();
		string AddAreaFromDwg(IntPtr hwnd);
		void RemoveArea(string name);
		string[] GetCustomProps();
		string AddCustomProp(double station);
		int PickStation(IntPtr hwnd, out double station);
		void EraseCustomProp(string name);
		string AddTerrain(IntPtr hwnd);
		void RemoveTerrain(string name);
		string AddNewTerrainFromPolyline(string handle, string description, object number);
		void Update();
		void BeginUpdate();
		void EndUpdate();
		void ZoomExtents();
		void Erase();
		int IsLSSelected();
		C123COMPoint3d GetStartPosition();
		int CreateLS(string polylineHandle);
		string GetNetworkTerrain(int networkId);
		int[] GetAllNetworksIds();
		int[] GetAllNetworkLS(int networkId);
		int NumberOfSewageRows();
		string CreateSewageRow(int networkId, string terrain);
		void DeleteSewageRow(int networkId);
		string GetSewageRow(int networkId);
		string GetNetworkDataForLS(int lsIndex);
		void SetNetworkDataForLS(int lsIndex, string data);
	}

	public interface Co123Sect : I123Sect, Interop.C123YardTALRIRALib.Co123Sect
	{
		// Both bases have it; one member for callers of the coclass interface.
		new double RefHeight { get; set; }
	}

	public interface I123SectTerrain
	{
		void SetTerrain(string name);
		string Name { get; }
		string Description { get; }
		short VertexCount { get; }
		C123COMTerrainVertex this[short index] { get; set; }
		void UpdateVertex3d(short index, double x, double y, double z);
		void RemoveVertex(short index);
		double InsertVertexStation(double x, double y, double z, double referenceStation);
		string BorderlineNumber { get; set; }
		int Backwards { get; set; }
		int OwnStation { get; set; }
		double OwnStartStation { get; set; }
		int ThirdDimension { get; set; }
		int Sect2dBase { get; set; }
		int HasParallel { get; set; }
		double ParallelDistance { get; set; }
		string ParallelBorderlineNumber { get; set; }
		int DrawPropsAtVertices { get; set; }
		double GetStationAt3d(ref C123COMPoint3d pt);
		double GetHeightAtStation(double station);
		double GetHeightAtStationLS(double station);
		double GetStationAsLSStation(double station);
		double GetLSStationAsStation(double stationLS);
		C123COMPoint3d GetPosition2dAtStation(double station);
	}

	public interface Co123SectTerrain : I123SectTerrain { }

	public interface I123SectTableRow
	{
		void SetTableRow(string name);
		string Name { get; }
		string Description { get; set; }
		int TypeInt { get; }
		string BaseTerrain { get; set; }
		string OtherTerrainForHeightDiff { get; set; }
		short Draw { get; }
		double Height { get; set; }
		short Precision { get; set; }
		short BorderStyle { get; set; }
		void GetReasons(out short r0, out short r1, out short r2, out short r3, out short r4, out short r5, out short r6, out short r7);
		void SetReasons(short r0, short r1, short r2, short r3, short r4, short r5, short r6, short r7);
		void GetHeightDiffDetails(out short mode, out double value);
		void SetHeightDiffDetails(short mode, double value);
		void GetDimensions(out C123COMPoint3d topLeft, out double width, out double height, out double textDistance);
	}

	public interface Co123SectTableRow : I123SectTableRow { }

	public interface I123SectProp
	{
		void SetProp(string name);
		double Station { get; set; }
		string Text { get; set; }
		string HeightRef { get; set; }
		double Height { get; set; }
		int DrawAtAxis { get; set; }
	}

	public interface I123QSectArea
	{
		void SetActiveArea(string name);
		string Name { get; }
		string AreaType { get; set; }
		int Closed { get; }
		int Real { get; }
		double Value { get; }
		double CenterX { get; }
		short VertexCount { get; }
		void GetVertex(short index, out double x, out double y);
		void InsertVertex(short afterIndex);
		void RemoveVertex(short index);
		int PickVertexPosition(IntPtr hwnd, short index);
		int CanUpdateFromDwg();
		void UpdateFromDwg();
	}

	public interface I123AxisData
	{
		void SetActive(short index);
		short[] GetAxes();
		string GetAxisDescription(short index);
		int[] GetQSects();
		string[] GetAreaTypeNames();
		void GetAreaType(string name, out string description, out int isArea, out string upper, out string lower, out string left, out string right);
		void SetAreaType(string oldName, string name, string description, string upper, string lower, string left, string right);
		void RemoveAreaType(string name);
		void GetAreaTypeBilling(string name, out string accountPos, out int negative, out double lengthWidth);
		void SetAreaTypeBilling(string name, string accountPos, int negative, double lengthWidth);
		double GetAreaTypeSum(string areaType);
		string[] GetAccountPositions();
		void AddAccountPosition(string posNr, string description);
		void SetAccountPosition(string oldPosNr, string posNr, string description);
		void RemoveAccountPosition(string posNr);
		string[] GetNullQSects();
		void AddNullQSect(double station, string areaType);
		void RemoveNullQSect(double station, string areaType);
	}
}

namespace Interop.C123YardTALRIRALib
{
	public interface Co123Sect
	{
		double RefHeight { get; set; }
	}
}
