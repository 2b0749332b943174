using Autodesk.AutoCAD.DatabaseServices;
using MyUtilities.Geometry;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using System.Collections.Generic;
using CadPlugin.Common;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.CAD;
using MyUtilities;
using System.Linq;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Layout2ds
{
	/// <summary>
	/// Container for the 2d representation on layouts of Pipes
	/// </summary>
	class PipeSingle2d
	{
		/// <summary>
		/// if pipe labels should be drawn
		/// </summary>
		bool DrawLabels
		{ get; set; }
		/// <summary>
		/// Id of the polyline drawn for the pipe, ObjectId.Null if not drawn
		/// </summary>
		public virtual ObjectId Polyline
		{ get; private set; }
		/// <summary>
		/// Check if the Polyline has been drawn yet
		/// </summary>
		public virtual bool IsDrawn => Polyline != ObjectId.Null;
		/// <summary>
		/// Base helper functions for drawing
		/// </summary>
		private LayoutHelper helper
		{ get; }
		/// <summary>
		/// the database id of the pipe this container belongs to
		/// </summary>
		private int PipeId
		{ get; }
		/// <summary>
		/// how the pipe should be drawn
		/// </summary>
		PipeDrawMode DrawMode
		{ get; set; } = PipeDrawMode.None;
		/// <summary>
		/// Constructor of a 2d view pipe
		/// </summary>
		/// <param name="pipeId">the database id of the pipe</param>
		/// <param name="drawLabels">If labels should be drawn later</param>
		/// <param name="helper">the helper from the layout</param>
		public PipeSingle2d(int pipeId, bool drawLabels, LayoutHelper helper)
		{
			DrawLabels = drawLabels;
			PipeId = pipeId;
			this.helper = helper;
		}
		/// <summary>
		/// Update the reference to the autocad entity, also deleting the old autocad object if it exited
		/// </summary>
		public void FromExistingEntities(ObjectId polylineId)
		{
			// Any previously drawn polyline is erased before taking the new id, so this container
			// never points at two entities for one pipe.
			DeleteFromDrawing();
			Polyline = polylineId;
		}
		/// <summary>
		/// Delete the Polyline from the drawing and also remove the data
		/// </summary>
		public void DeleteFromDrawing()
		{
			if (!IsDrawn)
				return;
			Database database = helper.Doc.Database;
			using (Transaction t = database.TransactionManager.StartTransaction())
			{
				// Open the Block table for read
				BlockTable acBlkTbl = t.GetObject(database.BlockTableId,
															OpenMode.ForRead) as BlockTable;
				BlockTableRecord acBlkTblRec = t.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
																OpenMode.ForWrite) as BlockTableRecord;
				Polyline polyline = t.GetObjectWrite<Polyline>(Polyline, false);
				polyline.Erase();
				// Resetting the id makes IsDrawn false, so a second call returns early instead of
				// opening an erased object.
				Polyline = ObjectId.Null;
				t.Commit();
			}
		}
		/// <summary>
		/// Refresh a polyline with a new set of points (if pipe parameters have changed) and update attached data
		/// </summary>
		/// <param name="pl">the polyline to update</param>
		/// <param name="p">the pipe data</param>
		private void refresh(Polyline pl, SewageElements.Pipe p)
		{
			List<PolylineVertex<Point2d>> points = new List<PolylineVertex<Point2d>>();
			SewageElements.PipeSegment lastseg = null;
			foreach (var seg in p.Segments)
			{
				// Each segment adds only its start vertex with its bulge; the bulge describes the
				// arc from this vertex to the next one.
				points.Add(new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(seg.Start).GetAs2d(), seg.Bulge));
				lastseg = seg;
			}
			//add the end point of the pipe
			points.Add(new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(lastseg.End).GetAs2d(), 0));

			//the color of the pipe
			pl.Color = helper.Colors.PipeColor;
			// Only SingleLineWidth gets the heavier 0.50 mm weight; every other mode falls back to
			// the default weight.
			if (DrawMode == PipeDrawMode.SingleLineWidth)
				pl.LineWeight = LineWeight.LineWeight050;
			else
				pl.LineWeight = LineWeight.ByLineWeightDefault;
			//replace the points of the pipe to update the view
			pl.ReplacePoints(points.ToArray());
		}
		/// <summary>
		/// Update the entity and data data
		/// </summary>
		/// <param name="pipe">the new pipe data</param>
		public void Update(SewageElements.Pipe pipe)
		{
			Database database = helper.Doc.Database;

			// Only the two single-line modes keep a polyline; any other mode erases the drawn one
			// and stops.
			switch (DrawMode)
			{
				case PipeDrawMode.SingleLine:
				case PipeDrawMode.SingleLineWidth:
					break;
				default:
					DeleteFromDrawing();
					return;
			}

			using (Transaction t = database.TransactionManager.StartTransaction())
			{
				// Open the Block table for read
				BlockTable acBlkTbl = t.GetObject(database.BlockTableId,
															OpenMode.ForRead) as BlockTable;
				BlockTableRecord acBlkTblRec = t.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
																OpenMode.ForWrite) as BlockTableRecord;
				Polyline pl = null;
				//create a new pipe polyline if it wasn't drawn before
				if (Polyline == ObjectId.Null)
				{
					pl = t.CreateEntity<Polyline>(acBlkTblRec, helper.LayerName);
					// Two placeholder points so the new polyline has vertices; refresh replaces
					// them with the real geometry.
					pl.AddPoints(new Point2d(0, 0), new Point2d(1, 1));
					// The extended data ties the entity back to this pipe and network so it can be
					// identified later.
					NetworkXData nxd = new NetworkXData();
					nxd.ElementId = PipeId;
					nxd.NetworkId = helper.NetworkId;
					helper.XData.SaveXData(pl, nxd);
				}
				else
					pl = t.GetObjectWrite<Polyline>(Polyline, false);
				//refresh the pipe geometry with the new data
				refresh(pl, pipe);
				// Stores the id only after refresh, so a newly created entity becomes the tracked
				// polyline.
				Polyline = pl.ObjectId;
				t.Commit();
			}
		}
		/// <summary>
		/// Update the color after global settings have changed
		/// </summary>
		public void RefreshColor()
		{
			// Nothing to recolour when no polyline exists.
			if (!IsDrawn)
				return;
			using (TransactionWrapper t = helper.Doc.StartTransaction())
			{
				Polyline pl = null;
				pl = t.GetObjectWrite<Polyline>(Polyline, false);
				pl.Color = helper.Colors.PipeColor;
				t.Commit();
			}
		}

		/// <summary>
		/// Update the pipe with a new view mode
		/// </summary>
		/// <param name="drawMode">the new view mode</param>
		/// <param name="p">the new pipe data</param>
		public void Update(PipeDrawMode drawMode, SewageElements.Pipe p)
		{
			// The mode is set first because Update reads it to decide whether to draw or delete.
			DrawMode = drawMode;
			Update(p);
		}
	}
}
