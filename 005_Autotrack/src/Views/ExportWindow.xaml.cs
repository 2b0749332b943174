/*
 * Imports builders from a JSON file into the shared BuilderManager, or exports builders from it to
 * a JSON file. The caller must call InitializeContext before showing the window. For import it
 * asks for a file and loads a preview; for export it loads the live manager. Either way the
 * model's Builders list holds the complex builders. The buttons then apply all builders, the
 * selected ones, or (for import) replace every non-standard custom builder with the file's
 * contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autotrack.Models;
using Autotrack.Models.ImportExport;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Views.ExportModels;
using Ninject;

namespace Autotrack.Views
{
    /// <summary>
    /// Interaction logic for ExportWindow.xaml
    /// </summary>
    public partial class ExportWindow : Window
    {
        /// <summary>
        /// Set to true when the user cancels the open-file dialog or the file cannot be loaded, so
        /// the caller can skip showing a window that has already closed.
        /// </summary>
        public bool IsCanceled
        { 
            get; 
            private set; 
        }

        ExportModel model;
        /// <summary>
        /// Holds the previewed import. It is assigned only after a file loads successfully and is
        /// read by replaceAll_Click.
        /// </summary>
        BuilderForExport importedManager;

        public ExportWindow()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// The DataContext is set after the branch so that Builders is already filled when bindings
        /// read it. An import that fails or is cancelled has already called Close by that point.
        /// </summary>
        public void InitializeContext(ExportModel model)
        {
            this.model = model;
            switch (model.MyType)
            {
                case IOType.Import:
                    initializeImport(model);
                    break;
                case IOType.Export:
                    initializeExport(model);
                    break;
                default:
                    break;
            }

            DataContext = model;
        }

        void initializeExport(ExportModel model)
        {
            var mgr = myPlugin.DI.Get<BuilderManager>();
            var export = new BuilderForExport();
            export.LoadFrom(mgr);
            initialize(model, export);
        }

        void initializeImport(ExportModel model)
        {
            var dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.CheckFileExists = true;
            dialog.Filter = "JSON files (*.json)|*.json|All files|*.*";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                BuilderForExport manager;
                try
                {
                    // Any exception from reading or parsing the file shows a message, marks the
                    // window cancelled and closes it, leaving importedManager unset.
                    manager = new BuilderManagerExport().ImportPreview(dialog.FileName);
                    initialize(model, manager);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Unable to load file.");
                    IsCanceled = true;
                    Close();
                    return;
                }

                importedManager = manager;
            }
            else
            {
                IsCanceled = true;
                Close();
                return;
            }
        }

        void initialize(ExportModel model, BuilderForExport mgr)
        {
            // Only the complex builders are listed. The list is typed as object so the same items
            // can come back untyped through the view's SelectedItems.
            var list = new List<object>();
            list.AddRange(mgr.Complex);
            model.Builders = list;
        }


        /// <summary>
        /// "Use all" adds every listed builder to the shared manager on import. On export it writes
        /// the whole shared manager.
        /// </summary>
        private void useAll_Click(object sender, RoutedEventArgs e)
        {
            var mgr = myPlugin.DI.Get<BuilderManager>();
            switch (model.MyType)
            {
                case IOType.Import:
                    var list = new List<object>();
                    list.AddRange(model.Builders);
                    import(list);
                    break;
                case IOType.Export:
                    exportManager(mgr);
                    break;
                default:
                    break;
            }
        }

        void useSelected_Click(object sender, RoutedEventArgs e)
        {
            var items = buildersView.SelectedItems.Cast<object>();
            switch (model.MyType)
            {
                case IOType.Export:
                    // On export, the selected complex builders are gathered into a fresh
                    // BuilderManager so that only they are written to the file.
                    BuilderManager mgr = new BuilderManager();
                    foreach (var cBuilder in items.Select(x => x as ComplexBuilder).Where(x => x != null).ToArray())
                    {
                        mgr.AddComplexBuilder(cBuilder);
                    }

                    exportManager(mgr);

                    break;
                case IOType.Import:
                    import(items);
                    break;
                default:
                    break;
            }
        }

        void import(IEnumerable<object> builders)
        {
            var mgr = myPlugin.DI.Get<BuilderManager>();
            var list = new List<ComplexBuilder>();
            // Items that are not ComplexBuilder become null through "as" and are filtered out. The
            // array is taken before any builder is added to the manager.
            foreach (var cBuilder in builders.Select(x => x as ComplexBuilder).Where(x => x != null).ToArray())
            {
                mgr.AddComplexBuilder(cBuilder);
            }

            System.Windows.Forms.MessageBox.Show("Import war erfolgreich", "", System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Information);
            Close();
        }

        void exportManager(BuilderManager mgr)
        {
            var dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.OverwritePrompt = true;
            dialog.Filter = "JSON files (*.json)|*.json|All files|*.*";
            // If the save dialog is cancelled, nothing is written and the window stays open.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var exporter = new BuilderManagerExport();
                exporter.Export(dialog.FileName, mgr);
                // The window closes before the success message showing the chosen file name is
                // displayed.
                Close();
                System.Windows.Forms.MessageBox.Show("Export war erfolgreich in Datei: " + dialog.FileName, "",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        private void replaceAll_Click(object sender, RoutedEventArgs e)
        {
            var mgr = myPlugin.DI.Get<BuilderManager>();
            // Every custom builder that is not a standard vehicle is deleted. ToList takes a copy
            // first, so Delete does not run while CustomBuilders is being enumerated.
            foreach (var builder in mgr.CustomBuilders.Where(x => !x.IsStandardVehicle).ToList())
            {
                mgr.Delete(builder);
            }

            // Each complex builder from the previewed file is then added in place of the deleted
            // ones.
            foreach (var builder in importedManager.Complex)
            {
                mgr.AddComplexBuilder(builder);
            }

            System.Windows.Forms.MessageBox.Show("Import war erfolgreich");
            Close();
        }
    }
}
