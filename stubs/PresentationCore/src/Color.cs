// Stand-in for WPF's System.Windows.Media.Color and Brush (PresentationCore), written from how
// 005 holds them on its way (a trace point's colour and brush; PathTracer reads R, G and B).
namespace System.Windows.Media
{
    public struct Color
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
    }

    public abstract class Brush
    {
    }
}
