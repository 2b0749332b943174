/*
 * Draws the left and right outlines from an OutlineCalculator as AutoCAD polylines, two per side:
 * one for processed points, which grows by appending, and one for current points, whose vertices
 * are replaced. A SingleSide per side keeps both polyline IDs, the point counts already drawn and
 * the last current point. Draw uses these to skip a side whose lists have not changed. Draw must
 * run before Redraw, because only Draw creates the polylines whose IDs Redraw opens. Delete erases
 * them and resets the IDs and counts, so the next Draw creates fresh ones.
 */
using Autotrack.Models.OutlineCalculations;
using Autotrack.Models.Drawing.VehicleDrawers;
using CadPlugin.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autotrack.Models.VehicleBuilders;
using MyUtilities.Extensions;
using DrawingColor = System.Drawing.Color;

namespace Autotrack.Models.Drawing.NonVehicleDrawers
{
	public class OutlineDrawer : NonVehicleDrawer
	{
		public OutlineDrawer(Vehicle v, OutlineCalculator outline) : base(v)
		{
			calculator = outline;

			red = Color.FromColor(DrawingColor.Red);
			blue = Color.FromColor(DrawingColor.Purple);
			purple = Color.FromColor(DrawingColor.Blue);

			leftSide = new SingleSide();
			rightSide = new SingleSide();
		}

		/// <summary>
		/// Creates a standalone polyline, red unless a color is given; it is not stored in either
		/// SingleSide, so Delete does not erase it.
		/// </summary>
		public void DrawPolyline(TransactionWrapper tw, IEnumerable<Point2d> points, DrawingColor? color = null)
		{
			var pl = tw.CreateEntity<Polyline>();
			pl.LineWeight = LineWeight.LineWeight040;
			pl.Color = Color.FromColor(color ?? DrawingColor.Red);
			pl.AddPoints(points);
		}

		public override void Delete(Autodesk.AutoCAD.ApplicationServices.Document doc)
		{
			leftSide.Delete(doc);
			rightSide.Delete(doc);
		}

		public override void Dispose()
		{
		}

		/// <summary>
		/// Rewrites all four polylines from the calculator's full lists instead of appending; it
		/// fails if Draw has not yet created them, since the IDs would still be null.
		/// </summary>
		public void Redraw(TransactionWrapper tw)
		{
			var pl = tw.GetObjectWrite<Polyline>(leftSide.ProcessedPlId);
			pl!.ReplacePoints(calculator.ProcessedPointsLeft);
			leftSide.ProcessedCount = calculator.ProcessedPointsLeft.Count;
            // Switches the polyline back to read mode, so the next GetObjectWrite reopens an
            // object that is only open for reading.
            pl.DowngradeOpen();

            pl = tw.GetObjectWrite<Polyline>(rightSide.ProcessedPlId);
			pl!.ReplacePoints(calculator.ProcessedPointsRight);
			rightSide.ProcessedCount = calculator.ProcessedPointsRight.Count;
            pl.DowngradeOpen();

            pl = tw.GetObjectWrite<Polyline>(leftSide.CurrentPlId);
			pl!.ReplacePoints(calculator.CurrentPointsLeft);
            pl.DowngradeOpen();

            pl = tw.GetObjectWrite<Polyline>(rightSide.CurrentPlId);
			pl!.ReplacePoints(calculator.CurrentPointsRight);
            pl.DowngradeOpen();
        }

		public override void Draw(TransactionWrapper tw)
		{
			drawOneSide(tw, leftSide, calculator.ProcessedPointsLeft, calculator.CurrentPointsLeft);
			drawOneSide(tw, rightSide, calculator.ProcessedPointsRight, calculator.CurrentPointsRight);
        }

		private void drawOneSide(TransactionWrapper tw, SingleSide p, IReadOnlyList<Point2d> processedPoints, IReadOnlyList<Point2d> currentPoints)
		{
			int processedTotal = processedPoints.Count;
			int currentTotal = currentPoints.Count;
			Point2d? currentLastPoint = currentPoints.LastOrDefault();

			// Skips the side only when both counts match what was last drawn and the last current
			// point is unchanged.
			if (!(p.ProcessedCount == processedTotal && p.CurrentCount == currentTotal && currentLastPoint != null && currentLastPoint == p.LastFrontPoint))
			{
				Polyline? pl;

				if (p.ProcessedPlId.IsNull)
				{
                    pl = tw.CreateEntity<Polyline>(getSettings().Layers.Outline);
                    pl.Color = purple;
                    pl.LineWeight = LineWeight.LineWeight035;
                    p.ProcessedPlId = pl.Id;
				}
				else
				{
					pl = tw.GetObjectWrite<Polyline>(p.ProcessedPlId);
				}

				// Only processed points past the count already drawn are appended: with
				// ProcessedCount 5 and 8 processed points, 3 are added. Earlier processed points
				// are assumed final.
				var newPoints = processedPoints.Skip(p.ProcessedCount);
				if (newPoints.Any()) pl!.AddPoints(newPoints);

				pl!.DowngradeOpen();

				if (p.CurrentPlId.IsNull)
				{
                    pl = tw.CreateEntity<Polyline>(getSettings().Layers.Outline);
                    pl.Color = Color.FromColor(DrawingColor.Orange);
                    p.CurrentPlId = pl.Id;
				}
				else
				{
					pl = tw.GetObjectWrite<Polyline>(p.CurrentPlId);
				}

				// With fewer than 2 current points, the polyline keeps its previous vertices.
				if (currentPoints.Count >= 2) pl!.ReplacePoints(currentPoints);
				pl!.DowngradeOpen();

				// Records what was drawn so the check above can skip the next call when nothing
				// changed.
				p.ProcessedCount = processedTotal;
				p.CurrentCount = currentTotal;
				p.LastFrontPoint = currentLastPoint.GetValueOrDefault();
			}
		}

		/// <summary>
		/// Returns an empty sequence; the outline polylines are erased through Delete rather than
		/// reported here.
		/// </summary>
		public override IEnumerable<ObjectId> GetObjectIds()
		{
			yield break;
		}

		private OutlineCalculator calculator { get; }

		private class QueuedData
		{
			public List<Point2d> ProcessedPoints { get; } = new List<Point2d>();

			public List<Point2d> CurrentPoints { get; set; }
		}

		//flow control
		QueuedData leftQueue = new QueuedData();
		QueuedData rightQueue = new QueuedData();

		//processed points = polylines of already final points
		//current points = polylines of points that may still become processed
		SingleSide leftSide, rightSide;
		/// <summary>
		/// Holds the drawing state for one side of the outline.
		/// </summary>
		private class SingleSide : IDisposable
		{
			public ObjectId ProcessedPlId { get; set; } = ObjectId.Null;

			public int ProcessedCount { get; set; } = 0;

            public ObjectId CurrentPlId { get; set; } = ObjectId.Null;

            public int CurrentCount { get; set; } = 0;

			private Point2d lastFrontPoint = new Point2d();

			public Point2d LastFrontPoint { get => this.lastFrontPoint; set => this.lastFrontPoint = value; }

			public void Delete(Autodesk.AutoCAD.ApplicationServices.Document doc)
			{
				doc.Erase(new ObjectId[] { ProcessedPlId, CurrentPlId });
                ProcessedPlId = ObjectId.Null;
                CurrentPlId = ObjectId.Null;
                // Zero counts make the next Draw redraw every processed point into a newly created
                // polyline.
                ProcessedCount = 0;
				CurrentCount = 0;
			}

			public void Dispose()
			{
			}
		}

		Color red;
		Color purple;
		Color blue;
	}

}
