using System;
using System.Windows;
using System.Windows.Controls;

namespace Autotrack.Views
{
    /// <summary>
    /// Dialog listing the trace points (DataContext: TracePointModel) with buttons to preview
    /// (move), add and delete the selected point.
    /// </summary>
    public class TracePositionsManager : Window
    {
        /// <summary>
        /// The dialog only raises events. Subscribers act on the bound Selected point and change
        /// the list.
        /// </summary>
        public event Action PreviewPoint;
        public event Action AddPoint;
        public event Action DeletePoint;

        public TracePositionsManager()
        {
            Title = "Leitpunkte";
            Width = 300;
            Height = 300;
            var panel = new DockPanel();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            // The button row docks at the bottom. The list, added last, fills the rest because
            // LastChildFill is on by default.
            DockPanel.SetDock(buttons, Dock.Bottom);
            buttons.Children.Add(button("Verschieben", () => PreviewPoint?.Invoke()));
            buttons.Children.Add(button("Hinzufügen", () => AddPoint?.Invoke()));
            buttons.Children.Add(button("Löschen", () => DeletePoint?.Invoke()));
            panel.Children.Add(buttons);
            var list = new ListBox { DisplayMemberPath = "Name" };
            // Resolved against the DataContext, which must provide TracePoints and Selected.
            // SelectedItem binds two-way by default, so Selected follows the user's choice.
            list.SetBinding(ItemsControl.ItemsSourceProperty, "TracePoints");
            list.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, "Selected");
            panel.Children.Add(list);
            Content = panel;
        }

        private static Button button(string text, Action click)
        {
            var b = new Button { Content = text, Margin = new Thickness(2) };
            b.Click += (_, __) => click();
            return b;
        }
    }
}
