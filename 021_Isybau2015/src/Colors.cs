using System.Drawing;

namespace Isybau2015.Isybau2015.Colors {
    /// <summary> Index colours of the CAD colour table. </summary>
    public enum ColorIndex { BLACK = 7 }

    /// <summary> Colour and symbol letter of a renovation kind (Sanierung.ArtMassnahme). </summary>
    public static class ArtMassnahmeColors {
        public static Color NoMassnahmeColor => Color.Gray;

        public static Color GetArtMassnahmeColor(int artMassnahme) => GetArtMassnahmeColor(artMassnahme, out _);

        /// <summary> 1 Reparatur (R), 2 Renovierung (N), 3 Erneuerung (E); any other code is no measure (-). </summary>
        public static Color GetArtMassnahmeColor(int artMassnahme, out char letter) {
            switch (artMassnahme) {
                case 1: letter = 'R'; return Color.Green;
                case 2: letter = 'N'; return Color.Orange;
                case 3: letter = 'E'; return Color.Red;
                default: letter = '-'; return NoMassnahmeColor;
            }
        }
    }

    public static class Verfahrensbezeichnung {
        static readonly Color[] palette = { Color.Blue, Color.Magenta, Color.Cyan, Color.DarkGreen, Color.Brown, Color.Purple };

        /// <summary> One colour per procedure name, the same for the same name; no name gives the no-measure colour. </summary>
        public static Color GetVerfahrensbezeichnung(string verfahrensbezeichnung) {
            if (string.IsNullOrWhiteSpace(verfahrensbezeichnung))
                return ArtMassnahmeColors.NoMassnahmeColor;
            var sum = 0;
            foreach (var c in verfahrensbezeichnung.Trim().ToUpperInvariant())
                sum += c;
            return palette[sum % palette.Length];
        }
    }
}
