/*
 * AutoCAD commands that read axis files and convert between LandXML and the DA40/DA21 formats,
 * optionally drawing the axes into the active drawing. Every load creates a fresh IndexManager,
 * which is passed to the loader or converter and then to the DrawManager that draws with it.
 * Layers are initialized on the database before any axis is drawn. Convert is the shared worker
 * behind both conversion commands: it reads the source, writes outputs into a new numbered folder
 * beside the input and returns one AxisResult per axis. The remaining commands interpolate
 * sections from ClothoideGenerator and add them as polylines.
 */
using FileConverter.Axis.Models;
using FileConverter.Clothoide;
using FileConverter.Models.LandXML.Calculations.Stages;
using FileConverter.Models.LandXML.Profiles;
using FileConverter.Services.Converters;
using FileConverter.Services.DA40;
using FileConverter.Services.Formats;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CadPlugin.Common;

namespace FileConverter
{
	/// <summary>
	/// Main commands class for LandXML file conversion operations.
	/// Supports: LandXML to DA40 conversion.
	/// </summary>
	public class MyCommands
	{
		/// <summary>
		/// Evaluated on every access, so each use reads whichever document is active at that
		/// moment.
		/// </summary>
		static Document doc => Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
		static Editor ed => doc.Editor;

		/// <summary>
		/// Loads the file, initializes layers with the diagnostics flag, then draws every axis
		/// through one DrawManager built on the loader's index.
		/// </summary>
		public void DrawLandXMLFromFile(string fileName, bool drawDiagnostics)
		{
			var index = new Models.LandXML.IndexManager();
			var structure = new Services.Formats.LandXMLLoader().LoadFromFile(fileName, index);
			// Pairs each loaded axis with a summary copied from it before drawing, so the section
			// count, length and stations reflect the file as loaded.
			var axes = structure.Axes.Select(x => new { Axis = x, Result = new AxisResult(new AxisData() { AxisName = x.AxisName, LoadedSectionCount = x.Sections.Count, LoadedLength = x.Length, StartStation = x.StationStart, EndStation = x.StationEnd }) }).ToList();
			Models.LandXML.LandXMLLayers.Initialize(doc.Database, drawDiagnostics);
			var drawManager = new Models.LandXML.DrawManager(index, drawDiagnostics);
			foreach (var axe in axes)
			{
				var dr = Services.Formats.LandXMLDrawer.Draw(doc, axe.Axis, drawManager);
				axe.Result.DrawData = dr;
			}
		}
		/// <summary>
		/// Dispatches on SourceType. An unsupported source throws. A supported source with no
		/// usable export type returns a failed result without reading any file.
		/// </summary>
		public ConversionResult Convert(ConversionParameters parameters)
		{
			if (parameters.SourceType == FileType.LandXML)
			{
				// At least one of DA40 or DA21 is required; for example ExportTypes [DA21] passes
				// and only the .021 branch below runs.
				if (!parameters.ExportTypes.Contains(FileType.DA40) && !parameters.ExportTypes.Contains(FileType.DA21))
					return new ConversionResult();

				// Success is fixed at true from here on. Exceptions from loading, drawing or
				// exporting propagate out of Convert instead of producing a failed result.
				var conversionResult = new ConversionResult(true);

				string fileName = parameters.FullFilePath;
				var index = new Models.LandXML.IndexManager();
				var structure = new Services.Formats.LandXMLLoader().LoadFromFile(fileName, index);
				var axisResults = structure.Axes.Select(x => new { Axis = x, Result = new AxisResult(new AxisData() { AxisName = x.AxisName, LoadedSectionCount = x.Sections.Count, LoadedLength = x.Length, StartStation = x.StationStart, EndStation = x.StationEnd }) }).ToList();
				// Drawing happens before the output folder is created, so an error while drawing
				// leaves no folder behind.
				if (parameters.DrawAxisPolyline)
				{
					bool drawDiagnostics = parameters.DrawDiagnostics;
					Models.LandXML.LandXMLLayers.Initialize(doc.Database, drawDiagnostics);
					var drawManager = new Models.LandXML.DrawManager(index, drawDiagnostics);
					foreach (var axis in axisResults)
					{
						var dr = Services.Formats.LandXMLDrawer.Draw(doc, axis.Axis, drawManager);
						axis.Result.DrawData = dr;
					}
				}

				// One converter and one exporter of each kind are reused for all axes.
				var converter = new Services.Converters.DA40Converter();
				var da40Export = new Services.DA40.DA40Export();
				var da21Export = new Services.DA40.DA21Export();

				// Create subfolder for output
				var baseOutputPath = Path.GetDirectoryName(fileName);
				// The base name is the input's folder plus its file name without extension; for
				// dir/road.xml this gives dir/road.
				baseOutputPath = Path.Combine(baseOutputPath, Path.GetFileNameWithoutExtension(fileName));
				var count = 1;
				while (true)
				{
					// Tries road-1, road-2 and so on, taking the first that does not exist; with
					// road-1 already present, the folder becomes road-2. The bare name without a
					// suffix is never used.
					var p = baseOutputPath + $"-{count++}";
					if (!Directory.Exists(p))
					{
						baseOutputPath = p;
						break;
					}
				}
				Directory.CreateDirectory(baseOutputPath);
				conversionResult.ExportDirectory = baseOutputPath;

				// Convert each axis
				foreach (var axisResult in axisResults)
				{
					var axisName = axisResult.Axis.AxisName;
					// Each axis name becomes a file name with invalid characters replaced. Two
					// axes whose sanitized names match get the same base path.
					string fp = Path.Combine(baseOutputPath, ToFileName(axisName));

					// DA40 export takes this converted axis, while DA21 export below reads the
					// loaded LandXML axis directly.
					var da40Axis = converter.LandXMlToDA40(axisResult.Axis);
					if (parameters.ExportTypes.Contains(FileType.DA40))
					{
						// The extension is appended to the sanitized name, so an axis named Axis/1
						// is written as Axis_1.040 in the new folder.
						var exportedPath = fp + ".040";
						da40Export.Export(da40Axis, exportedPath);
						axisResult.Result.ExportFiles.Add(new ExportedFile()
						{
							ExportFile = FileType.DA40,
							ExportFilePath = exportedPath
						});
					}
					if (parameters.ExportTypes.Contains(FileType.DA21))
					{
						var exportedPath = fp + ".021";
						da21Export.Export(axisResult.Axis, exportedPath);
						axisResult.Result.ExportFiles.Add(new ExportedFile()
						{
							ExportFile = FileType.DA21,
							ExportFilePath = exportedPath
						});
					}
				}
				// Results are attached only after every axis has been exported, so an exception
				// part-way means no ConversionResult is returned.
				conversionResult.Axes.AddRange(axisResults.Select(x => x.Result));
				return conversionResult;
			}
			else if (parameters.SourceType == FileType.DA40)
			{
				// DA40 input only converts to LandXML; any export list without LandXML yields a
				// failed result.
				if (!parameters.ExportTypes.Contains(FileType.LandXML))
					return new ConversionResult();

				var conversionResult = new ConversionResult(true);
				string fileName = parameters.FullFilePath;
				var idxManager = new Models.LandXML.IndexManager();

				var da40Import = new Services.DA40.DA40Import();
				var da40axis = da40Import.Import(doc, fileName);
				var converter = new Services.Converters.DA40Converter();
				// The converter receives idxManager, and this path does not use the index again.
				var landxml = converter.DA40ToLandXML(da40axis, idxManager);

				// read .021 file (if found)
				if (!string.IsNullOrWhiteSpace(parameters.SecondaryFilePath))
				{
					var da21 = new DA21Import();
					var profiles = da21.Import(parameters.SecondaryFilePath);
					foreach (var axis in landxml.Axes)
					{
						foreach (var profile in profiles)
						{
							axis.Profiles.AddProfile(profile);
						}
					}
				}

				// Convert each axis
				var axisResults = landxml.Axes.Select(x => new { Axis = x, Result = new AxisResult(new AxisData() { AxisName = x.AxisName, LoadedSectionCount = x.Sections.Count, LoadedLength = x.Length, StartStation = x.StationStart, EndStation = x.StationEnd }) }).ToList();

				// create output directory
				var baseOutputPath = Path.GetDirectoryName(fileName);
				// Uses the same numbered-folder search as the LandXML branch, based on the DA40
				// file's name.
				baseOutputPath = Path.Combine(baseOutputPath, Path.GetFileNameWithoutExtension(fileName));
				var count = 1;
				while (true)
				{
					var p = baseOutputPath + $"-{count++}";
					if (!Directory.Exists(p))
					{
						baseOutputPath = p;
						break;
					}
				}
				Directory.CreateDirectory(baseOutputPath);
				conversionResult.ExportDirectory = baseOutputPath;

				// export axis as Landxml
				var filePath = Path.Combine(baseOutputPath, Path.GetFileName(fileName) + ".xml");
				// One LandXML file holds all axes. Its name keeps the source extension, so
				// road.040 is saved as road.040.xml inside the new folder.
				new LandXMLExport().SaveToFile(landxml, filePath);

				// Every axis result points at that same shared file.
				foreach (var axisResult in axisResults)
				{
					axisResult.Result.ExportFiles.Add(new ExportedFile()
					{
						ExportFile = FileType.LandXML,
						ExportFilePath = filePath
					});
				}

				conversionResult.Axes.AddRange(axisResults.Select(x => x.Result));
				return conversionResult;
			}
			else
				throw new NotSupportedException($"File type: {parameters.SourceType} is not supported!");
		}

