namespace BrameFen.CADModels.Layouts
{
    /// <summary>
    /// How a pipe is drawn in a layout (DrawingSettings.PipeDraw).
    /// </summary>
    public enum PipeDrawMode
    {
        None,
        SingleLine,
        SingleLineHidden,
        SingleLineOnly,
        SingleLineWidth,
        DoubleLine,
        DoubleLineAllWidth,
        DoubleLineBorders,
        DoubleLineOuterWidth
    }
}
