/*
 * Drives an interactive command that lays out a chain of sewer pipes and shafts in model space,
 * working downstream from a picked start point or upstream from a picked end point. Start picks
 * that point and a terrain-height source, then loops. Each pass, a view controller returns a
 * CloseReason: SelectEndPoint drags the next pipe with a jig, Draw commits the pipe, shafts and
 * labels, Finish builds summary polylines, and Cancel erases everything drawn. The
 * PipeShaftDataManager holds the state shared across passes, and its Calculation and
 * TerrainHeightCalculator are replaced before every jig.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Acad = Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.Sewage.Planning;
using CadPlugin.Sewage.Plannings;
using CadPlugin.Sewage.Create;
using CadPlugin.Sewage.Planning.Calculations.OffsetCalculations;
using CadPlugin.Sewage.Planning.PipeShaftDataManagers;
using MyUtilities.Geometry;
using CadPlugin.Common;
using CadPlugin.Sewage.Create.AdditionalSettings;
using CadPlugin.Sewage.Create.Settings;
using CadPlugin.Sewage.Planning.Calculations.SegmentDecoraters;
using CadPlugin.PipeEntitiesJigs;

namespace CadPlugin.Sewage.Create
{
	/// <summary>
	/// Holds only static entry points and private helpers, so it keeps no per-command state beyond
	/// the layer names.
	/// </summary>
	class CreatePipe
	{
		/// <summary>
		/// Layers
		/// </summary>
		public static String ShaftLabelLayer = "123_Schacht_InfoTexte";
		public static String ShaftCoverLayer = "123_Schacht_DeckelHoehe";
		public static String ShaftTerrainLayer = "123_Schacht_GelaendeHoehe";
		public static String ShaftPipeInLayer = "123_Schacht_EinlaufHoehe";
		public static String ShaftPipeOutLayer = "123_Schacht_SohlHoehe";
		public static String ShaftBottomLayer = "123_Schacht_BodenHoehe";
		public static String PipeLabelLayer = "123_Haltung_InfoTexte";
		public static String Pipe3dDoubleLineLayer = "123_Haltung_3D_Rohr";
		/// <summary>
		/// Used by CreateFinish for the pipe-bottom 3D polyline, while the 2D help layer takes its
		/// plan projection and the 3D help layer takes the terrain polyline.
		/// </summary>
		public static String Pipe3dPolyLayer = "123_Strang_SohlLinie";
		public static String Pipe2dHelpLayer = "123_Strang_Hilfslinie";
		public static String Pipe3dHelpLayer = "123_Strang_Gelaendelinie";

		/// <summary>
		/// Runs one upstream pipe in a fixed sequence. It sets up both shafts, drags the end with a
		/// jig in one transaction, then redraws the final entities from the updated manager data in
		/// a second transaction.
		/// </summary>
		internal static void StartUpstream_Test(Autodesk.AutoCAD.ApplicationServices.Document doc)
		{
			var ed = doc.Editor;
			var db = doc.Database;
			PipeShaftDataManager mgr = new UpstreamManager();
			mgr.CreateStartShaft(true);
			mgr.CreateEndShaft(true);
			// This calculation has zero shaft radii and is replaced further down once the radii
			// are read. The casts below require both shafts to be ShaftData instances.
			mgr.Calculation = new OffsetUpstream(0, 0);
			((ShaftData)mgr.Data.EndShaft).MinPipeOutDeltaUsed = true;
			((ShaftData)mgr.Data.EndShaft).MinPipeOutDelta = 1.5;
			((ShaftData)mgr.Data.StartShaft).MinPipeOutDeltaUsed = true;
			((ShaftData)mgr.Data.StartShaft).MinPipeOutDelta = .3;

			PromptPointOptions opts = new PromptPointOptions("\nSelect start point: ");
			var pres = ed.GetPoint(opts);
			if (pres.Status != PromptStatus.OK)
				return;
			var point = pres.Value;
			// Start and end get the same point, so the pipe has zero length until the jig moves
			// the end.
			mgr.SetStartPoint(point.FromCADPoint());
			mgr.SetEndPoint(point.FromCADPoint());

			// The dashed guide objects stay visible during the drag and are deleted only after the
			// jig transaction commits.
			var dashedObjs = new DashedObjects(db, ed);
			dashedObjs.Create(mgr);

			ed.Regen();

			// A point-based terrain calculator built from a default point, unlike Start, which
			// lets the user choose the height source.
			TerrainCalculator calc = new PointTerrainHeight(new Point3d());

			double startSHaftRadius = mgr.Data.StartShaft != null ? mgr.Data.StartShaft.Radius : 0.0;
			double endSHaftRadius = mgr.Data.EndShaft != null ? mgr.Data.EndShaft.Radius : 0.0;

			PipeCalculation pipeCalc = new OffsetUpstream(startSHaftRadius, endSHaftRadius);

			// The segment decorator wraps the offset calculation instead of replacing it, so both
			// apply when segments are used.
			if (mgr.Data.Pipe.SegmentsUsed)
			{
				var segmDecorator = new SegmentUpstream(pipeCalc,
											   mgr.Data.Pipe.SegmentLength,
											   mgr.Data.Pipe.StartEndSegmentLength);
				pipeCalc = segmDecorator;
			}

			mgr.Calculation = pipeCalc;
			mgr.TerrainHeightCalculator = calc;

			JiggerCalculation jigger = new OffsetJiggerUpstream(mgr.Data.StartPoint.ToCADPoint(),
										   startSHaftRadius,
										   endSHaftRadius,
										   mgr.Data.Pipe.Slope,
										   mgr.Data.Pipe.SegmentLength);

			// Links the jigger's live data to the manager, so the text manager can follow the
			// cursor.
			var jiggData = new JigDataUpdater(jigger.Data, mgr);

			var mainTextOrder = AdditionalSettings.AdditionalSettings.Instance.TextOrder;

			using (var trans = db.TransactionManager.StartTransaction())
			{
				var btbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

				var ms = trans.GetObject(btbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

				EntitiesManager entitiesMgr = new EntitiesManager(mgr.Data, trans, db);
				entitiesMgr.InitializeJig(ms, mgr.Data.StartPoint.ToCADPoint());

				JigTextManager textMgr = new JigTextManager(mgr, trans, ms, WaterDirection.Upstream, jiggData);
				textMgr.Initialize(mainTextOrder, mgr.Data.StartPoint.ToCADPoint());

				List<Entity> toDelteEntitys = new List<Entity>();

				// For a first pipe the start shaft labels are drawn only for the drag and erased
				// right after it.
				if (!mgr.PreviousDataExists)
					toDelteEntitys = DrawTextManager.DrawStartShaftText(db, trans, ms, mgr, mainTextOrder);

				ed.Regen();

				List<Entity> jiggingEntities = new List<Entity>();
				// The end shaft entity moves with the cursor, so it is added to the entities the
				// jig transforms.
				var startShaft = entitiesMgr.EndShaft;
				if (startShaft != null)
					jiggingEntities.Add(startShaft);

				jiggingEntities.AddRange(textMgr.Texts);
				jiggingEntities.AddRange(entitiesMgr.jiggingEntities);
				LineWithEntitiesJigger lineJig = new LineWithEntitiesJigger(entitiesMgr.Line, jiggingEntities, jigger, ed.CurrentUserCoordinateSystem);

				var keywords = new String[] { "Newface", "toBack" };

				lineJig.SetMessage("\nSelect point", String.Join(" ", keywords));

				var jigRes = ed.Drag(lineJig);

				// The temporary labels must go before commit, because the second transaction draws
				// the permanent ones again.
				toDelteEntitys.ForEach(x => x.Erase());
				toDelteEntitys.Clear();

				entitiesMgr.Finish();
				textMgr.Finish();

				trans.Commit();
			}


			dashedObjs.Delete();


			// Draws the permanent pipe, shafts and labels from the data the jig left in the
			// manager.
			using (Transaction trans = db.TransactionManager.StartTransaction())
			{
				var btbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

				var ms = trans.GetObject(btbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

				var entities = EntitiesManager.DrawEntities(db, trans, ms, mgr.Data);
				var pipeTexts = DrawTextManager.DrawPipeText(db, trans, ms, mgr, mainTextOrder);

				List<Entity> toDeleteEntities = new List<Entity>();

				if (!mgr.PreviousDataExists)
					toDeleteEntities = DrawTextManager.DrawStartShaftText(db, trans, ms, mgr, mainTextOrder);

				List<ObjectId> list = new List<ObjectId>();
				list.AddRange(entities.Select(x => x.ObjectId));
				list.AddRange(pipeTexts.Select(x => x.ObjectId));
				list.AddRange(toDeleteEntities.Select(x => x.ObjectId));

				trans.Commit();
			}
		}

		/// <summary>
		/// Entry point for the multi-pipe command in the given flow direction. It returns after
		/// Finish, after Cancel, or when the user cancels one of the first two prompts.
		/// </summary>
		internal static void Start(Autodesk.AutoCAD.ApplicationServices.Document doc, WaterDirection waterDir)
		{
			// A fresh MText gives the drawing's default text color, which is stored in the
			// settings before any labels are drawn.
			MText defaultText = new MText();
			AdditionalSettings.AdditionalSettings.DefaultTextColor = defaultText.Color.ColorValue;
			defaultText.Dispose();

			// Holds one inner list of ObjectIds for each Draw pass. Cancel erases all of them, and
			// the "back" keyword in SelectEndPoint removes the last one.
			List<List<ObjectId>> entitiesByShafts = new List<List<ObjectId>>();
			Editor ed = doc.Editor;
			Database db = doc.Database;

			var dataManager = (PipeShaftDataManager)null;
			PipeCalculation offsetCalculator = null;

			// For a WaterDirection other than these two cases, both variables stay null.
			switch (waterDir)
			{
				case WaterDirection.Downstream:
					dataManager = new DownstreamManager();
					offsetCalculator = new OffsetDownstream(0, 0);
					break;
				case WaterDirection.Upstream:
					dataManager = new UpstreamManager();
					offsetCalculator = new OffsetUpstream(0, 0);
					break;
			}

			TerrainCalculatorFactory factory = null;

			dataManager.CreateStartShaft(true);
			dataManager.CreateEndShaft(true);
			dataManager.Calculation = offsetCalculator;
			string startText = "";

			// Downstream flow begins at the start point and upstream flow at the end point, so the
			// first pick is whichever point stays fixed.
			switch (waterDir)
			{
				case WaterDirection.Downstream:
					startText = "Select start point: ";
					break;
				case WaterDirection.Upstream:
					startText = "Select end point: ";
					break;
			}


			PromptPointOptions opts = new PromptPointOptions("\n" + startText);

			var pr = ed.GetPoint(opts);
			if (pr.Status != PromptStatus.OK)
				return;
			var point = pr.Value;

			// Repeats until a valid height type or number is given. Arbitrary input is allowed so
			// a height can be typed instead of a keyword.
			while (true)
			{
				PromptKeywordOptions heightKeywordsOpts = new PromptKeywordOptions("\nSelect height type (Current = " + point.Z.ToStringInvariant(2, false) + ") : ");
				heightKeywordsOpts.AllowArbitraryInput = true;
				var heights0 = "Current";
				var heights1 = "Point";
				var heights2 = "Face3d";
				heightKeywordsOpts.Keywords.Add(heights0);
				heightKeywordsOpts.Keywords.Add(heights1);
				heightKeywordsOpts.Keywords.Add(heights2);
				heightKeywordsOpts.Keywords.Default = heights0;

				var res = ed.GetKeywords(heightKeywordsOpts);
				if (res.Status != PromptStatus.OK)
					return;
				var txt = res.StringResult;
				// A typed number replaces only the Z of the picked point and is then handled as
				// "Current". For example, "12.5" gives Z = 12.5. Text that is not a number prints
				// a message and prompts again.
				if (txt != heights0 && txt != heights1 && txt != heights2)
				{
					double newH;
					if (!txt.TryParseInvariant(out newH))
					{
						ed.WriteMessage("New height is not a number!\n");
						continue;
					}
					point = new Acad.Point3d(point.X, point.Y, newH);
					txt = heights0;
				}
				// "Current" fixes the height now. "Point" and "Face3d" defer the prompt to
				// GetCalculator, which SelectEndPoint calls on every pass.
				if (txt == heights0)
					factory = new StartPointHeightFactory(db, ed, point);
				else if (txt == heights1)
					factory = new PointHeightFactory(db, ed);
				else if (txt == heights2)
					factory = new Face3dFactory(db, ed);
				break;
			}

			// Stores the fixed point at the end of the pipe where the chain begins for this
			// direction.
			switch (waterDir)
			{
				case WaterDirection.Downstream:
					dataManager.SetStartPoint(point.FromCADPoint());
					break;
				case WaterDirection.Upstream:
					dataManager.SetEndPoint(point.FromCADPoint());
					break;
			}

			var textOrdered = AdditionalSettings.AdditionalSettings.Instance.TextOrder;

			// Set by SelectEndPoint when the user asks for a new face or sends a face to the back.
			// The next pass then skips the view controller and goes straight back to the jig.
			bool reselect3DFace = false;

			ViewData viewData = new ViewData();

			while (true)
			{
				CloseReason doWhile;

				if (!reselect3DFace)
				{
					switch (waterDir)
					{
						case WaterDirection.Downstream:
							doWhile = PipeShaftViewController.RunDownstream(dataManager, viewData);
							break;
						case WaterDirection.Upstream:
							doWhile = PipeShaftViewController.RunUpstream(dataManager, viewData);
							break;
						default:
							doWhile = CloseReason.Cancel;
							break;
					}
				}
				else
					doWhile = CloseReason.SelectEndPoint;
				// Cleared at once, so only a single pass skips the controller.
				reselect3DFace = false;

				switch (doWhile)
				{
					case CloseReason.SelectEndPoint:
						SelectEndPoint(waterDir, entitiesByShafts, ed, db, dataManager, factory, textOrdered, ref reselect3DFace, viewData);
						break;

					case CloseReason.Draw:
						// Commits the current pipe and its shafts, and draws only the label groups
						// enabled in viewData.
						using (Transaction trans = db.TransactionManager.StartTransaction())
						{
							var btbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

							var ms = trans.GetObject(btbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

							var entities = EntitiesManager.DrawEntities(db, trans, ms, dataManager.Data);

							List<Entity> pipeTexts = new List<Entity>();
							List<Entity> startShaftTexts = new List<Entity>();
							List<Entity> endShaftTexts = new List<Entity>();

							if (viewData.DrawPipeLabels)
								pipeTexts = DrawTextManager.DrawPipeText(db, trans, ms, dataManager, textOrdered);
							if (viewData.DrawStartShaftLabels)
								startShaftTexts = DrawTextManager.DrawStartShaftText(db, trans, ms, dataManager, textOrdered);
							if (viewData.DrawEndShaftLabels)
								endShaftTexts = DrawTextManager.DrawEndShaftText(db, trans, ms, dataManager, textOrdered);

							List<ObjectId> list = new List<ObjectId>();
							list.AddRange(entities.Select(x => x.ObjectId));
							list.AddRange(pipeTexts.Select(x => x.ObjectId));
							list.AddRange(startShaftTexts.Select(x => x.ObjectId));
							list.AddRange(endShaftTexts.Select(x => x.ObjectId));

							// Recording the ids per pass lets Cancel and "back" erase drawn pipes
							// later.
							entitiesByShafts.Add(list);

							trans.Commit();
						}
						// Advances the manager to the next pipe, with the current end becoming the
						// next start.
						dataManager.MoveNextShaft();

						// After advancing, the shaft just drawn at the moving end becomes the
						// fixed shaft of the next pipe, so its label flag is copied to the fixed
						// side.
						switch (waterDir)
						{
							case WaterDirection.Downstream:
								viewData.DrawStartShaftLabels = viewData.DrawEndShaftLabels;
								break;
							case WaterDirection.Upstream:
								viewData.DrawEndShaftLabels = viewData.DrawStartShaftLabels;
								break;
						}

						// Only pauses the command. Whatever the user types is ignored.
						PromptKeywordOptions pkoContinue = new PromptKeywordOptions("\nPress Enter to continue: ");
						pkoContinue.AllowNone = true;
						pkoContinue.AllowArbitraryInput = true;
						ed.GetKeywords(pkoContinue);
						break;
					case CloseReason.Finish:
						CreateFinish(db, dataManager, waterDir);
						return;
					case CloseReason.Cancel:
						// Erases every entity drawn in this command across all Draw passes before
						// returning.
						using (var trans = db.TransactionManager.StartTransaction())
						{
							foreach (var row in entitiesByShafts)
							{
								foreach (var item in row)
								{
									(trans.GetObject(item, OpenMode.ForWrite) as Entity).Erase();
								}
							}
							trans.Commit();
						}

						return;
				}
			}
		}

		/// <summary>
		/// Drags one pipe end with a jig, using a fresh terrain calculator from the factory. It
		/// handles the Newface, toBack and "back" keywords, and signals through reselect3dFace that
		/// the caller should jig again.
		/// </summary>
		private static void SelectEndPoint(WaterDirection waterDir, List<List<ObjectId>> entitiesByShafts, Editor ed, Database db, PipeShaftDataManager dataManager, TerrainCalculatorFactory factory, TextDisplayOrdered textOrdered, ref bool reselect3dFace, ViewData viewData)
		{
			var dashedObjs = new DashedObjects(db, ed);
			// viewData.CanceledPoint is passed along with the manager when the dashed guides are
			// built.
			dashedObjs.Create(dataManager, viewData.CanceledPoint);

			ed.Regen();

			// Point and face factories prompt inside GetCalculator, so each call asks again. A
			// null result ends this pass with no jig.
			var calc = factory.GetCalculator();
			if (calc == null)
			{
				ed.WriteMessage("\nUser canceled");
				dashedObjs.Delete();
				return;
			}

			var faceHighlighter = new Face3DHighlight();

			ObjectId? facedId = null;

			// Only a face factory exposes a picked face, which is highlighted for the drag and
			// unhighlighted right after it.
			if (factory is Face3dFactory)
			{
				Face3dFactory fact = factory as Face3dFactory;
				if (fact.FaceId.HasValue)
				{
					facedId = fact.FaceId;
					faceHighlighter.Highlight(ed, db, facedId.Value);
				}
			}

			// A missing shaft counts as radius 0 in the offset and jig calculations.
			double startSHaftRadius = dataManager.Data.StartShaft != null ? dataManager.Data.StartShaft.Radius : 0.0;
			double endSHaftRadius = dataManager.Data.EndShaft != null ? dataManager.Data.EndShaft.Radius : 0.0;



			OffsetCalculator offsetCalculator = null;
			switch (waterDir)
			{
				case WaterDirection.Downstream:
					offsetCalculator = new OffsetDownstream(startSHaftRadius,
								  endSHaftRadius);
					break;
				case WaterDirection.Upstream:
					offsetCalculator = new OffsetUpstream(startSHaftRadius,
					 endSHaftRadius);
					break;
			}

			PipeCalculation pipeCalc = offsetCalculator;

			// When segments are used, the direction-specific segment decorator wraps the offset
			// calculator and becomes the manager's calculation.
			if (dataManager.Data.Pipe.SegmentsUsed)
			{
				SegmentedDecorater decor = null;
				switch (waterDir)
				{
					case WaterDirection.Downstream:
						decor = new SegmentDownstream(offsetCalculator,
											   dataManager.Data.Pipe.SegmentLength,
											   dataManager.Data.Pipe.StartEndSegmentLength);
						break;
					case WaterDirection.Upstream:
						decor = new SegmentUpstream(offsetCalculator,
											   dataManager.Data.Pipe.SegmentLength,
											   dataManager.Data.Pipe.StartEndSegmentLength);
						break;
				}
				pipeCalc = decor;
			}

			dataManager.Calculation = pipeCalc;
			dataManager.TerrainHeightCalculator = calc;

			// The jigger is anchored at the fixed point: the start point downstream and the end
			// point upstream.
			JiggerCalculation jigger = null;
			switch (waterDir)
			{
				case WaterDirection.Downstream:
					jigger = new OffsetJiggerDownstream(dataManager.Data.StartPoint.ToCADPoint(),
										startSHaftRadius,
										endSHaftRadius,
								   dataManager.Data.Pipe.Slope,
								   dataManager.Data.Pipe.SegmentLength);
					break;
				case WaterDirection.Upstream:
					jigger = new OffsetJiggerUpstream(dataManager.Data.EndPoint.ToCADPoint(),
										startSHaftRadius,
										endSHaftRadius,
										dataManager.Data.Pipe.Slope,
										dataManager.Data.Pipe.SegmentLength);
					break;
			}
			var jiggData = new JigDataUpdater(jigger.Data, dataManager);

			using (var trans = db.TransactionManager.StartTransaction())
			{
				var btbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

				var ms = trans.GetObject(btbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

				EntitiesManager entitiesMgr = new EntitiesManager(dataManager.Data, trans, db);

				// Same fixed point as the jigger anchor, used to place the jig entities and texts.
				Acad.Point3d point = new Acad.Point3d();
				switch (waterDir)
				{
					case WaterDirection.Downstream:
						point = dataManager.Data.StartPoint.ToCADPoint();
						break;
					case WaterDirection.Upstream:
						point = dataManager.Data.EndPoint.ToCADPoint();
						break;
				}
				entitiesMgr.InitializeJig(ms, point);

				JigTextManager textMgr = new JigTextManager(dataManager, trans, ms, waterDir, jiggData);

				textMgr.Initialize(textOrdered, point);

				List<Entity> toDelteEntitys = new List<Entity>();

				// For a first pipe the start shaft labels exist only during the drag and are
				// erased before commit.
				if (!dataManager.PreviousDataExists)
					toDelteEntitys = DrawTextManager.DrawStartShaftText(db, trans, ms, dataManager, textOrdered);

				ed.Regen();
				List<Entity> jiggingEntities = new List<Entity>();
				// Only the shaft at the moving end joins the jig: the end shaft downstream and the
				// start shaft upstream.
				if (waterDir == WaterDirection.Downstream && entitiesMgr.EndShaft != null)
					jiggingEntities.Add(entitiesMgr.EndShaft);
				else if (waterDir == WaterDirection.Upstream && entitiesMgr.StartShaft != null)
					jiggingEntities.Add(entitiesMgr.StartShaft);

				jiggingEntities.AddRange(textMgr.Texts);
				jiggingEntities.AddRange(entitiesMgr.jiggingEntities);
				LineWithEntitiesJigger lineJig = new LineWithEntitiesJigger(entitiesMgr.Line, jiggingEntities, jigger, ed.CurrentUserCoordinateSystem);

				var keywords = new String[] { "Newface", "toBack" };

				lineJig.SetMessage("\nSelect point", String.Join(" ", keywords));

				var jigRes = ed.Drag(lineJig);
				faceHighlighter.Unhighlight(db);

				// Keyword handling happens after the drag has ended, and the temporary entities
				// are still cleaned up below in every case.
				if (lineJig.JigKeywordEntered)
				{
					if (lineJig.EnteredKeyword == keywords[0])
					{
						// Makes Start call this method again on its next pass, so a face factory
						// prompts for a new face.
						reselect3dFace = true;
					}

					if (lineJig.EnteredKeyword == keywords[1])
					{
						// Needs a picked face. Moving it to the bottom of the draw order keeps it
						// from covering other entities, and the jig then runs again.
						if (facedId.HasValue)
						{
							using (var trans2 = db.TransactionManager.StartTransaction())
							{
								var bTbl2 = trans2.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

								var ms2 = trans2.GetObject(bTbl2[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

								var drawOrdered = trans2.GetObject(ms2.DrawOrderTableId, OpenMode.ForWrite) as DrawOrderTable;

								var faceIdToMove = new ObjectIdCollection();
								faceIdToMove.Add(facedId.Value);

								drawOrdered.MoveToBottom(faceIdToMove);

								trans2.Commit();
							}
							reselect3dFace = true;
						}
					}
					// Compared against the literal "back". When at least one pass has been drawn,
					// the last recorded group of entities is erased in this transaction and its
					// record dropped.
					if (lineJig.EnteredKeyword == "back")
					{
						if (entitiesByShafts.Count > 0)
						{
							var lastRecord = entitiesByShafts.Last();
							foreach (var row in lastRecord)
							{
								var obj = trans.GetObject(row, OpenMode.ForWrite);
								obj.Erase();
							}
							entitiesByShafts.RemoveAt(entitiesByShafts.Count - 1);
						}
					}
				}
				toDelteEntitys.ForEach(x => x.Erase());
				toDelteEntitys.Clear();

				entitiesMgr.Finish();
				textMgr.Finish();

				trans.Commit();
			}

			dashedObjs.Delete();
		}

		/// <summary>
		/// Always writes the prompt's value into length, even on a failed prompt. The return value
		/// tells whether the status was OK.
		/// </summary>
		private static bool GetSegmentLength(Editor ed, ref double length)
		{
			PromptDoubleOptions diameterOps = new PromptDoubleOptions("\nType segment length:");

			var res = ed.GetDouble(diameterOps);

			length = res.Value;

			return res.Status == PromptStatus.OK;
		}

		/// <summary>
		/// The prompt asks for a radius and the typed value is doubled. For example, 1 (the
		/// default) gives 2. A zero result returns false before the prompt status is checked.
		/// </summary>
		private static bool GetDiameter(Editor ed, ref double diameter)
		{
			PromptDoubleOptions DiameterOpr = new PromptDoubleOptions("\nType shaft radius:");
			DiameterOpr.DefaultValue = 1;

			var res = ed.GetDouble(DiameterOpr);

			diameter = res.Value;
			diameter = diameter * 2;

			if (diameter == 0)
				return false;

			return res.Status == PromptStatus.OK;
		}

		/// <summary>
		/// Converts percent to a fraction, so 2.5 becomes 0.025. When slopeExists is true, the
		/// current slope is shown and offered as the default.
		/// </summary>
		private static bool GetSlope(Editor ed, ref double slope, bool slopeExists = false)
		{
			PromptDoubleOptions slopeOpr = new PromptDoubleOptions("\nType slope in % " + (slopeExists ? " (current slope: " + slope.ToStringInvariant(2, false) + ")" : "") + ":");

			if (slopeExists)
				slopeOpr.DefaultValue = slope;

			var resslope = ed.GetDouble(slopeOpr);
			if (resslope.Status != PromptStatus.OK)
				return false;

			slope = resslope.Value / 100;
			return true;
		}

		/// <summary>
		/// Records the cursor's computed point on each monitor event and, when a callback is set,
		/// appends its text to the tooltip.
		/// </summary>
		private class PointMonitor
		{
			internal Acad.Point3d CurrentPoint { get; private set; }

			internal Func<Acad.Point3d, String> SetTooltipText = null;

			internal void PointMonitorEvent(Object sender, PointMonitorEventArgs e)
			{
				CurrentPoint = new Acad.Point3d(e.Context.ComputedPoint.X, e.Context.ComputedPoint.Y, e.Context.ComputedPoint.Z);
				if (SetTooltipText != null)
					e.AppendToolTipText(SetTooltipText(CurrentPoint));
			}
		}

		/// <summary>
		/// Supplies a terrain calculator on demand. Subclasses differ in whether they prompt the
		/// user in GetCalculator.
		/// </summary>
		private abstract class TerrainCalculatorFactory
		{
			public abstract TerrainCalculator GetCalculator();

			public Database Database { get; private set; }
			public Editor Editor { get; private set; }

			protected TerrainCalculatorFactory(Database db, Editor ed)
			{
				Editor = ed;
				Database = db;
			}
		}

		/// <summary>
		/// Builds its calculator once in the constructor, so every GetCalculator call returns the
		/// same fixed-height instance without prompting.
		/// </summary>
		private class StartPointHeightFactory : TerrainCalculatorFactory
		{
			TerrainCalculator calc = null;

			public StartPointHeightFactory(Database db, Editor ed, Acad.Point3d p) : base(db, ed)
			{
				calc = new PointTerrainHeight(p.FromCADPoint());
			}

			public override TerrainCalculator GetCalculator()
			{
				return calc;
			}
		}

		/// <summary>
		/// Prompts for a face on each call and builds a Face3dHeight from it. FaceId keeps the last
		/// pick, which is null when selection ended without a face.
		/// </summary>
		private class Face3dFactory : TerrainCalculatorFactory
		{
			public ObjectId? FaceId { get; private set; }

			public Face3dFactory(Database db, Editor ed) : base(db, ed) { }
			public override TerrainCalculator GetCalculator()
			{
				TerrainCalculator calc = null;
				FaceId = Select3dFace(Editor);
				calc = null;
				if (FaceId.HasValue)
				{
					using (var trans = Database.TransactionManager.StartTransaction())
					{
						var face = trans.GetObject(FaceId.Value, OpenMode.ForRead) as Face;
						Acad.Point3d[] pts = new Acad.Point3d[4];
						// All four vertices are read, but only the first three are passed to
						// Face3dHeight.
						for (short i = 0; i < 4; i++)
							pts[i] = face.GetVertexAt(i);

						calc = new Face3dHeight(pts[0].FromCADPoint(),
													pts[1].FromCADPoint(),
													pts[2].FromCADPoint());
					}
				}
				return calc;
			}
		}

		/// <summary>
		/// Prompts until a point is picked or a number is typed. A typed number replaces only Z,
		/// while X and Y come from the prompt result's Value. Any other status returns null.
		/// </summary>
		private class PointHeightFactory : TerrainCalculatorFactory
		{
			public PointHeightFactory(Database db, Editor ed) : base(db, ed) { }

			public override TerrainCalculator GetCalculator()
			{
				while (true)
				{
					PromptPointOptions pntH = new PromptPointOptions("\nSelect height point or type height: ");
					pntH.AllowNone = false;
					pntH.AllowArbitraryInput = true;
					var pntHres = Editor.GetPoint(pntH);
					if (pntHres.Status != PromptStatus.Keyword && pntHres.Status != PromptStatus.OK)
						return null;

					double z = pntHres.Value.Z;

					if (pntHres.Status == PromptStatus.Keyword)
					{
						if (!pntHres.StringResult.TryParseInvariant(out z))
						{
							Editor.WriteMessage("Value is not a number!");
							continue;
						}
					}

					return new PointTerrainHeight(new Point3d(pntHres.Value.X, pntHres.Value.Y, z));
				}
			}
		}

		/// <summary>
		/// Presents one pipe record in flow order. Downstream reads the fields directly, and
		/// upstream swaps start and end, so CreateFinish can walk either direction with the same
		/// names.
		/// </summary>
		private struct DataHelper
		{
			IPipeShaftData data;
			WaterDirection water;

			public Point3d StartPoint
			{
				get
				{
					if (water == WaterDirection.Downstream)
						return data.StartPoint;
					else
						return data.EndPoint;
				}
			}

			public Point3d EndPoint
			{
				get
				{
					if (water == WaterDirection.Downstream)
						return data.EndPoint;
					else
						return data.StartPoint;
				}
			}

			public IShaftData StartShaft
			{
				get
				{
					if (water == WaterDirection.Downstream)
						return data.StartShaft;
					else
						return data.EndShaft;
				}
			}

			public IShaftData EndShaft
			{
				get
				{
					if (water == WaterDirection.Downstream)
						return data.EndShaft;
					else
						return data.StartShaft;
				}
			}

			public Point3d StartPipePoint
			{
				get
				{
					if (water == WaterDirection.Downstream)
						return data.Pipe.StartPoint;
					else
						return data.Pipe.EndPoint;
				}
			}
			public Point3d EndPipePoint
			{
				get
				{
					if (water == WaterDirection.Downstream)
						return data.Pipe.EndPoint;
					else
						return data.Pipe.StartPoint;
				}
			}
			public DataHelper(IPipeShaftData data, WaterDirection dir)
			{
				this.data = data;
				this.water = dir;
			}
		}

		/// <summary>
		/// Loops until a face is picked (its id is returned) or the prompt ends some other way
		/// (null is returned). The toBack keyword asks for a face, moves it to the bottom of the
		/// draw order, and then prompts again.
		/// </summary>
		private static ObjectId? Select3dFace(Editor ed)
		{
			// select face on which watter will go
			var database = ed.Document.Database;

			while (true)
			{
				PromptEntityOptions peo = new PromptEntityOptions("\nSelect 3d Face");
				peo.SetRejectMessage("Not a 3d Face object!");
				peo.AddAllowedClass(typeof(Face), true);
				peo.Keywords.Add("toBack");

				var per = ed.GetEntity(peo);

				if (per.Status == PromptStatus.Keyword)
				{
					peo = new PromptEntityOptions("\nSelect 3d Face object to move to the back:");
					peo.SetRejectMessage("Not a 3d Face object!");
					peo.AddAllowedClass(typeof(Face), true);
					per = ed.GetEntity(peo);
					// A failed second pick returns to the main face prompt and does not end the
					// selection.
					if (per.Status != PromptStatus.OK)
						continue;

					using (var trans = database.TransactionManager.StartTransaction())
					{
						var bTbl = trans.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;

						var ms = trans.GetObject(bTbl[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

						var drawOrdered = trans.GetObject(ms.DrawOrderTableId, OpenMode.ForWrite) as DrawOrderTable;

						var faceIdToMove = new ObjectIdCollection();
						faceIdToMove.Add(per.ObjectId);

						drawOrdered.MoveToBottom(faceIdToMove);

						trans.Commit();
					}

				}
				else if (per.Status == PromptStatus.OK)
				{
					return per.ObjectId;
				}
				else
				{
					break;
				}
			}

			return null;
		}

		/// <summary>
		/// Builds three polylines from the manager's DataHistory and places each on its layer,
		/// after making sure all three layers exist.
		/// </summary>
		private static void CreateFinish(Database db, PipeShaftDataManager mgr, WaterDirection waterDir)
		{
			CADLayerHelper.AddLayerIfDoesntExist(db, Pipe2dHelpLayer);
			CADLayerHelper.AddLayerIfDoesntExist(db, Pipe3dHelpLayer);
			CADLayerHelper.AddLayerIfDoesntExist(db, Pipe3dPolyLayer);

			using (Transaction trans = db.TransactionManager.StartTransaction())
			{
				Acad.Point3dCollection pipeBottom = new Acad.Point3dCollection();
				BlockTable btbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

				var btr = trans.GetObject(btbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;


				bool start = true;

				// Terrain path: the first record adds its start and every record adds its end, so
				// n records give n + 1 vertices. A point with a shaft is replaced by the shaft
				// center at terrain height.
				foreach (var data in mgr.DataHistory)
				{
					Point3d point = new Point3d();
					DataHelper row = new DataHelper(data, waterDir);
					if (start)
					{
						point = row.StartPoint;
						if (row.StartShaft != null)
						{
							point = new Point3d(row.StartShaft.Center.X, row.StartShaft.Center.Y, row.StartShaft.TerrainHeight);
						}
						pipeBottom.Add(point.ToCADPoint());
						start = false;
					}
					point = row.EndPoint;
					if (row.EndShaft != null)
					{
						point = new Point3d(row.EndShaft.Center.X, row.EndShaft.Center.Y, row.EndShaft.TerrainHeight);
					}

					pipeBottom.Add(point.ToCADPoint());
				}

				Polyline3d poly3d = new Polyline3d(Poly3dType.SimplePoly, pipeBottom, false);
				btr.AppendEntityCurrentLayer(poly3d);
				trans.AddNewlyCreatedDBObject(poly3d, true);
				poly3d.Layer = Pipe3dHelpLayer;
				Polyline poly = new Polyline();
				btr.AppendEntityCurrentLayer(poly);
				trans.AddNewlyCreatedDBObject(poly, true);
				poly.Layer = Pipe2dHelpLayer;
				// The 2D polyline copies the terrain vertices in order and drops their Z values.
				for (int i = 0; i < pipeBottom.Count; i++)
				{
					poly.AddVertexAt(i, new Acad.Point2d(pipeBottom[i].X, pipeBottom[i].Y), 0, 0, 0);
				}

				List<Acad.Point3d> aggregatedPipeBottomPath = new List<Acad.Point3d>();
				Acad.Point3dCollection collection3dPipeBottom = new Acad.Point3dCollection();
				bool start2 = true;
				Acad.Point3d lastPoint = new Acad.Point3d();
				// Pipe-bottom path: each record adds its start at the pipe-start height, the
				// pipe's own start and end points when those shafts exist, and its end at the
				// pipe-end height. With both shafts, that gives four vertices per record.
				foreach (var row in mgr.DataHistory)
				{
					DataHelper helpRow = new DataHelper(row, waterDir);
					Point3d point;

					if (!start2)
					{
						if (lastPoint.Z != helpRow.StartPoint.Z)
						{
							point = CADGraphicsConverter.FromCADPoint(lastPoint).GetAs2d().GetWithHeight(helpRow.StartPoint.Z);
						}
					}
					start2 = false;


					point = helpRow.StartPoint.GetAs2d().GetWithHeight(helpRow.StartPipePoint.Z);
					aggregatedPipeBottomPath.Add(point.ToCADPoint());

					if (helpRow.StartShaft != null)
					{
						point = helpRow.StartPipePoint;
						aggregatedPipeBottomPath.Add(point.ToCADPoint());
					}

					if (helpRow.EndShaft != null)
					{
						point = helpRow.EndPipePoint;
						aggregatedPipeBottomPath.Add(point.ToCADPoint());
					}

					point = helpRow.EndPoint.GetAs2d().GetWithHeight(helpRow.EndPipePoint.Z);

					aggregatedPipeBottomPath.Add(point.ToCADPoint());

					lastPoint = point.ToCADPoint();

				}

				foreach (var row in aggregatedPipeBottomPath)
					collection3dPipeBottom.Add(row);

				// The vertices are collected in a list first and then copied into the
				// Point3dCollection that the polyline constructor takes.
				Polyline3d poly3dPipeBottom = new Polyline3d(Poly3dType.SimplePoly, collection3dPipeBottom, false);
				btr.AppendEntityCurrentLayer(poly3dPipeBottom);
				trans.AddNewlyCreatedDBObject(poly3dPipeBottom, true);
				poly3dPipeBottom.Layer = Pipe3dPolyLayer;

				trans.Commit();
			}
		}
	}
}
