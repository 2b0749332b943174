using CadPlugin.RenlaTro.SewageElements;
using SewageUtilities.PipeLabels;

namespace BrameFen.Extensions
{
    public static class PipeDataExtensions
    {
        /// <summary>
        /// Fills a label's data from one segment of a pipe: the pipe's diameter and material, the
        /// segment's ends and lengths.
        /// </summary>
        public static T SetFrom<T>(this T data, Pipe pipe, PipeSegment segment) where T : PipeData
        {
            data.Diameter = pipe.Diameter;
            data.Material = pipe.Material;
            data.StartPoint = segment.Start.ToCADPoint();
            data.EndPoint = segment.End.ToCADPoint();
            data.Length2d = segment.Length2d;
            data.Length3d = segment.Length3d;
            return data;
        }
    }
}
