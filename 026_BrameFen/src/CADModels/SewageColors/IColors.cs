using Autodesk.AutoCAD.Colors;

namespace BrameFen.CADModels.SewageColors
{
    /// <summary>
    /// The custom colours of pipes and shafts (DefaultColor; kept in the drawing's settings).
    /// </summary>
    public interface IColors
    {
        Color PipeColor { get; set; }
        Color ShaftColor { get; set; }
    }
}
