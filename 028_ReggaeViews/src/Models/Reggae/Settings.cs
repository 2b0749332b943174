using System.Globalization;

namespace Reggae.Models.Properties.Settings
{
    /// <summary> A layer setting as text: "name;colour index". </summary>
    public class LayerSettings
    {
        public string Name { get; set; } = "";
        public int Color { get; set; }

        public void SetFromString(string text)
        {
            // Null reads as an empty name; a missing or unparsable colour becomes 0.
            var parts = (text ?? "").Split(';');
            Name = parts[0];
            Color = parts.Length > 1 && int.TryParse(parts[1], out int c) ? c : 0;
        }

        public override string ToString() => Name + ";" + Color.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary> A line type setting as text: "name;scale". </summary>
    public class LinetypeSettings
    {
        public string Name { get; set; } = "";
        public double Scale { get; set; } = 1;

        public void SetFromString(string text)
        {
            var parts = (text ?? "").Split(';');
            Name = parts[0];
            // A missing or unparsable scale falls back to 1, the default; the invariant culture
            // lets "0.5" written by ToString read back in any locale.
            Scale = parts.Length > 1 && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double s) ? s : 1;
        }

        public override string ToString() => Name + ";" + Scale.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary> A text style setting as text: "name;font;size". </summary>
    public class TextStyleSettings
    {
        public string Name { get; set; } = "";
        public string Font { get; set; } = "";
        public double Size { get; set; }

        public void SetFromString(string text)
        {
            // A name or font containing ';' does not survive a round trip: its tail is read as the
            // next field.
            var parts = (text ?? "").Split(';');
            Name = parts[0];
            Font = parts.Length > 1 ? parts[1] : "";
            Size = parts.Length > 2 && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double s) ? s : 0;
        }

        public override string ToString() => Name + ";" + Font + ";" + Size.ToString(CultureInfo.InvariantCulture);
    }
}
