namespace CadPlugin.Common
{
    /// <summary>
    /// The texts that name a slope label's format in the drawing's axis data (Commands/Labels.cs
    /// reads and writes them).
    /// </summary>
    public static class Language
    {
        public const string Ratio = "Verhältnis";
        public const string Percent = "Prozent";
    }
}
