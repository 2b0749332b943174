using System;
using CadPlugin.Common;
using CadPlugin.Sewage.Planning.PipeShaftDataManagers;
using CadPlugin.Sewage.Plannings;

namespace CadPlugin.PipeEntitiesJigs
{
	/// <summary>
	/// Passes the cursor from the jig to the planning: the picked end of the segment is set (the
	/// end point downstream, the start point upstream), the segment is worked out, and the jig
	/// draws to the point the planning made of it.
	/// </summary>
	class JigDataUpdater
	{
		readonly PipeShaftDataManager manager;

		/// <summary> Raised after the planning worked the segment out again. </summary>
		public event Action Updated;

		public JigDataUpdater(CalculatedData data, PipeShaftDataManager manager)
		{
			this.manager = manager;
			data.Changed += Update;
		}

		void Update(CalculatedData data)
		{
			var upstream = manager is UpstreamManager;
			if (upstream)
				manager.SetStartPoint(data.Point.FromCADPoint());
			else
				manager.SetEndPoint(data.Point.FromCADPoint());
			var moved = upstream ? manager.Data.StartPoint : manager.Data.EndPoint;
			data.Point = new Autodesk.AutoCAD.Geometry.Point3d(moved.X, moved.Y, data.Point.Z);
			Updated?.Invoke();
		}
	}
}
