/*
 * Holds what is drawn for one axis. This is an optional diagnostic polyline that collects points,
 * the final axis polyline, and the per-section polylines in the order sections add them.
 * LandXMLDrawer creates one instance per axis, passes it to each section's Create, then joins
 * FinalEntites into the final polyline.
 */
using FileConverter.Axis.Models;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;

namespace FileConverter.Services.Formats
{
	internal class DrawData
	{
		public bool DrawDiagnosticData { get; private set; }

		public bool IsPointsPlDrawn => PointsPl != null;
		public bool IsFinalPlDrawn => FinalPl != null;

		/// <summary>
		/// Line with diagnostic points
		/// </summary>
		public Polyline PointsPl { get; private set; }
		/// <summary>
		/// Final line of the axis
		/// </summary>
		public Polyline FinalPl { get; private set; }



		/// <summary>
		/// Insertion order matters, because the drawer chains these polylines end to end in this
		/// order.
		/// </summary>
		List<(LandXMLSection, Polyline)> entities { get; } = new List<(LandXMLSection, Polyline)>();
		public IEnumerable<(LandXMLSection, Polyline)> FinalEntites => entities;

		public DrawData(Polyline pointsPl, Polyline finalPl, bool drawDiagnostics)
		{
			PointsPl = pointsPl;
			FinalPl = finalPl;
			DrawDiagnosticData = drawDiagnostics;
		}

		/// <summary>
		/// Only allowed when diagnostics are on, since PointsPl is null otherwise. Points are
		/// flattened to 2D, so any Z value is dropped.
		/// </summary>
		public void AddPoints(params Point3d[] points)
		{
			if (!DrawDiagnosticData) throw new System.NotSupportedException("Diagnostics not activated!");

			PointsPl.AddPoints(points.Select(x => x.To2d()).ToArray());
		}
		public void AddFinalEntity(LandXMLSection section, Polyline e)
		{
			entities.Add((section, e));
		}
	}
}
