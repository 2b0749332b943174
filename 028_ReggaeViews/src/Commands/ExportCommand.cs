/*
 * Exports the current data to an XML file the user picks. The command opens a save dialog and
 * passes the chosen path and the model's data to ReggaeXml for writing, and it reports any failure
 * in a warning box. It also listens to each data item and raises CanExecuteChanged when an item's
 * changed flag flips.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Reggae.Views.Commands
{
    /// <summary>
    /// Handles command for Export button
    /// </summary>
    public class ExportCommand : ICommand
    {
        private MainWindowModel model;

        public event EventHandler CanExecuteChanged;

        public ExportCommand(MainWindowModel m)
        {
            // Only items already in the collection when the command is constructed are subscribed,
            // so items added later never raise CanExecuteChanged here.
            foreach (Models.Data d in m.Data.Data)
            {
                d.PropertyChanged += D_PropertyChanged;
            }
            this.model = m;
        }

        private void D_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChangedProperties")
            {
                CanExecuteChanged?.Invoke(this, new System.EventArgs());
            }
        }

        public bool CanExecute(object parameter)
        {
            // Export stays enabled whether or not anything has changed.
            return true;
        }

        /// <summary>
        /// Saves current Data into XmlFile created by user
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {            
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "Xml files (*.xml)|*.xml|All files (*.*)|*.*";
            // ShowDialog returns a nullable bool, so a cancel (false) and a null result both skip
            // the export.
            if (saveDialog.ShowDialog() == true)
            {
                try
                {
                    new Models.ImportExports.ReggaeXml().Save(model.Data, saveDialog.FileName);
                }
                catch (Exception ex)
                {
                    // An exception from Save is shown to the user rather than propagated.
                    MessageBox.Show("Unable to export reggae file!\n" + ex.Message, "Saving failed", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
    }
}
