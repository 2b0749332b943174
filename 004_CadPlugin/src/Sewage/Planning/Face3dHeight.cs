using CadPlugin.Sewage.Plannings;
using MyUtilities.Geometry;

namespace CadPlugin.Sewage.Planning
{
	/// <summary>
	/// Terrain as the plane through three vertices of a 3D face: the height at a point is the
	/// plane's height above it (also outside the face).
	/// </summary>
	class Face3dHeight : TerrainCalculator
	{
		readonly Point3d p1;
		readonly Vector3d normal;

		public Face3dHeight(Point3d p1, Point3d p2, Point3d p3)
		{
			this.p1 = p1;
			normal = p1.GetVectorTo(p2).CrossProduct(p1.GetVectorTo(p3));
		}

		public override double GetHeight(Point3d point) => GetHeight(point.GetAs2d());

		/// <summary> A vertical face (normal without Z) has no height: the first vertex's is taken. </summary>
		public override double GetHeight(Point2d point)
		{
			if (System.Math.Abs(normal.Z) < 1e-12)
				return p1.Z;
			return p1.Z - (normal.X * (point.X - p1.X) + normal.Y * (point.Y - p1.Y)) / normal.Z;
		}
	}
}
