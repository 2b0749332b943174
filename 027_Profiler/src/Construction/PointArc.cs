/*
 * Positions a point along an arc: on refresh it updates the arc, then offsets a base point's
 * position by coordinates derived from the arc.
 */
namespace Profiler.Construction
{
    public class PointArc : Point
    {
		/// <summary> Конструктор </summary>
        internal PointArc(ArcData data, Entry entry, ID id) : base(data, entry, id)
		{ }

        /// <summary> Обновить данные по точке </summary>
        public override void Refresh()
        {
            Arc arc = myEntry.GetArc(name, side);
            // The arc is refreshed before its point and length are read below.
            arc.Refresh();
            Point p = myEntry.GetPoint(FromPoint, side);
            PointParameter = new PointParameter(p.Position, arc.ArcPoint);
            // Position is the base point plus the arc-relative offset for this side.
            Position = p.Position + PointParameter.GetRelativeCoordinates(myEntry, side);
            ObjectLenght = arc.GetLenght();
        }

		/// <summary>
		/// Marks the point as arc-based, not an intersection.
		/// </summary>
		internal override bool isArc => true;

        protected override bool isIntersection => false;
    }
}
