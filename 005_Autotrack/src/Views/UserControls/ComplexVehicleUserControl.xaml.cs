/*
 * Edits the list of vehicle builders inside a ComplexBuilder and tracks which one is selected.
 * Assigning ComplexBuilder wraps it in a ViewModel, which becomes both the data context and the
 * source for refresh. Refresh rebuilds the `vehicles` panel with one templated item per builder,
 * inserted before the panel's final child. Selection lives in the SelectedBuilder dependency
 * property. updateSelected copies it into each item's radio button, and radioButton_Checked copies
 * a user's choice back. The `updating` flag keeps those two directions from feeding each other.
 * Add, replace and remove all go through the view model, then refresh and pick a selection again.
 */
using Autotrack.Models;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleModels;
using Autotrack.Views.ValidationRules;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Autotrack.Views.UserControls
{
    /// <summary>
    /// Interaction logic for ComplexVehicleUserControl.xaml
    /// </summary>
    public partial class ComplexVehicleUserControl : UserControl
    {
        public static readonly DependencyProperty ComplexBuilderProperty = DependencyProperty.Register(
          nameof(ComplexBuilder), typeof(ComplexBuilder), typeof(ComplexVehicleUserControl),
          new PropertyMetadata(complexBuilderChanged)
        );
        public ComplexBuilder ComplexBuilder
        {
            get => (ComplexBuilder)GetValue(ComplexBuilderProperty);
            set => SetValue(ComplexBuilderProperty, value);
        }

        public static readonly DependencyProperty SelectedBuilderProperty = DependencyProperty.Register(
          nameof(SelectedBuilder), typeof(IVehicleBuilder), typeof(ComplexVehicleUserControl),
          new PropertyMetadata(selectedBuilderChanged)
        );
        public IVehicleBuilder SelectedBuilder
        {
            get => (IVehicleBuilder)GetValue(SelectedBuilderProperty);
            set
            {
                SetValue(SelectedBuilderProperty, value);
            }
        }

        public static readonly DependencyProperty IsStandardBuilderProperty = DependencyProperty.Register(
          nameof(IsStandardBuilder), typeof(bool), typeof(ComplexVehicleUserControl),
          new PropertyMetadata(isStandardBuilderChanged)
        );
        public bool IsStandardBuilder
        {
            get => (bool)GetValue(IsStandardBuilderProperty);
            set => SetValue(IsStandardBuilderProperty, value);
        }

        /// <summary>
        /// Also serves as DataContext; it is null until a ComplexBuilder is assigned and again
        /// after one is cleared.
        /// </summary>
        private ComplexVehicleModels.ViewModel model { get; set; }

        private static void selectedBuilderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var f = (ComplexVehicleUserControl)d;
            f.updateSelected((IVehicleBuilder)e.NewValue);
        }
        private static void complexBuilderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var f = (ComplexVehicleUserControl)d;
            if (e.NewValue != null)
                f.UpdateModel(new ComplexVehicleModels.ViewModel((ComplexBuilder)e.NewValue));
            else
                f.UpdateModel(null);
        }
        private static void isStandardBuilderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var f = (ComplexVehicleUserControl)d;
        }
        /// <summary>
        /// True while updateSelected sets IsChecked, so the Checked events it causes are ignored
        /// and nested updateSelected calls return at once.
        /// </summary>
        bool updating = false;
        public ComplexVehicleUserControl()
        {
            InitializeComponent();

            // With no model yet, this only clears items and leaves the panel's last child.
            this.refresh();

        }

        public void UpdateModel(ComplexVehicleModels.ViewModel m)
        {
            // A null model disables the whole control, and the selection below becomes null.
            this.IsEnabled = m != null;
            this.model = m;
            this.DataContext = m;
            this.refresh();
            // Set after refresh so that, when the change callback runs updateSelected, the new
            // items already exist.
            SelectedBuilder = m?.AllBuilders.FirstOrDefault();
        }


        private void addVehicle_Click(object sender, RoutedEventArgs e)
        {
            this.model?.AddVehicle();
            this.refresh();
            // After adding, the first builder is selected, not the one just added.
            if (model != null && model.AllBuilders.Count > 0)
                SelectedBuilder = model.AllBuilders[0];
        }

        private void replaceClick(object sender, RoutedEventArgs e)
        {


            IVehicleBuilder b = (IVehicleBuilder)((Control)sender).DataContext;
            var builder = this.model?.ReplaceVehicle(b);
            // Null when there is no model or ReplaceVehicle yields nothing; the panel and
            // selection are then left as they were.
            if (builder == null)
                return;
            this.refresh();
            SelectedBuilder = builder;

        }

        private void removeClick(object sender, RoutedEventArgs e)
        {
            IVehicleBuilder b = (IVehicleBuilder)((Control)sender).DataContext;
            this.model.RemoveVehicle(b);

            this.refresh();
            // Refresh replaced every item, so new radio buttons start unchecked. When the
            // selection did not change, the property callback won't fire, so updateSelected is
            // called by hand. When the removed builder was selected, the first remaining one (or
            // null) is chosen instead.
            if (SelectedBuilder == b)
                SelectedBuilder = this.model.AllBuilders.FirstOrDefault();
            else
                updateSelected(SelectedBuilder);

        }


        private void refresh()
        {
            // The last child is kept and every item goes in ahead of it, so that child always
            // stays at the end.
            while (this.vehicles.Children.Count > 1)
                this.vehicles.Children.RemoveAt(0);
            if ((model?.AllBuilders.Count ?? 0) == 0)
            {
                return;
            }
            for (int i = 0; i < model.AllBuilders.Count; i++)
            {
                var c = new ContentControl();
                c.ContentTemplate = (DataTemplate)this.FindResource("vehicleTemplate");
                c.DataContext = new SingleItemModel(model.ComplexBuilder, model.AllBuilders[i]);
                // Inserting at Count - 1 keeps the items in builder order ahead of the last child.
                this.vehicles.Children.Insert(this.vehicles.Children.Count - 1, c);
                // Only the first item gets a local "delete" resource set to Visibility.Hidden, so
                // lookups of that key inside it resolve there instead of further up.
                if (i == 0)
                {
                    c.Resources = new ResourceDictionary();
                    c.Resources.Add("delete", Visibility.Hidden);
                }
            }
        }

        void updateSelected(IVehicleBuilder builder)
        {
            if (this.updating)
                return;
            this.updating = true;
            // Forces templates of freshly inserted items to be applied; without it GetChild may
            // find no ContentPresenter and the radio button lookup fails.
            this.vehicles.UpdateLayout();
            // Stops before the last child, which is not a builder item.
            for (int i = 0; i < this.vehicles.Children.Count - 1; i++)
            {
                ContentControl cc = (ContentControl)this.vehicles.Children[i];
                var dc = (SingleItemModel)cc.DataContext;
                ContentPresenter myContentPresenter = VisualTreeHelper.GetChild(cc, 0) as ContentPresenter;
                RadioButton text = cc.ContentTemplate.FindName("radioButton", myContentPresenter) as RadioButton;
                text.IsChecked = dc.Builder == builder;
            }
            this.updating = false;
        }

        private void radioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (this.updating)
                return;
            // A user's choice goes into SelectedBuilder, whose callback then runs updateSelected
            // to uncheck every other item.
            this.SelectedBuilder = ((SingleItemModel)((RadioButton)sender).DataContext).Builder;
        }
    }
}
