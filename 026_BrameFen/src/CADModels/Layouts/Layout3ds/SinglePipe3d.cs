/*
 * Keeps one 3D polyline in the drawing for a pipe, following its segments with their start and end
 * heights. Update draws only in SingleLineHidden and SingleLineWidth modes and erases the polyline
 * in every other mode. When drawing, it creates and tags a new polyline or opens the stored one.
 * refresh then rebuilds its points inside the same transaction.
 */
using CadPlugin;
using CadPlugin.Common;
using MyUtilities.Extensions;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.Layouts.Layout3ds
{
	class SinglePipe3d
	{
		public ObjectId Polyline3d { get; private set; }
		LayoutHelper helper { get; }
		int PipeId { get; }
		PipeDrawMode DrawMode { get; set; } = PipeDrawMode.None;
		public bool IsDrawn => Polyline3d != ObjectId.Null;

		public SinglePipe3d(int pipeId, LayoutHelper helper)
		{
			PipeId = pipeId;
			this.helper = helper;
		}

		public void FromExistingEntities(ObjectId polyline3dId)
		{
			DeleteFromDrawing();
			Polyline3d = polyline3dId;
		}

		public void DeleteFromDrawing()
		{
			if (IsDrawn == false)
			{
				return;
			}

			helper.Doc.Erase(Polyline3d);
			Polyline3d = ObjectId.Null;
		}

		/// <summary>
		/// Straight segments contribute both endpoints, and arcs contribute their interpolated
		/// points minus the last two. The final segment's end is then appended, so two straight
		/// segments give five points. At least one segment is required, because lastSegment
		/// supplies that end.
		/// </summary>
		void refresh(Polyline3d pl, CadPlugin.RenlaTro.SewageElements.Pipe p, Transaction tr)
		{
			var l = new List<Point3d>();
			CadPlugin.RenlaTro.SewageElements.PipeSegment lastSegment = null;

            foreach (CadPlugin.RenlaTro.SewageElements.PipeSegment s in p.Segments)
            {
                if (s.IsArc)
                {
					IEnumerable<Point3d> interpolatedPoints = CADPolylineHelper.Interpolate(CADGraphicsConverter.ToCADPoint(s.Start).GetAs2d(), CADGraphicsConverter.ToCADPoint(s.End).GetAs2d(), s.Bulge, s.Start.Z, s.End.Z);
					l.AddRange(interpolatedPoints.Take(interpolatedPoints.Count() - 2));
                }
                else
                {
					l.Add(CADGraphicsConverter.ToCADPoint(s.Start));
					l.Add(CADGraphicsConverter.ToCADPoint(s.End));
				}

				lastSegment = s;
			}

			l.Add(CADGraphicsConverter.ToCADPoint(lastSegment.End));

			pl.Color = helper.GetColor(p);

			// Only SingleLineWidth sets weight 0.50; SingleLineHidden keeps whatever weight the
			// polyline already has.
			if (DrawMode == PipeDrawMode.SingleLineWidth)
			{
				pl.LineWeight = LineWeight.LineWeight050;
			}
			
			CADPolylineHelper.ReplacePoints(pl, tr, l.ToArray());
		}

		public void Update(CadPlugin.RenlaTro.SewageElements.Pipe pipe)
		{
			switch (DrawMode)
			{
				case PipeDrawMode.SingleLineHidden:
				case PipeDrawMode.SingleLineWidth:
					break;
				default:
					DeleteFromDrawing();
					return;
			}

			var doc = helper.Doc;
			using (var tr = doc.StartTransaction())
			{
				Polyline3d pl = null;
				if (Polyline3d == ObjectId.Null)
				{
					pl = tr.CreateEntity<Polyline3d>(helper.LayerName);
					// A new polyline starts with the two vertices (0,0,0) and (1,1,1); refresh
					// then replaces every point.
					pl.AddPoints(new[] { new Point3d(0, 0, 0), new Point3d(1, 1, 1) });

					NetworkEntityData networkData = new NetworkEntityData(helper.NetworkId, PipeId);
					helper.XData.SaveData(tr, pl, networkData);
				}
				else
				{
					pl = (Polyline3d)tr.Tr.GetObject(Polyline3d, OpenMode.ForWrite);
				}

				refresh(pl, pipe, tr);
				// The id is stored after refresh, so it refers to the polyline whether it was just
				// created or reopened.
				Polyline3d = pl.ObjectId;

				tr.Commit();
			}
		}

		public void RefreshColor(CadPlugin.RenlaTro.SewageElements.Pipe pipe)
		{
            if (IsDrawn == false)
            {
				return;
            }

			using (var tr = helper.Doc.StartTransaction())
			{
				Polyline3d pl = null;
				pl = (Polyline3d)tr.Tr.GetObject(Polyline3d, OpenMode.ForWrite);
				pl.Color = helper.GetColor(pipe);
				tr.Commit();
			}
		}

		public void Update(PipeDrawMode drawMode, CadPlugin.RenlaTro.SewageElements.Pipe p)
		{
			DrawMode = drawMode;
			Update(p);
		}
	}
}
