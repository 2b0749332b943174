/*
 * Keeps three 2D polylines in the drawing for one pipe: a middle line along the pipe's segments,
 * and a left and a right line offset from it. Update reads DrawMode to decide whether the lines
 * should exist. On first draw it creates them and tags them with network XData; otherwise it opens
 * the stored ids for write. It then hands them to refresh, which rebuilds all three point lists
 * from the pipe. The three ObjectIds are the shared state, and IsDrawn looks only at the middle
 * id.
 */
using CadPlugin;
using CadPlugin.Common;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using MyUtilities.Extensions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.Layouts.Layout2ds
{
	class PipeDouble2d
	{
		public virtual ObjectId PolylineLeft { get; private set; }
		public virtual ObjectId PolylineRight { get; private set; }
		public virtual ObjectId PolylineMiddle { get; private set; }
		public virtual bool IsDrawn => PolylineMiddle != ObjectId.Null;

		LayoutHelper helper { get; }
		int PipeId { get; }
		public PipeDrawMode DrawMode { get; private set; }

		public PipeDouble2d(int pipeId, bool drawLabels, LayoutHelper helper)
		{
			PipeId = pipeId;
			this.helper = helper;
		}

        /// <summary>
        /// Erases any lines this object currently owns before adopting the given ids, so the
        /// replaced ones do not stay in the drawing.
        /// </summary>
        public void SetExistingEntities(ObjectId polylineLeft, ObjectId polylineRight, ObjectId polylineMiddle)
        {
			DeleteFromDrawing();
			PolylineLeft = polylineLeft;
			PolylineRight = polylineRight;
			PolylineMiddle = polylineMiddle;
		}

		public void DeleteFromDrawing()
		{
            if (IsDrawn == false)
            {
				return;
            }

			helper.Doc.Erase(PolylineLeft, PolylineMiddle, PolylineRight);
			PolylineLeft = ObjectId.Null;
			PolylineRight = ObjectId.Null;
			PolylineMiddle = ObjectId.Null;
		}

		/// <summary>
		/// Builds one vertex per segment start, carrying that segment's bulge, plus a closing
		/// vertex at the last segment's end with bulge 0. For example, two segments give three
		/// vertices. The pipe must have at least one segment, because lastSegment supplies the
		/// closing point.
		/// </summary>
		void refresh(Polyline plLeft, Polyline plRight, Polyline plMiddle, CadPlugin.RenlaTro.SewageElements.Pipe p)
		{
			List<PolylineVertex<Point2d>> middleVertexes = new List<PolylineVertex<Point2d>>();
			CadPlugin.RenlaTro.SewageElements.PipeSegment lastSegment = null;

			foreach (CadPlugin.RenlaTro.SewageElements.PipeSegment segment in p.Segments)
			{
				middleVertexes.Add(new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(segment.Start).GetAs2d(), segment.Bulge));
				lastSegment = segment;
			}
			middleVertexes.Add(new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(lastSegment.End).GetAs2d(), 0));

			plLeft.Color = helper.GetColor(p);
			plRight.Color = helper.GetColor(p);

			if (DrawMode == PipeDrawMode.DoubleLineAllWidth || DrawMode == PipeDrawMode.DoubleLineOuterWidth)
			{
				plLeft.LineWeight = LineWeight.LineWeight050;
				plRight.LineWeight = LineWeight.LineWeight050;
			}


			if (DrawMode == PipeDrawMode.DoubleLineAllWidth)
			{
                // These widths stay on the vertex objects, which are reused below for the left and
                // right lines, so all three lines get width Diameter.
                foreach (PolylineVertex<Point2d> v in middleVertexes)
                {
					v.StartWidth = v.EndWidth = p.Diameter;
				}
			}

			plMiddle.ReplacePoints(middleVertexes.ToArray());

			// Positions are copied out here, before the loops below overwrite the vertices,
			// because the side lines are offset from the middle line.
			var pointsMiddle = middleVertexes.Select(x => x.Point).ToArray();
			IList<Point2d> pointsLeft;
			IList<Point2d> pointsRight;

			// A vertical pipe gets fixed X offsets of 0.01 instead of the radius: middle point (5,
			// 3) gives left (5.01, 3) and right (4.99, 3). The second point of each side line is
			// also raised by 0.01 in Y.
			if (p.IsVertical())
			{
				pointsLeft = pointsMiddle.Select(x => x.Add(new Vector2d(0.01, 0))).ToList();
				pointsRight = pointsMiddle.Select(x => x.Add(new Vector2d(-0.01, 0))).ToList();

				var temp = pointsLeft[1];
				pointsLeft[1] = new Point2d(temp.X, temp.Y + 0.01);

				temp = pointsRight[1];
				pointsRight[1] = new Point2d(temp.X, temp.Y + 0.01);
			}
			else
			{
				// Left uses the negative radius and right the positive one; each list must hold
				// one point per vertex for the loops below.
				pointsLeft = CADCommonHelper.CreateOffsetPoints(pointsMiddle, -p.Radius);
				pointsRight = CADCommonHelper.CreateOffsetPoints(pointsMiddle, p.Radius);
			}

            // Only the vertex positions change; bulges and widths stay on the reused vertices,
            // first for the left line and then for the right.
            for (int i = 0; i < middleVertexes.Count; i++)
            {
				Point2d pt = pointsLeft[i];
				middleVertexes[i].Point = pt;
			}

			plLeft.ReplacePoints(middleVertexes.ToArray());

            for (int i = 0; i < middleVertexes.Count; i++)
            {
				Point2d pt = pointsRight[i];
				middleVertexes[i].Point = pt;
			}

			plRight.ReplacePoints(middleVertexes.ToArray());
		}

		public void Update(CadPlugin.RenlaTro.SewageElements.Pipe pipe)
		{
			// SingleLineHidden, SingleLineWidth and None erase the double lines; every other mode
			// draws them.
			switch (DrawMode)
			{
				case PipeDrawMode.SingleLineHidden:
				case PipeDrawMode.SingleLineWidth:
				case PipeDrawMode.None:
					DeleteFromDrawing();
					return;
			}

			var doc = helper.Doc;
			using (var tr = doc.StartTransaction())
			{
				Polyline plLeft = null;
				Polyline plRight = null;
				Polyline plMiddle = null;

				if (!IsDrawn)
				{
					plLeft = tr.CreateEntity<Polyline>(helper.LayerName);
					plRight = tr.CreateEntity<Polyline>(helper.LayerName);
					plMiddle = tr.CreateEntity<Polyline>(helper.LayerName);

					// New polylines start with the two vertices (0,0) and (1,1); refresh then
					// replaces every point with the pipe's geometry.
					plLeft.AddPoints(new[] { new Point2d(0, 0), new Point2d(1, 1) });
					plRight.AddPoints(new[] { new Point2d(0, 0), new Point2d(1, 1) });
					plMiddle.AddPoints(new[] { new Point2d(0, 0), new Point2d(1, 1) });

					PolylineLeft = plLeft.ObjectId;
					PolylineMiddle = plMiddle.ObjectId;
					PolylineRight = plRight.ObjectId;

					NetworkEntityData networkData = new NetworkEntityData(helper.NetworkId, PipeId);
					helper.XData.SaveData(tr, plLeft, networkData);
					helper.XData.SaveData(tr, plRight, networkData);
					helper.XData.SaveData(tr, plMiddle, networkData);
				}
				else
				{
					plLeft = (Polyline)tr.Tr.GetObject(PolylineLeft, OpenMode.ForWrite);
					plRight = (Polyline)tr.Tr.GetObject(PolylineRight, OpenMode.ForWrite);
					plMiddle = (Polyline)tr.Tr.GetObject(PolylineMiddle, OpenMode.ForWrite);
				}

				refresh(plLeft, plRight, plMiddle, pipe);
				tr.Commit();
			}
		}

		/// <summary>
		/// Unlike refresh, which colors only the side lines, this also sets the middle line's
		/// color.
		/// </summary>
		public void RefreshColor(CadPlugin.RenlaTro.SewageElements.Pipe pipe)
		{
            if (IsDrawn == false)
            {
				return;
            }

			using (var tr = helper.Doc.StartTransaction())
			{
				var plLeft = (Polyline)tr.Tr.GetObject(PolylineLeft, OpenMode.ForWrite);
				var plRight = (Polyline)tr.Tr.GetObject(PolylineRight, OpenMode.ForWrite);
				var plMiddle = (Polyline)tr.Tr.GetObject(PolylineMiddle, OpenMode.ForWrite);
				Color col = helper.GetColor(pipe);
				plLeft.Color = col;
				plRight.Color = col;
				plMiddle.Color = col;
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