		/// <summary>
		/// Replaces each character that Path.GetInvalidFileNameChars lists with '_', keeping the
		/// length unchanged; for example "A/B|1" becomes "A_B_1". A null name is returned as null.
		/// </summary>
		private static string ToFileName(string name)
		{
			if (name == null)
				return null;
			var invalid = Path.GetInvalidFileNameChars();
			var chars = name.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				if (Array.IndexOf(invalid, chars[i]) >= 0)
					chars[i] = '_';
			}
			return new string(chars);
		}

		/// <summary>
		/// Draws with diagnostics always on and produces no files and no result object. Unlike
		/// Convert, it initializes layers before the file is loaded.
		/// </summary>
		[CommandMethod("1234LoadLandXML")]
		public void LoadLandXML()
		{
			var openFileDialog = new OpenFileDialog();
			openFileDialog.CheckFileExists = true;
			openFileDialog.Filter = "LandXML (*.xml)|*.xml|All (*.*)|*.*";
			var res = openFileDialog.ShowDialog();
			if (res != DialogResult.OK)
				return;

			var fileName = openFileDialog.FileName;
			bool drawDiagnostics = true;

			Models.LandXML.LandXMLLayers.Initialize(doc.Database, drawDiagnostics);

			var index = new Models.LandXML.IndexManager();
			var structure = new Services.Formats.LandXMLLoader().LoadFromFile(fileName, index);
			var drawManager = new Models.LandXML.DrawManager(index, drawDiagnostics);
			foreach (var axis in structure.Axes)
			{
				Services.Formats.LandXMLDrawer.Draw(doc, axis, drawManager);
			}
		}

