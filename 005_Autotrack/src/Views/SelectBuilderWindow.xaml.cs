/*
 * Lets the user pick one template builder, either a truck or a trailer. The caller must call
 * InitializeTemplateTrucks or InitializeTemplateTrailers before showing the window. That call
 * builds the model from the shared BuilderManager, preselects the first builder and sets the data
 * context. After OK returns true, SelectedBuilder gives the user's choice.
 */
using System.Linq;
using System.Windows;
using Autotrack.Models;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Views.SelectBuilderModels;
using Ninject;

namespace Autotrack.Views
{
    /// <summary>
    /// Interaction logic for SelectBuilderWindow.xaml
    /// </summary>
    public partial class SelectBuilderWindow : Window
    {
        SelectBuilderModel model;

        /// <summary>
        /// This reads the model, so it needs one of the Initialize methods to have run first.
        /// </summary>
        public IVehicleBuilder SelectedBuilder
        {
            get => model.SelectedBuilder;
        }

        public SelectBuilderWindow()
        {
            this.InitializeComponent();

            this.Loaded += SelectBuilderWindow_Loaded;
        }

        void SelectBuilderWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // When the window loads, the list selects its first entry, which matches the model's
            // preselected builder.
            builders.SelectedIndex = 0;
        }

        public void InitializeTemplateTrucks()
        {
            var builders = myPlugin.DI.Get<BuilderManager>();

            model = new SelectBuilderModel()
            {
                Builders = builders.TemplateTrucks
            };

            // First() throws if the manager has no template trucks. The trailer variant below
            // behaves the same way with template trailers.
            model.SelectedBuilder = model.Builders.First();
            DataContext = model;
        }

        public void InitializeTemplateTrailers()
        {
            var builders = myPlugin.DI.Get<BuilderManager>();

            model = new SelectBuilderModel()
            {
                Builders = builders.TemplateTrailers
            };

            model.SelectedBuilder = model.Builders.First();
            DataContext = model;
        }

        void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }
    }
}
