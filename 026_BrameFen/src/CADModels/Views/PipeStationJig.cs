/*
 * Previews a station on a pipe: on each cursor move it finds the closest point on the pipe, draws
 * a line to it, shows a distance as text and stores a 2D distance in PipeDistance2d.
 */
using System;
using CadPlugin.Common.CAD;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using MyUtilities.Extensions;
using CadPlugin.RenlaTro.SewageElements;


namespace BrameFen.CADModels.Views
{
    class PipeStationJig : DrawJigBase
    {
        private Pipe pipe;
        public double PipeDistance2d = 0;

        public PipeStationJig(Pipe pipe, Point3d startPosition) : base(startPosition)
        {
            this.pipe = pipe;
        }

        protected override void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
        {
            double distance = 0;
            Point3d closestPoint = CADGraphicsConverter.ToCADPoint(pipe.GetClosestPointTo(CADGraphicsConverter.FromCADPoint(CurrentPosition), ref distance));
            PipeDistance2d = distance;
            // The stored value comes from GetDistance2dAtPoint at the closest point, while the
            // text shows the value returned through the ref distance.
            PipeDistance2d = pipe.GetDistance2dAtPoint(CADGraphicsConverter.FromCADPoint(closestPoint));
            draw.WorldLine(closestPoint, CurrentPosition);
            string distString = distance.ToStringInvariant(2, false);
            distString = "Distance 2d " + distString + " m";
            draw.Text(CurrentPosition, Vector3d.ZAxis, Vector3d.XAxis, 1, 1, 0, distString);
        }
    }
}
