/*
 * Setting the start point places the fixed start shaft at the picked point's height, and setting
 * the end point marks the moving end as set; each recalculates. MoveNext turns the drawn segment's
 * end into the next segment's start.
 */
using CadPlugin.Sewage.Plannings;
using MyUtilities.Geometry;

namespace CadPlugin.Sewage.Planning.PipeShaftDataManagers
{
	/// <summary>
	/// Plans along the flow: the start shaft is fixed, the end point is picked.
	/// </summary>
	class DownstreamManager : PipeShaftDataManager
	{
		public override void SetStartPoint(Point3d p)
		{
			data.StartPoint = p;
			if (data.StartShaft != null)
				PlaceFixedShaft(data.StartShaft, p);
			Recalculate();
		}

		public override void SetEndPoint(Point3d p)
		{
			data.EndPoint = p;
			MovingPointSet = true;
			Recalculate();
		}

		protected override void MoveNext()
		{
			var previous = data;
			data = previous.Clone();
			data.StartPoint = previous.EndPoint;
			data.StartShaft = previous.EndShaft?.Clone();
			// With no end shaft, the next end shaft is made from the start shaft; with neither
			// shaft, there is none.
			data.EndShaft = (previous.EndShaft ?? previous.StartShaft)?.CreateNext();
			data.Pipe.StartPoint = data.Pipe.EndPoint = data.StartPoint;
		}
	}
}