		/// <summary>
		/// Imports a DA40 file and draws its axes with diagnostics. It then writes the converted
		/// LandXML next to the source, so road.040 becomes "road.040 (generated).xml" in the same
		/// folder.
		/// </summary>
		[CommandMethod("1234LoadDA40")]
		public void LoadDa40()
		{
			var openFileDialog = new OpenFileDialog();
			openFileDialog.CheckFileExists = true;
			// The pattern *.*40 matches any extension ending in 40, such as .040.
			openFileDialog.Filter = "DA40 (*.*40)|*.*40|All (*.*)|*.*";
			var res = openFileDialog.ShowDialog();
			if (res != DialogResult.OK)
				return;

			var fileName = openFileDialog.FileName;
			bool drawDiagnostics = true;

			Models.LandXML.LandXMLLayers.Initialize(doc.Database, drawDiagnostics);

			var index = new Models.LandXML.IndexManager();
			var da40Import = new Services.DA40.DA40Import();
			var da40axis = da40Import.Import(doc, fileName);
			var converter = new Services.Converters.DA40Converter();
			var landxml = converter.DA40ToLandXML(da40axis, index);
			var drawManager = new Models.LandXML.DrawManager(index, drawDiagnostics);
			foreach (var axis in landxml.Axes)
			{
				Services.Formats.LandXMLDrawer.Draw(doc, axis, drawManager);
			}

			var newShortFileName = Path.GetFileName(fileName);
			newShortFileName += " (generated).xml";
			var newFileName = Path.Combine(Path.GetDirectoryName(fileName), newShortFileName);

			new LandXMLExport().SaveToFile(landxml, newFileName);
		}

