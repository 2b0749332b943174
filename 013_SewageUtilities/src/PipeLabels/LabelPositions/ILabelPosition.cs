using Autodesk.AutoCAD.Geometry;

namespace SewageUtilities.PipeLabels.LabelPositions
{
    /// <summary> Where a pipe segment's label stands: the segment's middle and its direction there. </summary>
    public interface ILabelPosition
    {
        Point3d Middle { get; }
        /// <summary> Unit vector from the segment's start towards its end, at the middle. </summary>
        Vector3d Direction { get; }
    }

    /// <summary> A straight segment; drawn in 2d, the points lie at Z = 0. </summary>
    public class PipeLabelLine : ILabelPosition
    {
        public Point3d Middle { get; }
        public Vector3d Direction { get; }

        public PipeLabelLine(Point3d start, Point3d end, bool drawIn2d)
        {
            if (drawIn2d)
            {
                start = new Point3d(start.X, start.Y, 0);
                end = new Point3d(end.X, end.Y, 0);
            }
            Middle = start + (end - start) / 2;
            Direction = new Vector3d(end.X - start.X, end.Y - start.Y, 0).GetNormal();
        }
    }

    /// <summary>
    /// An arc segment, given by its ends and the point halfway along it, where the arc runs
    /// parallel to its chord.
    /// </summary>
    public class PipeLabelArc : ILabelPosition
    {
        public Point3d Middle { get; }
        public Vector3d Direction { get; }

        public PipeLabelArc(Point3d start, Point3d end, Point3d middle, bool drawIn2d)
        {
            Middle = drawIn2d ? new Point3d(middle.X, middle.Y, 0) : middle;
            Direction = new Vector3d(end.X - start.X, end.Y - start.Y, 0).GetNormal();
        }
    }
}
