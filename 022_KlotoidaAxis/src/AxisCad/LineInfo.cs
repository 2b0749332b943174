using System;
using Autodesk.AutoCAD.Geometry;

namespace AxisCad
{
    /// <summary>
    /// A straight piece of an axis: 020's Alvolor.LineInfo (the same class; its vector runs from
    /// the end to the start). So the axis keeps a line run from P to Q as LineInfo(Q, P): the
    /// vector is the direction of travel, and the arc and clothoid calculations put the centre of
    /// a left turn on the side of +GetOffsetLine2d.
    /// </summary>
    [Serializable]
    public class LineInfo : Alvolor.LineInfo
    {
        public LineInfo(Point3d sp, Point3d ep) : base(sp, ep)
        {
        }
    }
}