		/// <summary>
		/// Asks two yes/no questions, then runs Convert with both DA40 and DA21 requested. It
		/// prints the overall result and one line per axis listing the files written.
		/// </summary>
		[CommandMethod("1234Convert_LandXML_DA40")]
		public void ConvertLandXMLDA40()
		{
			var openFileDialog = new OpenFileDialog();
			openFileDialog.CheckFileExists = true;
			openFileDialog.Filter = "LandXML (*.xml)|*.xml|All (*.*)|*.*";
			var res = openFileDialog.ShowDialog();
			if (res != DialogResult.OK)
				return;

			var fileName = openFileDialog.FileName;

			var uires = doc.Editor.GetKeywords("Draw axes from file?", [
				"Yes", "No"
			]);
			// Cancelling either prompt ends the command before any file is read or written.
			if (uires.Status != PromptStatus.OK)
				return;
			// The keyword is lowercased before comparing, so only "yes" in any casing turns
			// drawing on.
			bool drawAxis = uires.StringResult.ToLower() == "yes";

			uires = doc.Editor.GetKeywords("Draw diagnostics?", [
				"Yes", "No"
			]);
			if (uires.Status != PromptStatus.OK)
				return;
			bool drawDiagnostics = uires.StringResult.ToLower() == "yes";

			var cp = new ConversionParameters()
			{
				DrawAxisPolyline = drawAxis,
				DrawDiagnostics = drawDiagnostics,
				ExportTypes = [FileType.DA40, FileType.DA21],
				FullFilePath = fileName,
				SourceType = FileType.LandXML
			};

			var conversionResult = Convert(cp);
			var str = "Conversion result: " + (conversionResult.Success ? "success" : "error");
			doc.Editor.WriteMessage(str + "\n");
			if (conversionResult.Success)
			{
				var prefix = "    ";
				foreach (var axis in conversionResult.Axes)
				{
					str = prefix + " " + axis.Source.AxisName + ": ";
					foreach (var efile in axis.ExportFiles)
					{
						// Every entry starts with ", ", so a line reads like "     Axis1: , [DA40]
						// Axis1.040, [DA21] Axis1.021".
						str += $", [{efile.ExportFile}] {Path.GetFileName(efile.ExportFilePath)}";
					}
					doc.Editor.WriteMessage(str + "\n");
				}
			}
		}

		/// <summary>
		/// The profile file is optional. Cancelling the second dialog leaves SecondaryFilePath
		/// null, so Convert skips the profile import and writes LandXML only from the DA40 data.
		/// </summary>
		[CommandMethod("1234Convert_DA40_LandXML")]
		public void ConvertDA40ToLandXML()
		{
			var openFileDialog = new OpenFileDialog();
			openFileDialog.CheckFileExists = true;
			openFileDialog.Filter = "DA40 (*.*40)|*.*40|All (*.*)|*.*";
			var res = openFileDialog.ShowDialog();
			if (res != DialogResult.OK)
				return;
			var fileName = openFileDialog.FileName;

			// 2nd: *.021 fájl kiválasztása (opcionális)
			var open021dlg = new OpenFileDialog();
			open021dlg.CheckFileExists = true;
			open021dlg.Filter = "DA21 (*.021)|*.021|All (*.*)|*.*";
			open021dlg.Title = "Select DA21 profile file (.021) (Cancel to skip)";
			res = open021dlg.ShowDialog();
			// Both dialogs set CheckFileExists, so a returned name refers to a file that existed
			// at selection time.
			string profileFile = res == DialogResult.OK ? open021dlg.FileName : null;

			var cp2 = new ConversionParameters()
			{
				ExportTypes = [FileType.LandXML],
				FullFilePath = fileName,
				SecondaryFilePath = profileFile,
				SourceType = FileType.DA40
			};

			var conversionResult = Convert(cp2);
			var str = "Conversion result: " + (conversionResult.Success ? "success" : "error");
			doc.Editor.WriteMessage(str + "\n");
			if (conversionResult.Success)
			{
				var prefix = "    ";
				foreach (var axis in conversionResult.Axes)
				{
					str = prefix + " " + axis.Source.AxisName + ": ";
					foreach (var efile in axis.ExportFiles)
					{
						str += $", [{efile.ExportFile}] {Path.GetFileName(efile.ExportFilePath)}";
					}
					doc.Editor.WriteMessage(str + "\n");
				}
			}
		}

		/// <summary>
		/// Builds one section from fixed values (L 7, A 4, deltaTheta 18), interpolates it with an
		/// interval of 1 and adds the resulting points as a single polyline.
		/// </summary>
		[CommandMethod("1234GenerateClothoide")]
		public void GenerateClothoide()
		{
			double l = 7;
			double a = 4;
			double deltaTheta = 18;

			var result = ClothoideGenerator.CreateBasic(l, a, deltaTheta);
			double interval = 1;
			var calcResult = Models.LandXML.Calculations.Stages.StageManager.GetInterpolatedPoints(doc, result, interval, true);

			using (var t = doc.StartTransaction(true))
			{
				var pl = t.CreateEntity<Polyline>();
				pl.AddPoints(calcResult.Select(x => x.To2d()).ToArray());
			}
		}

