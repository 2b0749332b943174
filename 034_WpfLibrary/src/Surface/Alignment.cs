namespace WpfLibrary.Surface
{
    /// <summary> Which point of a text panel (or of the text in it) is meant. </summary>
    public enum Alignment
    {
        TopLeft, TopCenter, TopRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        BottomLeft, BottomCenter, BottomRight
    }
}
