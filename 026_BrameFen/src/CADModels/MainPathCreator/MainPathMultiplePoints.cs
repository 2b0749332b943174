/*
 * Builds a main sewer path from a Polyline3d the user picks. GetSMPPolylinePoints reads the
 * vertices and GetUsedPoints asks through a dialog how they map to shafts. A layout-specific
 * GetPoints_* method then pads the ends with a Fix* method and groups the vertices into one
 * LoadedShaftPoints per shaft. LoadMainPathElements turns the groups into alternating shafts and
 * pipes, and setShaft gives each shaft its geometry. Loading needs the document that Dispose
 * clears, and the other ICreateMainPath members throw NotSupportedException.
 */
using BrameFen.CADModels.MainPathCreator.PathWithArcs;
using CadPlugin.Common;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.MainPathCreator
{
	public class MainPathMultiplePoints : ICreateMainPath, IDisposable
	{
		public IEnumerable<SewageElement> MainElements
		{
			get;
		}
		Autodesk.AutoCAD.ApplicationServices.Document doc;
		public MainPathMultiplePoints( Autodesk.AutoCAD.ApplicationServices.Document doc )
		{
			this.doc = doc;
		}
		/// <summary>
		/// Returns shafts and pipes in path order: n shaft groups give Shaft 1, Pipe 1, Shaft 2,
		/// ..., Shaft n. Each pipe holds one segment from the previous shaft's PipeOutput, or its
		/// SMP centre, to the next shaft's PipeInput, or its SMP centre. For example, 3 groups give
		/// 5 elements.
		/// </summary>
		public IEnumerable<SewageElement> LoadMainPathElements()
		{
			List<SewageElement> SewageElements = null;

			List<Point3d> Points = GetSMPPolylinePoints();


			// A null list means the pick prompt did not return OK.
			if( Points == null || Points.Count == 0 )
				throw new KSopt.Exceptions.PathException( "No points returned for main path!", null );

			NetworkShaftPoints usedPoints = GetUsedPoints();
			IEnumerable<LoadedShaftPoints> loadedPoints = null;
			// RAP and unknown layouts leave loadedPoints null, which ends in the exception below.
			switch( usedPoints )
			{
				case NetworkShaftPoints.SingleSMP:
					loadedPoints = GetPoints_SMP( Points ); break;

				case NetworkShaftPoints.DoubleSMP:
					loadedPoints = GetPoints_doubleSMP( Points ); break;
				case NetworkShaftPoints.RAP:
					break;
				case NetworkShaftPoints.DoubleSMP_RAP:
					loadedPoints = GetPoints_doubleSMP_doubleRAP( Points );break;
				case NetworkShaftPoints.DoubleRAP_SMP:
					loadedPoints = GetPoints_doubleRAP_doubleSMP( Points ); break;
				default: break;
			}

			if( loadedPoints == null )
				throw new KSopt.Exceptions.PathException( $"Shaft points layout {usedPoints} is not supported!", null );
			LoadedShaftPoints[] lsps = loadedPoints.ToArray();

			SewageElements = new List<SewageElement>();
			Pipe currentPipe = null;
			PipeSegment currentSegment = null;

			int pipeIndex = 1;
			int shaftIndex = 1;
			for( int i = 0; i < lsps.Length; i++ )
			{
				LoadedShaftPoints lsp = lsps[ i ];
				Shaft shaft = new Shaft();
				setShaft( lsp, shaft );
				shaft.Name = $"Shaft {shaftIndex++}";

				SewageElements.Add( shaft );

				// The segment opened for the previous shaft ends here, and only then is it added
				// to its pipe.
				if( currentSegment != null )
				{
					currentSegment.End = lsp.PipeInput.HasValue ? CADGraphicsConverter.FromCADPoint( lsp.PipeInput.Value ) : shaft.CenterSMP;
					currentPipe.AddPipeSegment( currentSegment );
				}
				// The last shaft opens no pipe, so the list always ends with a shaft.
				if( i + 1 < lsps.Length )
				{
					currentPipe = new Pipe()
					{
						Name = $"Pipe {pipeIndex++}",
					};
					currentSegment = new PipeSegment()
					{
						Start = lsp.PipeOutput.HasValue ? CADGraphicsConverter.FromCADPoint( lsp.PipeOutput.Value ) : shaft.CenterSMP
					};

					SewageElements.Add( currentPipe );
				}
			}

			return SewageElements;
		}


		/// <summary>
		/// Shows ShaftPointWPF modally and returns its Points whatever the dialog result is;
		/// subclasses can override this to skip the dialog.
		/// </summary>
		protected virtual NetworkShaftPoints GetUsedPoints()
		{
			var form = new PathWithArcs.ShaftPointWPF();
			form.ShowDialog();
			return form.Points; 
		}

		/// <summary>
		/// Returns the picked polyline's vertices in order, or null when the prompt status is not
		/// OK. The transaction only reads.
		/// </summary>
		protected virtual List<Point3d> GetSMPPolylinePoints()
		{
			PromptEntityOptions options = new PromptEntityOptions( "Select SMP Polyline3d: " );
			options.SetRejectMessage( "Not a Polyline3d!" );
			options.AddAllowedClass( typeof( Polyline3d ), true );

			PromptEntityResult result = doc.Editor.GetEntitySafe( options );

			if( result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK )
			{
				Database db = doc.Database;

				using( Transaction tr = db.TransactionManager.StartTransaction() )
				{
					BlockTable table = tr.GetObject( db.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead ) as BlockTable;
					BlockTableRecord space = tr.GetObject( table[ BlockTableRecord.ModelSpace ], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite ) as BlockTableRecord;

					Polyline3d line = tr.GetObjectRead<Polyline3d>( result.ObjectId );

					List<Point3d> points = line.GetPoints( tr ).ToList();

					tr.Commit();

					return points;
				}

			}
			else
				return null;
		}

		/// <summary>
		/// One shaft per vertex, with the vertex as its SMP.
		/// </summary>
		private IEnumerable<LoadedShaftPoints> GetPoints_SMP( List<Point3d> points )
		{
			return points.Select( x => new LoadedShaftPoints() { SMP = x } ).ToList();
		}



		/// <summary>
		/// Needs an even count of at least 2. A first pair more than 0.0001 apart in plan gets a
		/// partner 1 unit above the first point. Example: (0,0,5) then (3,0,4) prepends (0,0,6).
		/// The end gets a partner 1 unit below.
		/// </summary>
		private void FixDoubleSMP( List<Point3d> points )
		{
			if( points.Count < 2 || points.Count % 2 != 0 )
				throw new KSopt.Exceptions.PathPointsCountException( $"Invalid number of points ({points.Count}) (vSMP-SMP).", null );
			if( new Vector2d( points[ 1 ].X - points[ 0 ].X, points[ 1 ].Y - points[ 0 ].Y ).Length > 0.0001 )
				points.Insert( 0, points[ 0 ].Add( new Vector3d( 0, 0, 1 ) ) );
			if( new Vector2d( points[ points.Count - 1 ].X - points[ points.Count - 2 ].X, points[ points.Count - 1 ].Y - points[ points.Count - 2 ].Y ).Length > 0.0001 )
				points.Add( points[ points.Count - 1 ].Add( new Vector3d( 0, 0, -1 ) ) );
		}

		/// <summary>
		/// Needs a count that is a multiple of 4. It prepends b2 and a2: a2 is 1 unit above the
		/// first point and b2 is a2 plus the vector from the second point to the first. Example:
		/// (0,0,5),(2,0,5) prepends (-2,0,6),(0,0,6). The end gets c2, 1 unit below the last point,
		/// and then d2, which continues the last direction from c2. The count grows by 4 and stays
		/// a multiple of 4.
		/// </summary>
		private void FixRAP2SMP( List<Point3d> points )
		{
			if( points.Count < 4 || points.Count % 4 != 0 )
				throw new KSopt.Exceptions.PathPointsCountException( $"Invalid number of points ({points.Count}) (RAP-vSMP-SMP-RAP).", null );

			Point3d a = points[ 0 ];
			Point3d b = points[ 1 ];
			Point3d a2 = a.Add( new Vector3d( 0, 0, 1 ) );
			Point3d b2 = a2.Add( b.GetVectorTo( a ) );

			points.Insert( 0, b2 );
			points.Insert( 1, a2 );

			int c = points.Count;

			Point3d c1 = points[ c - 1 ];
			Point3d d = points[ c - 2 ];
			Point3d c2 = c1.Add( new Vector3d( 0, 0, -1 ) );
			Point3d d2 = c2.Add( d.GetVectorTo( c1 ) );

			points.Insert( c, c2 );
			points.Insert( c + 1, d2 );
		}
		/// <summary>
		/// Accepts 4, 7, 10 and so on points. It prepends the second point mirrored through the
		/// first, so (0,0,5),(1,0,4) prepends (-1,0,6), and it appends the next-to-last point
		/// mirrored through the last. Adding 2 points makes the count a multiple of 3.
		/// </summary>
		private void Fix2RAPSMP( List<Point3d> points )
		{
			if( points.Count < 4 || ( points.Count - 4 ) % 3 != 0 )
				throw new KSopt.Exceptions.PathPointsCountException( $"Invalid number of points ({points.Count}) (RAP-SMP-RAP).", null );

			Point3d a = points[ 0 ];
			Point3d b = points[ 1 ];
			Point3d b2 = a.Add( b.GetVectorTo( a ) );

			points.Insert( 0, b2 );

			int c = points.Count;

			Point3d c1 = points[ c - 1 ];
			Point3d d = points[ c - 2 ];
			Point3d c2 = c1.Add( d.GetVectorTo( c1 ) );

			points.Insert( c, c2 );

		}

		private IEnumerable<LoadedShaftPoints> GetPoints_doubleSMP( List<Point3d> points )
		{
			var lsps = new List<LoadedShaftPoints>();
			if( points.Count < 2 )
				throw new ArgumentException();

			FixDoubleSMP( points );

			// The order is taken after padding and one swap rule applies to every pair. For
			// example, padded points (0,0,6),(0,0,5) give SMP2 (0,0,6) and SMP (0,0,5).
			bool order = points[ 0 ].Z >= points[ 1 ].Z;

			for( int i = 0; i < points.Count; i += 2 )
			{
				var lsp = new LoadedShaftPoints();

				Point3d p1 = points[ i ];
				Point3d p2 = points[ i + 1 ];

				if( !order )
				{
					Point3d t = p1;
					p1 = p2;
					p2 = t;
				}


				lsp.SMP2 = p1;
				lsp.SMP = p2;


				lsps.Add( lsp );
			}
			return lsps;
		}
		private IEnumerable<LoadedShaftPoints> GetPoints_doubleSMP_doubleRAP( List<Point3d> points )
		{
			var lsps = new List<LoadedShaftPoints>();
			if( points.Count < 4 )
				throw new ArgumentException();

			// Unlike the double-SMP case, the order comes from the raw points before padding.
			bool order = points[ 0 ].Z >= points[ 1 ].Z;

			FixRAP2SMP( points );

			for( int i = 0; i < points.Count; i += 4 )
			{
				var lsp = new LoadedShaftPoints();

				Point3d p1; Point3d p2; Point3d p3; Point3d p4;
				p1 = p2 = p3 = p4 = default;
				p1 = points[ i ];
				p2 = points[ i + 1 ];
				p3 = points[ i + 2 ];
				p4 = points[ i + 3 ];

				// When the first raw point lies below the second, each group (A,B,C,D) is rotated
				// to PipeInput D, SMP2 A, SMP B, PipeOutput C.
				if( !order )
				{
					Point3d t = p4;
					p4 = p3;
					p3 = p2;
					p2 = p1;
					p1 = t;
				}

				lsp.PipeInput = p1;
				lsp.SMP2 = p2;
				lsp.SMP = p3;
				lsp.PipeOutput = p4;


				lsps.Add( lsp );
			}
			return lsps;
		}
		private IEnumerable<LoadedShaftPoints> GetPoints_doubleRAP_doubleSMP( List<Point3d> points )
		{
			var lsps = new List<LoadedShaftPoints>();
			if( points.Count < 4 )
				throw new ArgumentException();

			// The order is read before Fix2RAPSMP prepends a point.
			bool order = points[ 0 ].Z >= points[ 1 ].Z;

			Fix2RAPSMP( points );

			for( int i = 0; i < points.Count; i += 3 )
			{
				var lsp = new LoadedShaftPoints();

				Point3d? p1; Point3d? p2; Point3d? p3;
				p1 = p2 = p3 = default;
				p1 = points[ i ];
				p2 = points[ i + 1 ];
				p3 = points[ i + 2 ];

				// When the order is false, each group (A,B,C) is rotated to PipeInput C, SMP A,
				// PipeOutput B.
				if( !order )
				{
					Point3d? temp = p3;
					p3 = p2;
					p2 = p1;
					p1 = temp;
				}

				lsp.PipeInput = p1;
				lsp.SMP = p2;
				lsp.PipeOutput = p3;
				// This replaces the SMP set above with a value from GetOnZ, using the middle point
				// and the output point's Z.
				lsp.SMP = p2.Value.GetOnZ( p3.Value.Z );


				lsps.Add( lsp );
			}
			return lsps;
		}

		/// <summary>
		/// Only drops the document reference, so a later load cannot reach the editor.
		/// </summary>
		public void Dispose()
		{
			doc = null;
		}

		/// <summary>
		/// The interface's void load is not offered here, so callers use the public overload that
		/// returns the list.
		/// </summary>
		void ICreateMainPath.LoadMainPathElements()
		{
			throw new NotSupportedException();
		}

		public IEnumerable<ConnectionPipeData> GetConnectionPipes()
		{
			throw new NotSupportedException();
		}

		public void UseExistingMainPath( SewageNetwork network )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// One shaft's vertices. Every property is optional, but setShaft requires SMP.
		/// </summary>
		class LoadedShaftPoints
		{
			public Point3d? PipeInput
			{
				get;
				set;
			} = null;
			public Point3d? SMP2
			{
				get;
				set;
			} = null;
			public Point3d? SMP
			{
				get;
				set;
			} = null;
			public Point3d? PipeOutput
			{
				get;
				set;
			} = null;
		}

		/// <summary>
		/// Centres the shaft on SMP. With no PipeInput, both pipe heights equal the SMP height and
		/// the diameter stays 1.
		/// </summary>
		private static void setShaft( LoadedShaftPoints lsp, Shaft s )
		{
			Point3d shaftCenter;
			if (lsp.SMP.HasValue )
				shaftCenter = lsp.SMP.Value;
			else
			{
				throw new NotSupportedException("SMP point must exist at this place.");
			}

			s.CenterSMP = CADGraphicsConverter.FromCADPoint( shaftCenter );

			s.PipeInHeight = s.PipeOutHeight = s.CenterSMP.Z;
			s.Diameter = 1.0;
			
			// Every layout here that sets PipeInput also sets PipeOutput, which is read next
			// without a check.
			if( lsp.PipeInput != null )
			{
				s.PipeInHeight = lsp.PipeInput.Value.Z;
				s.PipeOutHeight = lsp.PipeOutput.Value.Z;
				Point3d proj = lsp.PipeInput.Value.GetWithHeight( 0.0 );
				double rad = proj.GetVectorTo( lsp.SMP.Value.GetWithHeight( 0 ) ).Length;
				// The diameter is twice the distance between PipeInput and SMP after both pass
				// through GetWithHeight(0). For example, a distance of 2.5 gives a diameter of 5
				// and a DiameterCover of 3.
				s.Diameter = rad * 2;
			}

			double d = s.Diameter;
			s.DiameterCover = 0.6 * d;
			// CenterDMP is set last. It is the SMP centre moved along Z by the shaft's TotalDepth.
			s.CenterDMP = CADGraphicsConverter.FromCADPoint( shaftCenter.Add( new Vector3d( 0, 0, s.TotalDepth ) ) );
		}
	}
}
