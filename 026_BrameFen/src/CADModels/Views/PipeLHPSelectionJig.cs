/*
 * Lets the user pick a point on a pipe: on each cursor move it finds the pipe's closest LHP point,
 * draws a line to it, shows a distance as text and keeps the point in SelectedLHPPoint.
 */
using System;
using CadPlugin.Common.CAD;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using MyUtilities.Extensions;
using CadPlugin.RenlaTro.SewageElements;
using MyUtilities.Geometry;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
using Matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d;

namespace BrameFen.CADModels.Views
{
    class PipeLHPSelectionJig : DrawJigBase
    {
        private Pipe pipe;
        public double PipeDistance2d = 0;
        public Point3d SelectedLHPPoint { get; private set; }

        public PipeLHPSelectionJig(Pipe pipe, Point3d startPosition) : base(startPosition)
        {
            this.pipe = pipe;
        }

        protected override void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
        {
            double distance = 0;
            Point3d lhpPoint = CADGraphicsConverter.ToCADPoint(pipe.GetClosestLHPPointTo(CADGraphicsConverter.FromCADPoint(CurrentPosition), out distance));
            PipeDistance2d = distance;
            // PipeDistance2d ends up as the 2D distance along the pipe at the found point, while
            // the text shows the value returned through distance.
            PipeDistance2d = pipe.GetDistance2dAtPoint(CADGraphicsConverter.FromCADPoint(lhpPoint));
            draw.WorldLine(lhpPoint, CurrentPosition);
            string distString = distance.ToStringInvariant(2, false);
            distString = "LHP 2d distance " + distString + " m";
            draw.Text(CurrentPosition, Vector3d.ZAxis, Vector3d.XAxis, 1, 1, 0, distString);
            SelectedLHPPoint = lhpPoint;
        }
    }
}
