/*
 * Data carriers for the conversion entry point and its callers. ConversionParameters names the
 * source file, its type and the formats to write. Each converted axis yields an AxisResult holding
 * the summary taken at load time, optional drawn polyline data and the files written for it.
 * ConversionResult gathers these per-axis results together with the folder they were written to.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace FileConverter;

public class ExportedFile
{
	public FileType ExportFile { get; set; }
	public string ExportFilePath { get; set; }
}

public class ConversionParameters
{
	public string FullFilePath { get; set; }
	public string SecondaryFilePath { get; set; }
	public FileType SourceType { get; set; }
	public bool DrawAxisPolyline { get; set; }
	public bool DrawDiagnostics { get; set; }
	public List<FileType> ExportTypes { get; set; } = [];
}

/// <summary>
/// Result of an axis conversion operation.
/// </summary>
public class AxisResult
{
	public AxisData Source { get; }
	/// <summary>
	/// Stays null when the axis is not drawn, because drawing only happens when DrawAxisPolyline is
	/// set.
	/// </summary>
	public DrawnAxis DrawData { get; set; }
	public List<ExportedFile> ExportFiles { get; } = [];

	public AxisResult(AxisData source)
	{
		Source = source;
	}
}

public class AxisData
{
	public string AxisName { get; set; }
	public double LoadedLength { get; set; }
	public int LoadedSectionCount { get; set; }
	public double StartStation { get; set; }
	public double EndStation { get; set; }
}

public class DrawnAxis
{
	public ObjectId PolylineId { get; set; }
	public string LayerId { get; set; }
}

/// <summary>
/// Result of a conversion operation - contains all converted axes.
/// </summary>
public class ConversionResult
{
	/// <summary>
	/// Set only by the constructor, so a parameterless instance reports failure.
	/// </summary>
	public bool Success { get; }
	public List<AxisResult> Axes { get; } = [];

	/// <summary>
	/// Directory where exported files were written
	/// </summary>
	public string ExportDirectory { get; set; }

	public ConversionResult(bool success = false)
	{
		Success = success;
	}
}
