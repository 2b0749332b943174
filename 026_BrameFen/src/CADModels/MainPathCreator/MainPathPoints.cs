/*
 * Turns each vertex of a picked Polyline3d into a shaft and joins consecutive shafts with straight
 * pipes, storing the result in MainElements. Shafts get diameter 1, pipes 0.3, and both pipe
 * heights equal the vertex Z. The other interface members throw NotSupportedException.
 */
using CadPlugin.Common;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.MainPathCreator
{
	public class MainPathPoints: ICreateMainPath
	{
		Autodesk.AutoCAD.ApplicationServices.Document doc;
		public MainPathPoints( Autodesk.AutoCAD.ApplicationServices.Document doc )
		{
			this.doc = doc;
		}

		public IEnumerable<SewageElement> MainElements
		{
			get;
			private set;
		}

		public virtual IEnumerable<ConnectionPipeData> GetConnectionPipes()
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Builds Shaft 1, Pipe 1, Shaft 2, ... in path order, so 2 vertices give 3 elements. Each
		/// pipe has one segment between consecutive shaft centres.
		/// </summary>
		public void LoadMainPathElements()
		{
			List<SewageElement> loadedElements = null;

			var points = GetSMPPolylinePoints();
			if( points != null )
			{
				loadedElements = new List<SewageElement>();
				Pipe pipe = null;
				PipeSegment pipeSegment = null;
				int pipeIndex = 1;
				int shaftIndex = 1;
				for( int index = 0; index < points.Count; index++ )
				{
					Point3d p = points[ index ];
					Shaft s = new Shaft()
					{
						Diameter = 1.0,
						CenterSMP = CADGraphicsConverter.FromCADPoint( p ),
						PipeInHeight = p.Z,
						PipeOutHeight = p.Z,
						Name = $"Shaft {shaftIndex++}"
					};
					// This is set after construction because it reads TotalDepth from the new
					// shaft.
					s.CenterDMP = CADGraphicsConverter.FromCADPoint( p ).Add( new MyUtilities.Geometry.Vector3d( 0, 0, s.TotalDepth ) );


					loadedElements.Add( s );

					// The segment opened at the previous vertex ends at this shaft's centre.
					if( pipeSegment != null )
					{
						pipeSegment.End = s.CenterSMP;

						pipe.AddPipeSegment( pipeSegment );
					}
					// No pipe follows the last vertex.
					if( index + 1 < points.Count )
					{
						pipe = new Pipe()
						{
							Diameter = 0.3,
							Name = $"Pipe {pipeIndex++}"
						};
						pipeSegment = new PipeSegment()
						{ 
							Start = s.CenterSMP
						};

						loadedElements.Add( pipe );
					}

				}
			}
			// Set to null when the prompt is cancelled, and each call replaces the earlier result.
			MainElements = loadedElements;
		}
		public void UseExistingMainPath( SewageNetwork network )
		{
			throw new System.NotSupportedException();
		}
		/// <summary>
		/// Virtual, so a subclass can supply points without prompting. It returns null unless the
		/// pick status is OK.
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
	}
}
