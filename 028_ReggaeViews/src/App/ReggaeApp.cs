using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;
using Reggae.Views.ColorPaletteModels;
using Reggae.Views.Models;

namespace Reggae.Views
{
    /// <summary> The editor's window model: the settings shown. </summary>
    public class MainWindowModel
    {
        public DataHolder Data { get; } = new DataHolder();
    }

    /// <summary> An entry of the file menu: a settings file. </summary>
    public class MenuFile
    {
        public string FullPath { get; set; }
    }

    /// <summary> File menu entry: back to the defaults. </summary>
    public class MenuFileReset : MenuFile { }

    /// <summary> File menu entry: back to the registry's values. </summary>
    public class MenuFileRegistry : MenuFile { }

    public class App : Application
    {
        public static RegistryManager RegistryManager { get; } = new RegistryManager();
    }

    /// <summary> Settings live under HKCU\Software\talnorio\&lt;plug-in&gt;, one value each. </summary>
    public class RegistryManager
    {
        const string Root = @"Software\talnorio\";

        public void SaveChangedValuesToRegistry(DataHolder data)
        {
            foreach (var d in data.Data)
                using (var key = Registry.CurrentUser.CreateSubKey(Root + d.Name))
                    foreach (var p in d.Properties.Where(p => p.IsRegistryDifferent))
                    {
                        key.SetValue(p.Name, p.Value ?? "");
                        p.RegistryValue = p.Value;
                    }
        }
    }

    /// <summary>
    /// The CAD colour palette by index: 1–9 the standard colours, 10–249 hues in steps of 15°
    /// (ten shades each, every other one paler), 250–255 greys.
    /// </summary>
    public class ColorManager
    {
        public static ColorManager Instance { get; } = new ColorManager();

        static readonly int[] Standard = { 0x000000, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
        static readonly double[] Shades = { 1, 1, 0.8, 0.8, 0.6, 0.6, 0.5, 0.5, 0.3, 0.3 };

        public ColorIndex this[byte index] => new ColorIndex(index, Rgb(index));

        public Brush GetBrush(byte index) => new SolidColorBrush(this[index].Color);

        static int Rgb(byte i)
        {
            if (i < 10) return Standard[i];
            if (i >= 250) { int g = 51 + (i - 250) * 41; return g << 16 | g << 8 | g; }
            double hue = (i / 10 - 1) * 15, v = Shades[i % 10], s = i % 2 == 0 ? 1 : 0.5;
            double Channel(double n) { double k = (n + hue / 60) % 6; return v * (1 - s * System.Math.Max(0, System.Math.Min(System.Math.Min(k, 4 - k), 1))); }
            return (int)(Channel(5) * 255) << 16 | (int)(Channel(3) * 255) << 8 | (int)(Channel(1) * 255);
        }
    }

    /// <summary> A window of the 255 palette colours; the one clicked is returned (closed: null). </summary>
    public class ColorPaletteWindow : Window
    {
        ColorIndex chosen;

        public static ColorIndex Start(byte current)
        {
            var window = new ColorPaletteWindow { Title = "Farbe " + current, Width = 420, Height = 420 };
            var panel = new WrapPanel();
            for (int i = 1; i < 256; i++)
            {
                var index = ColorManager.Instance[(byte)i];
                var button = new Button { Width = 24, Height = 24, Background = new SolidColorBrush(index.Color), ToolTip = i.ToString() };
                button.Click += (s, e) => { window.chosen = index; window.Close(); };
                panel.Children.Add(button);
            }
            window.Content = new ScrollViewer { Content = panel };
            window.ShowDialog();
            return window.chosen;
        }
    }

    public static class FontManager
    {
        public static IEnumerable<string> GetFonts() => Fonts.SystemFontFamilies.Select(f => f.Source).OrderBy(n => n).ToList();
    }
}
