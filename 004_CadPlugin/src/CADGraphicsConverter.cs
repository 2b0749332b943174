/*
 * Copies AutoCAD geometry values into MyUtilities.Geometry points and vectors and back, component
 * by component, with nothing else changed. FromCAD* reads AutoCAD types and ToCAD* produces them.
 * The compiler picks the 2D or 3D overload from the argument type, so the same call name serves
 * both.
 */
using MyUtilities.Geometry;

public static class CADGraphicsConverter
{
	public static Point2d FromCADPoint( this Autodesk.AutoCAD.Geometry.Point2d v )
	{
		return new Point2d( v.X, v.Y );
	}

	public static Point3d FromCADPoint( this Autodesk.AutoCAD.Geometry.Point3d v )
	{
		return new Point3d( v.X, v.Y, v.Z );
	}

	public static Vector2d FromCADVector( this Autodesk.AutoCAD.Geometry.Vector2d v )
	{
		return new Vector2d( v.X, v.Y );
	}

	public static Vector3d FromCADVector( this Autodesk.AutoCAD.Geometry.Vector3d v )
	{
		return new Vector3d( v.X, v.Y, v.Z );
	}
	
	public static Autodesk.AutoCAD.Geometry.Point2d ToCADPoint( this Point2d v )
	{
		return new Autodesk.AutoCAD.Geometry.Point2d( v.X, v.Y );
	}

	public static Autodesk.AutoCAD.Geometry.Point3d ToCADPoint( this Point3d v )
	{
		return new Autodesk.AutoCAD.Geometry.Point3d( v.X, v.Y, v.Z );
	}

	public static Autodesk.AutoCAD.Geometry.Vector2d ToCADVector( this Vector2d v )
	{
		return new Autodesk.AutoCAD.Geometry.Vector2d( v.X, v.Y );
	}

	public static Autodesk.AutoCAD.Geometry.Vector3d ToCADVector( this Vector3d v )
	{
		return new Autodesk.AutoCAD.Geometry.Vector3d( v.X, v.Y, v.Z );
	}
}
