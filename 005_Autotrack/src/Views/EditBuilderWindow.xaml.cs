/*
 * Lets the user view the template truck and trailer builders held by the shared BuilderManager.
 * When the window loads it gets the manager from the plugin's Ninject container, wraps its
 * template trucks and trailers in observable collections on a new EditBuilderModel, and makes that
 * model the data context. The OK button closes the window.
 */
using Autotrack.Views.EditBuilderModels;
using System;
using System.Collections.Generic;
using System.Windows;
using Autotrack.Models;
using Autotrack.Models.VehicleBuilders;
using Ninject;

namespace Autotrack.Views
{
    /// <summary>
    /// Interaction logic for EditBuilderWindow.xaml
    /// </summary>
    public partial class EditBuilderWindow : Window
    {
        EditBuilderModel model;

        public EditBuilderWindow()
        {
            InitializeComponent();
            Loaded += EditBuilderWindow_Loaded;
            Closed += EditBuilderWindow_Closed;
        }

        void EditBuilderWindow_Closed(object sender, EventArgs e)
        {
            var mgr = myPlugin.DI.Get<BuilderManager>();
        }

        void EditBuilderWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var mgr = myPlugin.DI.Get<BuilderManager>();
            var selectionList = new List<BuilderBase>();
            selectionList.AddRange(mgr.TemplateTrucks);
            selectionList.AddRange(mgr.TemplateTrailers);

             model = new EditBuilderModel();
            // Each collection is a new ObservableCollection filled from the manager's list at load
            // time, so the bound lists can react to items added or removed through it.
            model.TruckBuilders = new System.Collections.ObjectModel.ObservableCollection<BuilderBase>(mgr.TemplateTrucks);
            model.TrailerBuilders = new System.Collections.ObjectModel.ObservableCollection<BuilderBase>(mgr.TemplateTrailers);
            DataContext = model;
        }


        private void ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void deleteAll_Click(object sender, RoutedEventArgs e)
        {

        }

        void delete_Click(object sender, RoutedEventArgs e)
        {
        }

        void duplicate_Click(object sender, RoutedEventArgs e)
        {
        }

        void add_Click(object sender, RoutedEventArgs e)
        {
        }

        private void name_Changed(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Refreshing regenerates the builders list's items, so an edited name shows up in the
            // list.
            this.builders.Items.Refresh();
        }
    }
}
