/*
 * A TerrainCalculator for flat ground: every queried point, 2D or 3D, gets the Z of the point
 * given to the constructor.
 */
using CadPlugin.Sewage.Plannings;
using MyUtilities.Geometry;

namespace CadPlugin.Sewage.Planning
{
	class PointTerrainHeight : TerrainCalculator
	{
		public Point3d StartPoint { get; private set; }

		public PointTerrainHeight(Point3d p)
		{
			StartPoint = p;
		}
		
		public override double GetHeight(Point3d point)
		{
			return StartPoint.Z;
		}
		
		public override double GetHeight(Point2d point)
		{
			return StartPoint.Z;
		}		
	}
}
