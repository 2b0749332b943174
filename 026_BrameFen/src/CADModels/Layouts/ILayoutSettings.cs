using BrameFen.CADModels.SewageColors;

namespace BrameFen.CADModels.Layouts
{
    /// <summary>
    /// The drawing settings a layout draws with (DrawingSettings).
    /// </summary>
    public interface ILayoutSettings
    {
        bool DrawSingleLine { get; }
        PipeDrawMode PipeDraw { get; }
        LayoutModes LayoutDraw { get; }
        IColors Colors { get; }
        SewageColorSource ColorSource { get; }
    }

    /// <summary>
    /// Where the colours of pipes and shafts come from: the custom colours (IColors) or the pipe's
    /// drainage type (Entwaesserungsart).
    /// </summary>
    public enum SewageColorSource
    {
        Custom,
        Entwaesserungsart
    }
}
