using System.Collections.Generic;
using System.Linq;
using CadPlugin.Sewage.Create.Settings;
using MyUtilities.Geometry;

namespace CadPlugin.Sewage.Plannings
{
	/// <summary>
	/// Holds the segment being planned and the ones drawn before it (DataHistory). One end of the
	/// segment is fixed (the shaft the line comes from), the other is picked; each new point is
	/// worked out by Calculation with the terrain heights of TerrainHeightCalculator.
	/// </summary>
	abstract class PipeShaftDataManager
	{
		protected PipeShaftData data = new PipeShaftData();
		private readonly List<PipeShaftData> history = new List<PipeShaftData>();

		public IPipeShaftData Data => data;
		public PipeCalculation Calculation { get; set; }
		public TerrainCalculator TerrainHeightCalculator { get; set; }
		public IEnumerable<IPipeShaftData> DataHistory => history;
		public bool PreviousDataExists => history.Any();

		/// <summary> The picked (not the fixed) end of the segment is set. </summary>
		public bool MovingPointSet { get; protected set; }

		public void CreateStartShaft(bool create) => data.StartShaft = create ? new ShaftData() : null;
		public void CreateEndShaft(bool create) => data.EndShaft = create ? new ShaftData() : null;

		public abstract void SetStartPoint(Point3d p);
		public abstract void SetEndPoint(Point3d p);

		/// <summary> The picked end is dropped; the fixed one stays. </summary>
		public void CancelMovingPoint() => MovingPointSet = false;

		/// <summary>
		/// Works out the segment again (after a value changed), once both of its ends are set.
		/// </summary>
		public void Recalculate()
		{
			if (MovingPointSet && Calculation != null)
				Calculation.Calculate(data, TerrainHeightCalculator);
		}

		/// <summary>
		/// The segment is drawn: it goes to the history and the next one starts at its picked
		/// shaft, with a new shaft of the same sizes at its other end.
		/// </summary>
		public void MoveNextShaft()
		{
			history.Add(data.Clone());
			MoveNext();
			MovingPointSet = false;
		}

		protected abstract void MoveNext();

		/// <summary> A fixed shaft whose heights are not calculated: its pipe lies TerrainPipeOutDelta deep. </summary>
		protected static void PlaceFixedShaft(ShaftData shaft, Point3d p)
		{
			shaft.Center = p.GetAs2d();
			shaft.TerrainHeight = p.Z;
			shaft.PipeOutHeight = shaft.LimitPipeOut(shaft.TerrainHeight - shaft.TerrainPipeOutDelta);
			shaft.PipeInHeight = shaft.PipeOutHeight + shaft.InnerDrop;
		}
	}
}
