using System.Collections.Generic;
using System.Linq;
using MyUtilities.Geometry;

namespace SewageUtilities.Helpers
{
    /// <summary> A pipe leaving a shaft, given by its start point (at the shaft); AngleDeg once calculated. </summary>
    public class ShaftOutputPipe
    {
        public Point3d Start { get; }
        /// <summary> Degrees from the incoming pipe's end to this pipe's start, turning counter-clockwise about the shaft centre (180 = straight through). </summary>
        public double AngleDeg { get; set; }

        public ShaftOutputPipe(Point3d start)
        {
            Start = start;
        }
    }

    public static class ShaftHelpers
    {
        /// <summary> The angle at the shaft centre between the incoming pipe and each outgoing one. </summary>
        public static IEnumerable<ShaftOutputPipe> CalculateOutputAngles(Point3d inputEnd, Point2d shaftCenter, params ShaftOutputPipe[] outputs)
        {
            Vector2d toInput = shaftCenter.GetVectorTo(inputEnd.GetAs2d());
            foreach (var output in outputs)
            {
                double angle = toInput.GetAngleDeg(shaftCenter.GetVectorTo(output.Start.GetAs2d()));
                output.AngleDeg = angle < 0 ? angle + 360 : angle;
            }
            return outputs.ToList();
        }
    }
}
