namespace CadPlugin.My
{
    /// <summary>
    /// The kinds of curve 123Bogen3d works along (Commands/Bogen3d.cs).
    /// </summary>
    internal enum ObjectType
    {
        ARC,
        POLYLINE
    }
}
