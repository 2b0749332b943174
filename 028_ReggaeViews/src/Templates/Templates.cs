/*
 * Holds the WPF pieces that each show one setting. The Check, Layer, Linetype and TextStyle
 * controls receive a SingleProperty as DataContext. Each passes it to the model object set as the
 * DataContext of its inner dock element, which then loads the value and writes it back.
 * MyTemplateSelected uses a property's SupportedType to pick which of those templates it gets.
 * TemplateModel copies values out of a Data's properties into its own fields.
 */
using Microsoft.Win32;
using Reggae.Models;
using Reggae.Models.Properties.Settings;
using Reggae.Views;
using Reggae.Views.ColorPaletteModels;
using Reggae.Views.Models;
using Reggae.Views.Templates.Models;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Reggae.Views.Templates
{
    public partial class Check : UserControl
    {
        public Check()
        {
            InitializeComponent();
            this.DataContextChanged += Check_DataContextChanged;
        }

        private void Check_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // DataContext must be a SingleProperty, and a value of another type makes the cast
            // throw. Each change reloads the same model object with the new property.
            SingleProperty sp = (SingleProperty)DataContext;
            ((CheckModel)dock.DataContext).UpdateSource(sp);
        }
    }
}

namespace Reggae.Views.Templates
{
    public partial class Layer : UserControl
    {
        public Layer()
        {
            InitializeComponent();
            this.DataContextChanged += UserControl_DataContextChanged;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same hand-off as in Check, here into the LayerModel.
            SingleProperty sp = (SingleProperty)DataContext;
            ((LayerModel)dock.DataContext).UpdateSource(sp);
        }

        /// <summary>
        /// Commits the typed text to the model when focus leaves, then reads it back so the box
        /// shows the value as the model now returns it.
        /// </summary>
        private void text_LostFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateTarget();
        }

        private void color_Down(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            LayerModel dc = (LayerModel)dock.DataContext;
            // Opens the palette at the current index. A null result leaves the color unchanged,
            // while a pick goes through LayerModel.Color, which writes the setting and refreshes
            // the swatch brush.
            ColorIndex index = ColorPaletteWindow.Start((byte)dc.Color);
            if (index != null)
            {
                dc.Color = index.Index;
            }
        }
    }
}

namespace Reggae.Views.Templates
{
    public partial class Linetype : UserControl
    {
        public Linetype()
        {
            InitializeComponent();
            this.DataContextChanged += Linetype_DataContextChanged;
        }

        private void Linetype_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same hand-off as in Check, here into the LineModel.
            SingleProperty sp = (SingleProperty)DataContext;
            ((LineModel)dock.DataContext).UpdateSource(sp);
        }

        /// <summary>
        /// Same commit-then-refresh on focus loss as in Layer.
        /// </summary>
        private void text_LostFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateTarget();
        }
    }
}

namespace Reggae.Views.Templates
{
    public class MyTemplateSelected : DataTemplateSelector
    {
        public DataTemplate Check { get; set; }
        public DataTemplate Input { get; set; }
        public DataTemplate TextStyle { get; set; }
        public DataTemplate Layer { get; set; }
        public DataTemplate Line { get; set; }

        public DataTemplate Empty { get; set; }

        /// <summary>
        /// Anything that is not a SingleProperty, and any type without a case below, gets Empty.
        /// Int, Char and Double share the Input template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            SingleProperty sp = item as SingleProperty;
            if (sp == null)
            {
                return Empty;
            }

            DataTemplate template = Empty;

            switch (sp.Type)
            {
                case SupportedType.Bool:
                    template = Check;
                    break;
                case SupportedType.Int:
                case SupportedType.Char:
                case SupportedType.Double:
                    template = Input;
                    break;
                case SupportedType.Linetype:
                    template = Line;
                    break;
                case SupportedType.Textstyle:
                    template = TextStyle;
                    break;
                case SupportedType.Layer:
                    template = Layer;
                    break;
            }

            return template;
        }
    }
}

namespace Reggae.Views.Templates
{
    public class TemplateModel : Notify
    {
        private string _label1;
        private string _label2;
        private string _label3;
        private int _inputInt1;
        private int _inputInt2;
        private int _inputInt3;
        private double _inputDouble1;
        private double _inputDouble2;
        private double _inputDouble3;
        private string _inputString1;
        private string _inputString2;
        private string _inputString3;

        public Data Context { get; private set; }

        /// <summary>
        /// Each property overwrites _label1, so after the loop it holds the last property's label,
        /// and the same holds for the Double and Char fields. Other types change nothing but the
        /// label.
        /// </summary>
        public void UpdateData(Data data)
        {
            foreach (var p in data.Properties)
            {
                _label1 = p.Label;
                switch (p.Type)
                {
                    case SupportedType.Double:
                        // Parsed with the invariant culture, so "2.5" gives 2.5 whatever the
                        // user's locale; text that is not a number throws FormatException.
                        _inputDouble1 = double.Parse(p.Value, CultureInfo.InvariantCulture);
                        break;
                    case SupportedType.Char:
                        _inputString1 = p.Value;
                        break;
                    case SupportedType.Bool:
                        break;
                    case SupportedType.Int:
                        break;
                    case SupportedType.Layer:
                        break;
                    case SupportedType.Linetype:
                        break;
                    case SupportedType.Textstyle:
                        break;
                    default:
                        break;
                }
            }
        }
    }
}

namespace Reggae.Views.Templates
{
    public partial class TextStyle : UserControl
    {
        public TextStyle()
        {
            InitializeComponent();
            this.DataContextChanged += TextStyle_DataContextChanged;
        }

        private void TextStyle_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same hand-off as in the other controls, here into the TextModel.
            SingleProperty sp = (SingleProperty)DataContext;
            ((TextModel)dock.DataContext).UpdateSource(sp);
        }

        /// <summary>
        /// Same commit-then-refresh on focus loss as in Layer.
        /// </summary>
        private void text_LostFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateTarget();
        }
    }
}
