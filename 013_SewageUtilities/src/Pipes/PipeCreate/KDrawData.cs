using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace SewageUtilities.Pipes.PipeCreate
{
    /// <summary>
    /// One pipe for KDraw.DrawPipe: its ends, the shaft centres when the pipe runs between shafts
    /// (the label's length is measured between them), and the low points (LHP) between its ends.
    /// </summary>
    public class KDrawDataSinglePipe
    {
        public Point3d StartPipe { get; set; }
        public Point3d EndPipe { get; set; }
        public Point3d? StartShaft { get; set; }
        public Point3d? EndShaft { get; set; }
        public List<Point3d> LHPPoints { get; set; } = new List<Point3d>();
    }

    /// <summary> The pipe's 3D points for KDraw.DrawFinal. </summary>
    public class KDrawDataFinal
    {
        public List<Point3d> Points { get; set; } = new List<Point3d>();
    }
}
