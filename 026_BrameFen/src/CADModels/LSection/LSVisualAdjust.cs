/*
 * Builds the visible frame of a longitudinal section from the COM wrapper's data, draws it as a
 * white closed rectangle, and decides which newly created entities are kept or erased against that
 * frame. The constructor fixes the X limits and the top edge, and UpdateRowHeight later lowers the
 * bottom edge to take in the rows below the drawing. Adjust is called per entity inside an open
 * transaction, and Dispose erases the rectangle, so the frame lives only as long as this object.
 */
using System.Collections.Generic;
using CadPlugin.Common;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using System;

namespace BrameFen.CADModels.LSection
{
    public class LSVisualAdjust : IDisposable
    {
		private Document doc { get; }
		double MinX { get; }
		/// <summary>
		/// MinY alone has a setter because UpdateRowHeight moves the bottom edge after
		/// construction.
		/// </summary>
		double MinY { get; set; }
		double MaxX { get; }
		double MaxY { get; }
		private double startStation { get; }
		private double endStation { get; }


		public bool NeedsAdjusting { get; private set; }

		public bool StartStationAdjusted { get; private set; }
		public bool EndStationAdjusted { get; private set; }

		private double referenceHeightY { get; set; }
		/// <summary>
		/// Id of the drawn frame polyline; it is reset to Null once erased, so a second Dispose
		/// does nothing.
		/// </summary>
		private ObjectId boxId = ObjectId.Null;

		public LSVisualAdjust(Document doc, C123InteropWrapper.COM123CADWrapper ls)
		{
			this.doc = doc;

			var startVisibleStation = ls.Sect.VisibleStartStation;
			var endVisibleStation = ls.Sect.VisibleEndStation;
			var vertexCount = ls.SectTerrain.VertexCount;
			var startTerrainStation = ls.SectTerrain[0].dStation;
			var endTerrainStation = ls.SectTerrain[(short)(vertexCount - 1)].dStation;
			var startLSTerrainStation = ls.SectTerrain.GetStationAsLSStation(startTerrainStation);
			var endLSTerrainStation = ls.SectTerrain.GetStationAsLSStation(endTerrainStation);

			var startPosition = ls.Sect.GetStartPosition();
			referenceHeightY = startPosition.dY;
			// Height at the first terrain station; the top edge sits twice this far above the
			// start position, e.g. start Y 100 and height 4 give MaxY 108.
			var maxHeight = ls.SectTerrain.GetHeightAtStationLS(startLSTerrainStation);

			var length = endVisibleStation - startVisibleStation;

			MinX = startPosition.dX;
			MaxY = startPosition.dY + maxHeight * 2;
			MaxX = MinX + length;
			MinY = startPosition.dY;

			var endSectStation = ls.Sect.EndStation;
			startStation = 0;
			endStation = endSectStation;
			// A visible start more than 0.001 from station 0, or a visible end more than 0.001
			// from the section end, counts as a trimmed view.
			StartStationAdjusted = Math.Abs(startVisibleStation) > 0.001;
			EndStationAdjusted = Math.Abs(endVisibleStation - endStation) > 0.001;

			NeedsAdjusting = true;
			// Adjusting is skipped only when the terrain's station range, converted to section
			// stations, fits inside the visible range, e.g. terrain 10..90 inside visible 0..100.
			if (startVisibleStation <= startLSTerrainStation && endLSTerrainStation <= endVisibleStation)
			{
				NeedsAdjusting = false;
			}

			using (var tw = doc.StartTransaction(true))
			{
				var bound = tw.CreateEntity<Polyline>();
				boxId = bound.Id;
				bound.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.White);
				bound.Closed = true;
				// Vertex order matters: UpdateRowHeight rewrites indices 2 and 3 as the bottom
				// corners.
				bound.AddPoints(new Point2d[] {
					new Point2d(MinX, MaxY),
					new Point2d(MaxX, MaxY),
					new Point2d(MaxX, MinY),
					new Point2d(MinX, MinY),
				});
			}



		}

		public void UpdateRowHeight(double sewageLSRowTopY, double sewageLSRowTotalHeight)
		{
			// Example: reference Y 100, row top 5 and total height 20 give MinY 75.
			MinY = referenceHeightY - sewageLSRowTopY - sewageLSRowTotalHeight;
			using (var tw = doc.StartTransaction(true))
			{
				var bound = tw.GetObjectWrite<Polyline>(boxId);
				bound.SetPointAt(2, new Point2d(MaxX, MinY));
				bound.SetPointAt(3, new Point2d(MinX, MinY));
			}
		}


		public void Dispose()
		{
			if (!boxId.IsNull)
			{
				using (var tw = doc.StartTransaction())
				{
					var box = tw.GetObjectWrite<Polyline>(boxId);
					box.Erase();
					tw.Commit();
					boxId = ObjectId.Null;
				}
			}
		}

		/// <summary>
		/// Fits a new entity of the section to its visible frame: kept when no adjusting is needed
		/// or it lies inside; erased (nothing returned) when it lies wholly outside the frame or its
		/// station outside the section. An entity across the frame's edge is kept as it is.
		/// </summary>
		public IEnumerable<Entity> Adjust(TransactionWrapper tw, Entity e, double? station)
		{
			// Bounds are inclusive, so an entity touching the frame counts as inside.
			if (!NeedsAdjusting || IsAllInside(e))
				return new[] { e };
			// Reached only for entities crossing the frame edge or lying wholly outside; the
			// station limits are 0 and the section's end station, both inclusive.
			if (IsAllOutside(e) || (station.HasValue && (station.Value < startStation || station.Value > endStation)))
			{
				if (!e.IsWriteEnabled)
					e.UpgradeOpen();
				e.Erase();
				return new Entity[0];
			}
			return new[] { e };
		}

		bool IsAllOutside(Entity e)
		{
			var ext = e.GeometricExtents;
			if (ext.MaxPoint.X < MinX ||
				ext.MinPoint.X > MaxX ||
				ext.MaxPoint.Y < MinY ||
				ext.MinPoint.Y > MaxY)
			{
				return true;
			}
			return false;
		}

		bool IsAllInside(Entity e)
		{
			var ext = e.GeometricExtents;
			if (ext.MaxPoint.X <= MaxX &&
				ext.MinPoint.X >= MinX &&
				ext.MaxPoint.Y <= MaxY &&
				ext.MinPoint.Y >= MinY)
			{
				return true;
			}
			return false;
		}

		bool IsAnyOutside(Entity e)
		{
			return !IsAllInside(e);
		}

	}
}
