/*
 * Holds the numeric fields of one DA40 text line and is shared by the readers and writers. Clear
 * resets it to axis 0, zero numbers, the X-axis direction and the origin point. Clone returns a
 * separate copy, so a writer's reused buffer can be handed out repeatedly.
 */
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Services.DA40.Models.Loaders.Core
{
    internal class DA40FileLineData
    {
        public int Axis { get; set; }
        public double Station { get; set; }
        public double Length { get; set; }
        public double Radius { get; set; }
        public double ClothoideA { get; set; }
        public Vector2d Direction { get; set; }
        public Point2d Point { get; set; }

        public void Clear()
        {
            Axis = 0;
            Station = Length = Radius = ClothoideA = 0;
            Direction = Vector2d.XAxis;
            Point = Point2d.Origin;
        }

        public DA40FileLineData Clone()
        {
            return new DA40FileLineData
            {
                Axis = this.Axis,
                Station = Station,
                Length = Length,
                Radius = Radius,
                ClothoideA = ClothoideA,
                Direction = Direction,
                Point = Point
            };
        }
    }
}
