/*
 * Draws one axis in the drawing inside a transaction. The layer is chosen from the axis name. Each
 * section the DrawManager allows is drawn into its own polyline, and those polylines are merged
 * into one final polyline. The original lengths are reported against the generated ones. The
 * per-section polylines are erased after merging, so only the joined axis and any diagnostic
 * polyline remain.
 */
namespace FileConverter.Services.Formats
{
	using CadPlugin.Common;
	using FileConverter.Axis.Format.LandXML.Models;
	using FileConverter.Axis.Models;
	using FileConverter.Models.LandXML;
	using FileConverter.Services.LandXML.Loaders;
	using System.Diagnostics;
	using System.Linq;
	using Autodesk.AutoCAD.ApplicationServices;
	using Autodesk.AutoCAD.DatabaseServices;
	using Autodesk.AutoCAD.Geometry;

	internal class LandXMLDrawer
	{
		public static DrawnAxis Draw(Document doc, LandXMLAxis axis, DrawManager drawManager)
		{
			using (var tr = doc.StartTransaction())
			{
				string layName = "123_LandXML_Import";

				if (!string.IsNullOrEmpty(axis.AxisName))
				{
					// Whitespace and punctuation are turned into underscores. Example: "Axis 1.2"
					// gives the layer "123_LandXML_Import_Axis_1_2". Only this named layer is
					// created here.
					string n = axis.AxisName.Trim().Replace(' ', '_').Replace('\t', '_').Replace('.', '_').Replace(',', '_').Replace(':', '_').Replace(';', '_');

					layName = $"{layName}_{n}";
					CADLayerHelper.AddLayerIfDoesntExist(doc.Database, layName);
				}

				var pl = tr.CreateEntity<Polyline>(layName);
				Polyline diagPl = null;
				if (drawManager.DrawDiagnosticsData) diagPl = tr.CreateEntity<Polyline>("123_Debug_Axis_PL_Points");
				
				pl.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Purple);

				var data = new DrawData(diagPl, pl, drawManager.DrawDiagnosticsData);
				foreach (var section in axis.Sections)
				{
					if (drawManager.IsSectionDrawn(section))
					{
						section.Create(tr, data, axis.IndexManager);
					}
				}

				if (pl != null)
				{
					var verts = new System.Collections.Generic.List<PolylineVertex<Point2d>>();
					foreach (var e in data.FinalEntites)
					{
						var eVerts = e.Item2.GetVertices();
						// Consecutive sections share a joint point, so the last vertex collected
						// so far is dropped before the next section's vertices are appended.
						// Example: [A,B] followed by [B,C] gives [A,B,C].
						if (verts.Any()) verts.RemoveAt(verts.Count - 1);
						verts.AddRange(eVerts);

						e.Item2.Erase();
					}
					pl.AddPoints(verts);
				}

				var originalLength = axis.Length;
				// -1 marks an axis where no vertex was generated, so the difference shows the
				// whole loaded length.
				var generatedLength = pl.NumberOfVertices > 0 ? pl.Length : -1;
				var difference = System.Math.Abs(originalLength - generatedLength);
				string msg = $"Axis ({axis.AxisName}) is drawn. Loaded lenght: {originalLength:0.0000}, generated length: {generatedLength:0.0000} (difference: {difference:0.0000})";
				Debug.WriteLine(msg);

				doc.Editor.WriteMessage(msg + "\n");

				// A width at the first vertex marks where the axis starts.
				if (pl.NumberOfVertices > 0) pl?.SetStartWidthAt(0, 0.2);

				return new DrawnAxis()
				{
					LayerId = layName,
					PolylineId = pl.Id
				};
			}
		}
	}
}
