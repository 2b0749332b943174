/*
 * Creates the AutoCAD labels for a pipe and its start or end shaft inside the caller's
 * transaction, and returns every entity it created. Each public entry point makes sure the label
 * layers exist, builds a DisplaySelectedData and passes it to CreateShaftLabels or
 * CreatePipeLabels. Shaft labels are stacked downward below the shaft's point. Pipe labels are
 * first laid out near the origin in one or more rows, then aligned at the pipe's XY midpoint, with
 * optional arrows, while PipeOut and PipeIn items are placed on their own at the pipe's start and
 * end. Each entity is appended to model space and registered with the transaction before its
 * properties are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Sewage.Create;
using CadPlugin.Sewage.Create.AdditionalSettings;
using CadPlugin.Sewage.Create.Settings;
using CadPlugin.Sewage.Plannings;
using CadPlugin.Sewage.Plannings.Texts.Pipes;
using MyUtilities.Helpers;

namespace CadPlugin.Sewage.Planning
{
	class DrawTextManager
	{

		/// <summary>
		/// Builds the pipe's labels; the display data comes from the manager, and CreatePipeLabels
		/// reads the pipe geometry from its PipeData.
		/// </summary>
		internal static List<Entity> DrawPipeText(Database db, Transaction tr, BlockTableRecord modelSpace, PipeShaftDataManager mgr, TextDisplayOrdered display)
		{
			CADLayerHelper.AddLayerIfDoesntExist(db, CreatePipe.ShaftLabelLayer);
			CADLayerHelper.AddLayerIfDoesntExist(db, CreatePipe.PipeLabelLayer);
			var entities = new List<Entity>();
			var displayData = DisplaySelectedData.CreateWithEndShaft(mgr);
			CreatePipeLabels(tr, modelSpace, displayData, display, entities);
			return entities;
		}

		internal static List<Entity> DrawEndShaftText(Database db, Transaction tr, BlockTableRecord modelSpace, PipeShaftDataManager mgr, TextDisplayOrdered display)
		{
			CADLayerHelper.AddLayerIfDoesntExist(db, CreatePipe.ShaftLabelLayer);
			var entities = new List<Entity>();
			var displayData = new DisplaySelectedData(){ShaftData = mgr.Data.EndShaft};
			// The label anchor is the shaft point; when a shaft exists, its X and Y are kept and
			// its Z is replaced by the shaft's terrain height. With no shaft, ShaftData is null
			// and the raw point is used.
			var endP = mgr.Data.EndPoint.ToCADPoint();
			if(mgr.Data.EndShaft != null)
				endP = endP.FromCADPoint().GetAs2d().GetWithHeight(mgr.Data.EndShaft.TerrainHeight).ToCADPoint();
			CreateShaftLabels(tr, modelSpace, displayData, endP, display, entities);
			return entities;
		}

		internal static List<Entity> DrawStartShaftText(Database db, Transaction tr, BlockTableRecord modelSpace, PipeShaftDataManager mgr, TextDisplayOrdered display)
		{
			CADLayerHelper.AddLayerIfDoesntExist(db, CreatePipe.ShaftLabelLayer);
			var entities = new List<Entity>();
			var displayData = new DisplaySelectedData(){ShaftData = mgr.Data.StartShaft};
			var endP = mgr.Data.StartPoint.ToCADPoint();
			if(mgr.Data.StartShaft != null)
				endP = endP.FromCADPoint().GetAs2d().GetWithHeight(mgr.Data.StartShaft.TerrainHeight).ToCADPoint();
			CreateShaftLabels(tr, modelSpace, displayData, endP, display, entities);
			return entities;
		}

		static void CreateShaftLabels(Transaction tr, BlockTableRecord modelSpace, DisplaySelectedData displayData, Point3d center, TextDisplayOrdered display, List<Entity> entities)
		{
			var multipOrigin = center;
			// The first label sits one shaft radius below the anchor, or 1 unit below when there
			// is no shaft, and each drawn label moves the next one down by 1.5 times its own text
			// size. For example, radius 0.5 and sizes 0.3 then 0.2 give Y offsets of -0.5 and
			// -0.95.
			var pointYMultip = displayData.ShaftData != null ? -displayData.ShaftData.Radius : -1;
			foreach (var item in display.ShaftDisplayOrder)
			{
				//text is hidden
				if (!item.TextExists(displayData))
					continue;
				// Skipped items do not move the stacking offset, so the drawn labels stay evenly
				// packed.
				if (!item.DrawAsFinal)
					continue;
				var text = item.GetText(displayData);
				var mtext = new MText();
				modelSpace.AppendEntityCurrentLayer(mtext);
				tr.AddNewlyCreatedDBObject(mtext, true);
				mtext.Layer = CreatePipe.ShaftLabelLayer;
				mtext.Color = Color.FromColor(item.TextColor);
				mtext.TextHeight = item.TextSize;
				mtext.Location = multipOrigin.Add(new Vector3d(0, pointYMultip, 0));
				mtext.Contents = text;
				pointYMultip -= item.TextSize*1.5;
				entities.Add(mtext);
			}
		}

		static void CreatePipeLabels(Transaction tr, BlockTableRecord modelSpace, DisplaySelectedData displayData, TextDisplayOrdered display, List<Entity> entities)
		{
			var pipe = displayData.PipeData;
			// The array is indexed by position in PipeDisplayOrder so the configured order
			// survives. Slots for hidden, PipeIn, PipeOut or non-final items stay null and are
			// skipped later.
			var textsInOrder = new Tuple<TextDisplaySingle, MText>[display.PipeDisplayOrder.Count];
			var startP = pipe.StartPoint;
			var directionV = startP.GetVectorTo(pipe.EndPoint);
			var length = new Vector2d(directionV.X, directionV.Y).Length;
			// Rows may be at most 75% of the pipe's horizontal length; a pipe 20 units long in XY
			// allows rows 15 units wide.
			var maxMtextW = 0.75 * length;
			
			double startX = 0;

			double height = 0;//max height of upper row of texts
			double fullHeight = 0;//max height of all text 
			
			TextDisplaySingle pipeOut = null;
			TextDisplaySingle pipeIn = null;
			int count = 0;
			//creates actual texts.
			for (var index = 0; index < display.PipeDisplayOrder.Count; index++)
			{
				TextDisplaySingle item = display.PipeDisplayOrder[index];
				//text is hidden
				if (!item.TextExists(displayData))
					continue;
				//finds out exception texts.
				if (item is PipeOut)
				{
					pipeOut = item;
					continue;
				}
				if (item is PipeIn)
				{
					pipeIn = item;
					continue;
				}
				if (!item.DrawAsFinal)
					continue;

				var mtext = new MText();
				modelSpace.AppendEntityCurrentLayer(mtext);
				tr.AddNewlyCreatedDBObject(mtext, true);
				mtext.Layer = CreatePipe.PipeLabelLayer;
				mtext.Color = Color.FromColor(item.TextColor);
				mtext.TextHeight = item.TextSize;
				mtext.Contents = item.GetText(displayData);
				mtext.Location = new Point3d(startX, 0, 0);
				entities.Add(mtext);
				count++;
				//adds each to top row list
				textsInOrder[index] = new Tuple<TextDisplaySingle, MText>(item, mtext);

				if (item.TextSize > height)
					height = item.TextSize;
				// GeometricExtents is read after Contents and TextHeight are set, so the measured
				// width is that of the real text. Each text adds its width plus a gap equal to its
				// text size.
				startX += mtext.GeometricExtents.MaxPoint.X - mtext.GeometricExtents.MinPoint.X + item.TextSize;
			}
			// With no regular text drawn there is nothing to anchor to, so no arrows and no PipeIn
			// or PipeOut text are created either.
			if(count == 0)
				return;
			fullHeight = height;
			
			// lastSum is the row width used to centre the text along the pipe. It includes the
			// trailing gap and is replaced by the first row's width if the texts wrap.
			var lastSum = startX;
			var list = new List<List<MText>> {};
			//creates second row if needed.
			if (startX > maxMtextW)
			{
				startX = 0;
				height = 0;
				
				double newPointY = 0;
				
				var mtexts = new List<MText>();
				
				for (var index = 0; index < textsInOrder.Length; index++)
				{
					var item = textsInOrder[index];
					if (item == null)
						continue;
					var mtext = item.Item2;
					var displaySing = item.Item1;
					var sum = mtext.GeometricExtents.MaxPoint.X - mtext.GeometricExtents.MinPoint.X;
					// A new row starts only when the current row already holds a text, so a single
					// text wider than the limit still gets a row of its own. Each new row is
					// lowered by 1.3 times the tallest text size of the row before it.
					if (mtexts.Count > 0 && startX + sum > maxMtextW)
					{
						//this is a special case which causes rightside upper row to be with 0 elements
						if (list.Count == 0)
						{
							// Only the first break records the first row's height and width, which
							// later drive centring and the offset from the pipe. If no break
							// happens, the single-row values are kept.
							fullHeight = height;
							lastSum = startX;
						}
						newPointY -= height*1.3;
						startX = 0;
						height = 0;
						list.Add(mtexts);
						mtexts = new List<MText>();
					}
				
					mtexts.Add(mtext);
					mtext.Location = new Point3d(startX, newPointY, 0);
					startX = startX + sum + displaySing.TextSize;
					if (displaySing.TextSize > height)
						height = displaySing.TextSize;
				}
				if(mtexts.Count > 0)
					list.Add(mtexts);
			}
			else
			{
				list.Add(textsInOrder.Where(x => x != null).Select(x => x.Item2).ToList());
			}

			//moves first element to correct position
			if (list.Count > 0 && list[0].Count > 0)
			{
				foreach (var mText in list[0])
				{
					// Each text of the first row is moved down by the difference between the row's
					// tallest text size and its own size.
					var mat = Matrix3d.Displacement(new Vector3d(0, -(fullHeight - mText.TextHeight), 0));
					mText.TransformBy(mat);
				}
			}
			
			//moves second row to the datum 
			var defaultXdir = new MyUtilities.Geometry.Vector3d(1, 0, 0);
			double angle = defaultXdir.GetAngleDegXY(pipe.StartPoint.GetVectorTo(pipe.EndPoint));
			// A direction outside -90..90 degrees would make the text read upside down, so the
			// angle is turned by 180 degrees (135 becomes -45) and the horizontal shift is
			// mirrored.
			var upside = angle < -90 || 90 < angle;
			// This centres the first row on the pipe: for a length of 20 and lastSum of 12, the
			// shift is 10 - 6 = 4.
			var xMov = (length)/2 - (lastSum)/2;

			//specialCase
			if (upside)
			{
				angle = angle > 0 ? angle - 180 : angle + 180;
				xMov = -(length)/2 - (lastSum)/2;
			}

			// The offset from the pipe axis is half the diameter plus 10% of the first row's
			// height; a diameter of 0.3 and a height of 0.5 give 0.2.
			var delta = pipe.Diameter/2 + 0.1*(fullHeight);

			//rotates texts from second row to correct position
			var par = new CADMTextHelper.MTextParameters()
			{
				TextDelta = delta,
				RotateToKeepHorizont = true,
				RotationType = CADMTextHelper.HorizontRotation.TextMiddlePointOnLine,
				TextAlignment = CADMTextHelper.TextAlignment.BottomMiddle
			};
			var matUpper = Matrix3d.Displacement(new Vector3d(xMov, (fullHeight + delta), 0));
			matUpper = matUpper.PreMultiplyBy(Matrix3d.Rotation(MyUtilities.Helpers.Calculations.DegreesToRadians(angle), Vector3d.ZAxis, new Point3d()));
			matUpper = matUpper.PreMultiplyBy(Matrix3d.Displacement(pipe.StartPoint.ToCADPoint().GetAsVector()));
			var matLower = Matrix3d.Displacement(new Vector3d(xMov, fullHeight*1.3 - delta, 0));
			matLower = matLower.PreMultiplyBy(Matrix3d.Rotation(MyUtilities.Helpers.Calculations.DegreesToRadians(angle), Vector3d.ZAxis, new Point3d()));
			matLower = matLower.PreMultiplyBy(Matrix3d.Displacement(pipe.StartPoint.ToCADPoint().GetAsVector()));

			bool first = true;

			par.TextAlignment = CADMTextHelper.TextAlignment.BottomMiddle;

			// Every row is aligned at the pipe's midpoint. The first row uses BottomMiddle and
			// later rows use TopMiddle. The offset stays at delta for the second row and then
			// grows by each row's tallest text plus delta; with delta 0.2 and a second row 0.3
			// tall, the third row sits at 0.7.
			foreach (var item in list)
			{
				var startV = pipe.StartPoint;
				var vect = startV.GetVectorTo(pipe.EndPoint);
				var newPoint = startV.Add(vect.GetUnitVector().Multiply(vect.Length/2));
				var textDeltaPrev = par.TextDelta;
				
				CADMTextHelper.AlignWithVector(item, newPoint.GetAs2d(), vect.GetAs2d(), par);
				par.TextAlignment = CADMTextHelper.TextAlignment.TopMiddle;

				var delt = item.Max(x => x.TextHeight);
				if (first)
				{
					par.TextDelta = delta;
				}
				else
				{
					par.TextDelta = par.TextDelta + delt + delta;
				}

				first = false;
			}
			
			// The arrow vector is reversed for upside-down pipes, matching the Against direction
			// set on the arrows.
			var sign = directionV;
			if(upside)
				sign = sign.Negate();
			if (AdditionalSettings.Instance.DrawArrowInText)
			{
				// The text arrow is scaled from the first row's height and attached to the first
				// text of the first row, which always exists once count is above zero.
				CADArrowHelper.ArrowParameters arrPar = new CADArrowHelper.ArrowParameters(fullHeight*3, fullHeight*0.9, 0.5, 0.5, 0.2, 1);
				var pos = CADArrowHelper.ArrowPositionText.LeftMiddle;
				arrPar.Direction = upside ? CADArrowHelper.ArrowDirection.Against : CADArrowHelper.ArrowDirection.Along;
				var lin = new Polyline();
				lin.Color = Color.FromColor(AdditionalSettings.Instance.ArrowColor);
				lin.Layer = CreatePipe.PipeLabelLayer;
				modelSpace.AppendEntityCurrentLayer(lin);
				tr.AddNewlyCreatedDBObject(lin, true);
				entities.Add(lin);
				CADArrowHelper.CreateArrowAndAlign(lin, list[0][0], sign.GetAs2d(), arrPar, pos);
			}
			
			if (AdditionalSettings.Instance.DrawArrowOnPipe)
			{
				var w = pipe.Diameter * 0.8;
				var a1 = w*0.2;
				var a2 = w*4;
				var a3 = w*2;
				var a4 = w*2;
				var lin = new Polyline();
				modelSpace.AppendEntityCurrentLayer(lin);
				tr.AddNewlyCreatedDBObject(lin, true);
				entities.Add(lin);
				
				lin.Color = Color.FromColor(AdditionalSettings.Instance.ArrowColor);
				lin.Layer = CreatePipe.PipeLabelLayer;
				double w1 = pipe.Diameter;
				// The on-pipe arrow is scaled from the pipe diameter and placed at the pipe's
				// midpoint.
				CADArrowHelper.ArrowParameters arrPar = new CADArrowHelper.ArrowParameters(w1*3, w1*0.8, 0.5, 0.5, 0.2, 1);
				arrPar.Direction = upside ? CADArrowHelper.ArrowDirection.Against : CADArrowHelper.ArrowDirection.Along;
				var pos = CADArrowHelper.ArrowPositionPoint.Middle;
				var val = (startP.GetAs2d().Add((directionV.GetAs2d().GetUnitVector().Multiply(directionV.Length / 2))));
				CADArrowHelper.CreateArrow(lin, val, sign.GetAs2d(), arrPar, pos);
			}
			
			
			//adds texts from pipes in
			//adds text from pipes out
			startP = pipe.StartPoint;
			directionV = startP.GetVectorTo(pipe.EndPoint);
			angle = defaultXdir.GetAngleDegXY(pipe.StartPoint.GetVectorTo(pipe.EndPoint));
			// The PipeOut text is drawn at the pipe's start point, top-left aligned, and offset by
			// half its text height.
			if (pipeOut != null && pipeOut.DrawAsFinal)
			{
				var textOut = new MText();
				modelSpace.AppendEntityCurrentLayer(textOut);
				tr.AddNewlyCreatedDBObject(textOut, true);
				entities.Add(textOut);
				
				textOut.TextHeight = pipeOut.TextSize;
				textOut.Color = Color.FromColor(pipeOut.TextColor);
				textOut.Layer = CreatePipe.PipeLabelLayer;
				textOut.Contents = pipeOut.GetText(displayData);

				var box = new CADMTextHelper.MTextParameters();
				box.RotateToKeepHorizont = true;
				box.RotationType = CADMTextHelper.HorizontRotation.TextCenterPoint;
				box.TextAlignment = CADMTextHelper.TextAlignment.TopLeft;
				box.TextDelta = textOut.TextHeight / 2;
				CADMTextHelper.AlignWithVector(textOut, startP.GetAs2d(), directionV.GetAs2d(), box);
				
				// Alignment is given only a 2D point, so the start point's Z is put back
				// afterwards.
				textOut.Location = new Point3d(textOut.Location.X, textOut.Location.Y, startP.Z);
			}
			// The PipeIn text mirrors PipeOut: it sits at the end point, bottom-right aligned, and
			// its Z is taken from the end point.
			if (pipeIn != null && pipeIn.DrawAsFinal)
			{
				var textOut = new MText();
				modelSpace.AppendEntityCurrentLayer(textOut);
				tr.AddNewlyCreatedDBObject(textOut, true);
				entities.Add(textOut);
				
				textOut.TextHeight = pipeIn.TextSize;
				textOut.Color = Color.FromColor(pipeIn.TextColor);
				textOut.Layer = CreatePipe.PipeLabelLayer;
				textOut.Contents = pipeIn.GetText(displayData);

				var box = new CADMTextHelper.MTextParameters();
				box.RotateToKeepHorizont = true;
				box.RotationType = CADMTextHelper.HorizontRotation.TextMiddlePointOnLine;
				box.TextAlignment = CADMTextHelper.TextAlignment.BottomRight;
				box.TextDelta = textOut.TextHeight / 2;
				CADMTextHelper.AlignWithVector(textOut, pipe.EndPoint.GetAs2d(), directionV.GetAs2d(), box);

				textOut.Location = new Point3d(textOut.Location.X, textOut.Location.Y, pipe.EndPoint.Z);
			}
		}
	}
}
