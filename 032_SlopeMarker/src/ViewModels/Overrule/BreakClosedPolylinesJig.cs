/*
 * A drawing jig that redraws two temporary lines as the cursor moves. The first runs from the
 * point on the source curve nearest the cursor to the point on the other curve nearest that
 * projection. The second runs from the cursor to the projection. The jig owns both Line objects,
 * updates them in place on every draw and releases them in Dispose.
 */
using System;
using CadPlugin.Common.CAD;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SlopeMarker.ViewModels.Overrule
{
    internal class BreakClosedPolylinesJig : DrawJigBase, IDisposable
    {
        private readonly Curve source;
        private readonly Curve other;
        private Line jigLine;
        private Line intersectionLine;

        public BreakClosedPolylinesJig(Point3d startPosition, Curve source, Curve other) : base(startPosition)
        {
            jigLine = new Line();
            intersectionLine = new Line
            {
                StartPoint = Point3d.Origin
            };
            this.source = source;
            this.other = other;
        }

        protected override void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
        {
            // Passing false keeps the projection within the curve's own span instead of its
            // extension, so both line ends lie on real geometry.
            var projected = source.GetClosestPointTo(CurrentPosition, false); 
            var closestOnOther = other.GetClosestPointTo(projected, false);
            jigLine.StartPoint = projected;
            jigLine.EndPoint = closestOnOther;
            draw.Draw(jigLine);

            intersectionLine.StartPoint = CurrentPosition;
            intersectionLine.EndPoint = projected;
            draw.Draw(intersectionLine);
        }

        public void Dispose()
        {
            jigLine.Dispose();
            intersectionLine.Dispose();
        }
    }
}
