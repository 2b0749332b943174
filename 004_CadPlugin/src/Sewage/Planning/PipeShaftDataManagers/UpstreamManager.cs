using CadPlugin.Sewage.Plannings;
using MyUtilities.Geometry;

namespace CadPlugin.Sewage.Planning.PipeShaftDataManagers
{
	/// <summary>
	/// Plans against the flow: the end shaft (downstream) is fixed, the start point is picked.
	/// </summary>
	class UpstreamManager : PipeShaftDataManager
	{
		public override void SetStartPoint(Point3d p)
		{
			data.StartPoint = p;
			MovingPointSet = true;
			Recalculate();
		}

		public override void SetEndPoint(Point3d p)
		{
			data.EndPoint = p;
			if (data.EndShaft != null)
				PlaceFixedShaft(data.EndShaft, p);
			Recalculate();
		}

		protected override void MoveNext()
		{
			var previous = data;
			data = previous.Clone();
			data.EndPoint = previous.StartPoint;
			data.EndShaft = previous.StartShaft?.Clone();
			data.StartShaft = (previous.StartShaft ?? previous.EndShaft)?.CreateNext();
			data.Pipe.StartPoint = data.Pipe.EndPoint = data.EndPoint;
		}
	}
}
