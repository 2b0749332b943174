/*
 * Splits every second line held by a LineManager into a normally coloured part and a
 * light-coloured tail on a separate layer. The constructor must run first, because it turns the
 * colour arguments into AutoCAD colours and creates the "1234_Lines_short" layer before any line
 * is placed on it. DrawShortLines then shortens the chosen lines in place and adds the tail lines
 * through the shared TransactionWrapper.
 */
using CadPlugin.Common;
using SlopeMarker.Marking.Models;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Marking.Services {
	public class LineDrawer {
		TransactionWrapper _tw;
		Autodesk.AutoCAD.Colors.Color _colorLine = null;
		Autodesk.AutoCAD.Colors.Color _colorShortLine = null;

		readonly List<LineWrapper> lines = new List<LineWrapper>();
		double _shortLineScale = 0.5;
		readonly LineManager _lineManager;
		public static string LayerShort = "1234_Lines_short";

		public LineDrawer(LineManager lineManager, TransactionWrapper tw, double shortLineScale = 0.5, System.Drawing.Color? colorLine = null, System.Drawing.Color? colorShortLine = null) {
			_tw = tw;
			_lineManager = lineManager;
			_shortLineScale = shortLineScale;
			// A null argument falls back to black for main lines and light gray for short tails.
			_colorLine = Autodesk.AutoCAD.Colors.Color.FromColor(colorLine ?? System.Drawing.Color.Black);
			_colorShortLine = Autodesk.AutoCAD.Colors.Color.FromColor(colorShortLine ?? System.Drawing.Color.LightGray);

			CADLayerHelper.AddLayerIfDoesntExist(tw.Db, LayerShort);
		}

		public void DrawShortLines () {
			var swapColor = false;

			// Erased lines are skipped before swapColor flips, so the alternation counts only live
			// lines.
			foreach (var item in _lineManager.Lines) {
                var entity = (Line)item;
                if (entity.IsErased) {
					continue;
				}

				var endPoint = entity.EndPoint;
				var vector = entity.StartPoint.GetVectorTo(entity.EndPoint);
				var uVector = vector.GetNormal();
				// With scale 0.5 and a line of length 10, the first live line keeps length 10 and
				// the second is cut to 5.
				var length = swapColor ? vector.Length * (1 - _shortLineScale) : vector.Length;

				entity.EndPoint = entity.StartPoint.Add(uVector * length);

				if (swapColor) {
					var line = _tw.CreateEntity<Line>();
					line.Layer = LayerShort;

					line.EndPoint = endPoint;
					// The tail covers the removed end exactly: for length 10 and scale 0.5 it runs
					// from 5 to 10 along the original direction.
					line.StartPoint = endPoint.Subtract(uVector * vector.Length * _shortLineScale);
					line.Color = _colorShortLine;
				}

				swapColor = !swapColor;
			}
		}
	}
}