		/// <summary>
		/// Egy Slothoide végpontja x irányba fut
		/// </summary>
		[CommandMethod("1234GenerateClothoideBasic")]
		public void GenerateClothoideBasic()
		{
			double l = 7;
			double a = 2;
			double deltaTheta = 6;

			// All four quadrant variants share the origin as start point and the X axis as
			// direction, and are then narrowed to the one the user picks.
			var sections = new[]
				{
					ClothoideGenerator.Create(Point3d.Origin, Vector2d.XAxis, l, a, deltaTheta, Quadrant.Q1),
					ClothoideGenerator.Create(Point3d.Origin, Vector2d.XAxis, l, a, deltaTheta, Quadrant.Q2),
					ClothoideGenerator.Create(Point3d.Origin, Vector2d.XAxis, l, a, deltaTheta, Quadrant.Q3),
					ClothoideGenerator.Create(Point3d.Origin, Vector2d.XAxis, l, a, deltaTheta, Quadrant.Q4),
				};

			var respo = doc.Editor.GetInteger("Select clothoide: 1, 2, 3 or 4 (by quadrant)");
			if (respo.Status != PromptStatus.OK)
				return;
			// Values outside 1 to 4 end the command without drawing anything.
			if (respo.Value < 1 || respo.Value > sections.Length)
				return;

			// Keeps a one-element array; for input 3 it holds the Q3 section.
			sections = [.. sections.Skip(respo.Value - 1).Take(1)];

			double interval = 1;
			var points = new List<Point3d>[sections.Length];
			// Párhuzamosan számoljuk ki az egyes clothoide-okat
			System.Threading.Tasks.Parallel.For(0, sections.Length, (i) =>
			{
				// Each iteration writes only its own slot of points, so no locking is needed. With
				// a single section, the loop body runs once.
				points[i] = Models.LandXML.Calculations.Stages.StageManager.GetInterpolatedPoints(doc, sections[i], interval, true);
			});
			using (var t = doc.StartTransaction(true))
			{
				foreach (var polyPoints in points)
				{
					var pl = t.CreateEntity<Polyline>();
					pl.AddPoints(polyPoints.Select(x => x.To2d()).ToArray());
				}
			}
		}

		[CommandMethod("1234GenerateClothoideTransformed")]
		public void GenerateClothoideTransformed()
		{
			double l = 7;
			double a = 2;
			double deltaTheta = 6;

			var respo = doc.Editor.GetInteger("Select clothoide: 1, 2, 3 or 4 (by quadrant)");
			if (respo.Status != PromptStatus.OK)
				return;
			if (respo.Value < 1 || respo.Value > 4)
				return;

			// The entered number is cast directly to Quadrant, so 1 to 4 map to enum members by
			// numeric value. The start direction is the X axis rotated by 45 degrees, converted to
			// radians with _toRad.
			var result = ClothoideGenerator.Create(new Point3d(0, 0, 0), Vector2d.XAxis.RotateBy(45 * MyUtilities.Extensions.GlobalExtensions._toRad), l, a, deltaTheta, (Quadrant)respo.Value);
			double interval = 1;
			var calcResult = new List<Point3d>();
			calcResult = Models.LandXML.Calculations.Stages.StageManager.GetInterpolatedPoints(doc, result, interval, true);
			using (var t = doc.StartTransaction(true))
			{
				var pl = t.CreateEntity<Polyline>();
				pl.AddPoints(calcResult.Select(x => x.To2d()).ToArray());
			}
		}

		/// <summary>
		/// Has no CommandMethod attribute. It prompts for two entities, opens both for write and
		/// joins the second into the first. Cancelling either prompt returns before any transaction
		/// starts.
		/// </summary>
		public void Join()
		{
			var res = ed.GetEntity("Select source entity");
			if (res.Status != PromptStatus.OK)
				return;
			var idSource = res.ObjectId;

			res = ed.GetEntity("Select second entity");
			if (res.Status != PromptStatus.OK)
				return;
			var id2 = res.ObjectId;

			using (var t = doc.StartTransaction(true))
			{
				var srcent = t.GetObjectWrite<Entity>(idSource, false);
				var ent2 = t.GetObjectWrite<Entity>(id2, false);
				srcent.JoinEntity(ent2);
			}
		}
	}
}
