/*
 * Creates ten MText entities in the active drawing's model space and places each one with
 * AlignWithVector so the result can be checked by eye; there are no assertions. A single
 * MTextParameters object is changed between placements, so each setting carries over to every
 * later text. The sequence runs through TopLeft along four directions, then the 180° flip, then
 * BottomMiddle, then the mirrored flip, then TextDelta 0.5 and 1. Everything runs in one
 * transaction, which is committed at the end so the texts stay in the drawing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using MyUtilities.Geometry;

namespace MyUtilities.Tests.Common
{
	class CADMTextHelper_Test
	{
		/// <summary>
		/// Appends the text and registers it with the transaction before setting its 1.2 height and
		/// contents.
		/// </summary>
		static MText Create( Transaction tr, Database db, BlockTableRecord modelSpace, string s )
		{
			var t = new MText();
			modelSpace.AppendEntity( t );
			tr.AddNewlyCreatedDBObject( t, true );

			t.TextHeight = 1.2;
			t.Contents = s;
			return t;
		}

		/// <summary>
		/// Adds a line from p to p + v, converting both points through MyUtilities 3D points into
		/// AutoCAD points.
		/// </summary>
		static void DrawLine( Transaction tr, Database db, BlockTableRecord modelSpace, Point2d p, Vector2d v )
		{
			var l = new Line();
			modelSpace.AppendEntity( l );
			tr.AddNewlyCreatedDBObject( l, true );

			l.StartPoint = ( p ).GetAsPoint3d().ToCADPoint();
			l.EndPoint = p.Add( v ).GetAsPoint3d().ToCADPoint();
		}

		static public void Test()
		{
			var doc = Application.DocumentManager.MdiActiveDocument;
			var db = doc.Database;

			using ( var tr = db.TransactionManager.StartTransaction() )
			{
				var bt = ( tr.GetObject( db.BlockTableId, OpenMode.ForRead ) as BlockTable );
				// Model space is opened for write because Create appends entities to it.
				var modelSpace = ( tr.GetObject( bt[ BlockTableRecord.ModelSpace ], OpenMode.ForWrite ) as BlockTableRecord );

				/// First checkpoint
				MText[] allCheckpoint0 = new MText[] { Create( tr, db, modelSpace, "Test 0" ),
													   Create( tr, db, modelSpace, "Test 1" ),
													   Create( tr, db, modelSpace, "Test 2" ),
													   Create( tr, db, modelSpace, "Test 3" ),
													   Create( tr, db, modelSpace, "Test 4" ),
													   Create( tr, db, modelSpace, "Test 5" ),
													   Create( tr, db, modelSpace, "Test 6" ),
													   Create( tr, db, modelSpace, "Test 7" ),
													   Create( tr, db, modelSpace, "Test 8" ),
													   Create( tr, db, modelSpace, "Test 9" ) };

				var param = new CADMTextHelper.MTextParameters();
				param.TextAlignment = CADMTextHelper.TextAlignment.TopLeft;

				MText t = null;
				Point2d ptStart = new Point2d( -1, 1 );
				Vector2d v = new Vector2d( 1, 0 );
				// Incremented after each pick, so the ten blocks use the array in order; an
				// eleventh block would read past index 9 and throw.
				int checkpointIndex = 0;

				#region position each one
				t = allCheckpoint0[ checkpointIndex++ ];
				ptStart = new Point2d( -10, 10 );
				v = new Vector2d( 1, 0 );
				t.AlignWithVector( ptStart, v, param );

				t = allCheckpoint0[ checkpointIndex++ ];
				ptStart = new Point2d( -10, 10 );
				v = new Vector2d( 1, 1 );
				t.AlignWithVector( ptStart, v, param );

				t = allCheckpoint0[ checkpointIndex++ ];
				ptStart = new Point2d( -10, 10 );
				v = new Vector2d( -1, 1 );
				t.AlignWithVector( ptStart, v, param );

				t = allCheckpoint0[ checkpointIndex++ ];
				ptStart = new Point2d( -10, 10 );
				v = new Vector2d( -1, 0 );
				t.AlignWithVector( ptStart, v, param );

				// From here on, directions outside -90..90 degrees also get the 180° turn about
				// the text's box center.
				param.RotateToKeepHorizont = true;
				param.RotationType = CADMTextHelper.HorizontRotation.TextCenterPoint;

				t = allCheckpoint0[ checkpointIndex++ ];
				ptStart = new Point2d( 10, 10 );
				v = new Vector2d( 1, 1 );
				t.AlignWithVector( ptStart, v, param );

				t = allCheckpoint0[ checkpointIndex++ ];
				ptStart = new Point2d( 10, 10 );
				v = new Vector2d( -1, 1 );
				t.AlignWithVector( ptStart, v, param );

				// BottomMiddle and the flip stay in force for the remaining four texts.
				param.TextAlignment = CADMTextHelper.TextAlignment.BottomMiddle;

				t = allCheckpoint0[ checkpointIndex++ ];
				ptStart = new Point2d( 0, 5 );
				v = new Vector2d( 1, 0 );
				t.AlignWithVector( ptStart, v, param );

				// Later flipped texts have their location's Y reflected before turning.
				param.RotationType = CADMTextHelper.HorizontRotation.TextMiddlePointOnLine;

				t = allCheckpoint0[ checkpointIndex++ ];
				ptStart = new Point2d( 0, 5 );
				v = new Vector2d( -1, 1 );
				t.AlignWithVector( ptStart, v, param );

				// A bottom-row alignment subtracts TextDelta, so this text's location drops 0.5
				// before rotating.
				param.TextDelta = 0.5;

				t = allCheckpoint0[ checkpointIndex++ ];
				ptStart = new Point2d( 0, 10 );
				v = new Vector2d( 1, 0 );
				t.AlignWithVector( ptStart, v, param );

				param.TextDelta = 1;

				t = allCheckpoint0[ checkpointIndex++ ];
				ptStart = new Point2d( 0, 5 );
				v = new Vector2d( -1, 1 );
				t.AlignWithVector( ptStart, v, param );
				#endregion

				// Without Commit the transaction's disposal would discard every created text.
				tr.Commit();
			}
		}
	}
}
