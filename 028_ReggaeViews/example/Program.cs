using System;
using System.Windows;
using Reggae.Models;
using Reggae.Views.Templates;

namespace ReggaeExample
{
    /// <summary>
    /// Shows the Layer editor on a layer setting; on closing, prints the setting's value as the
    /// editor wrote it back (e.g. "123_Achse;3" after the colour 3 was picked).
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var property = new SingleProperty { Name = "AxisLayer", Label = "Achse", Type = SupportedType.Layer, Value = "123_Achse;1", RegistryValue = "123_Achse;1" };
            new Application().Run(new Window { Title = "Reggae", Width = 400, Height = 80, Content = new Layer { DataContext = property } });
            Console.WriteLine(property.Value + (property.IsRegistryDifferent ? " (changed)" : ""));
        }
    }
}
