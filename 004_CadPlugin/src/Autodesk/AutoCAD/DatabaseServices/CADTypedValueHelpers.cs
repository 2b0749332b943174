/*
 * Extension methods wrap plain values in DXF TypedValues with a matching group code. A Point2d is
 * lifted to a Point3d with Z 0 under the X-coordinate code, and an ObjectId is stored as its
 * Handle, not the id itself.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.DatabaseServices
{
	static internal class CADTypedValueHelpers
	{
		static public TypedValue Create( this bool b )
		{
			return new TypedValue( (int) DxfCode.Bool, b );
		}

		static public TypedValue Create( this int i )
		{
			return new TypedValue( (int) DxfCode.Int32, i );
		}

		static public TypedValue Create( this double d )
		{
			return new TypedValue( (int) DxfCode.XReal, d );
		}

		static public TypedValue Create( this string s )
		{
			return new TypedValue( (int) DxfCode.Text, s );
		}

		static public TypedValue Create( this Point2d pt )
		{
			return new TypedValue( (int) DxfCode.XCoordinate, pt.To3d() );
		}

		static public TypedValue Create( this Point3d pt )
		{
			return new TypedValue( (int) DxfCode.XCoordinate, pt );
		}

		static public TypedValue Create( this ObjectId oid )
		{
			int handleCode = (int) DxfCode.Handle;
			return new TypedValue( handleCode, oid.Handle );
		}
	}
}
