/*
 * Jig that draws one world-space line from the fixed start point to the current cursor position
 * while the user moves it.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autotrack.Views.Jigs
{
    internal class LineJig : CadPlugin.Common.CAD.DrawJigBase
    {
        public LineJig(Point3d startPosition)
            : base(startPosition)
        {
        }

        protected override void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
        {
            draw.WorldLine(startPosition, CurrentPosition);
        }
    }
}
