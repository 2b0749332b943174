/*
 * Converts AutoCAD points and vectors between 2D and 3D. To3d takes Z from the argument (default
 * 0) and To2d drops Z. GetWithHeight and GetOnZ give the same result: X and Y are kept and Z is
 * replaced.
 */
namespace Autodesk.AutoCAD.Geometry
{
	public static class CADGeometryExtensions
	{
		static public Point3d GetWithHeight( this Point3d pt, double z = 0 )
		{
			return new Point3d( pt.X, pt.Y, z );
		}
		static public Vector3d GetWithZ( this Vector3d v, double z = 0 )
		{
			return new Vector3d( v.X, v.Y, z );
		}
		
		static public Point3d To3d(this Point2d p, double z = 0)
		{
			return new Point3d( p.X, p.Y, z );
		}

		static public Vector3d To3d( this Vector2d v, double z = 0 )
		{
			return new Vector3d( v.X, v.Y, z );
		}

		static public Point2d To2d( this Point3d p )
		{
			return new Point2d( p.X, p.Y );
		}

		/// <summary> The point moved to height z. </summary>
		static public Point3d GetOnZ( this Point3d p, double z = 0 )
		{
			return new Point3d( p.X, p.Y, z );
		}

		static public Vector2d To2d( this Vector3d v )
		{
			return new Vector2d( v.X, v.Y );
		}
	}
}
