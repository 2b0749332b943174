/*
 * Loads a user-chosen XML file into the current data. An open dialog that accepts only existing
 * files supplies the path, ReggaeXml parses the file into FileData, and ApplyFrom copies it onto
 * the model's data. Failures while loading or applying are shown as a warning instead of being
 * thrown.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Input;

namespace Reggae.Views.Commands
{
    /// <summary>
    /// Handles Click on Select File button
    /// </summary>
    public class SelectFileClickCommand : ICommand
    {
        private MainWindowModel model;

        public event EventHandler CanExecuteChanged;

        public SelectFileClickCommand(MainWindowModel m)
        {
            this.model = m;
        }
        public bool CanExecute(object parameter)
        {
            return true;
        }
        
        /// <summary>
        /// Loads file select by user
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = "Xml files (*.xml)|*.xml|All files (*.*)|*.*";
            // The dialog refuses the names of files that do not exist, so Load is only given
            // existing paths from here.
            openDialog.CheckFileExists = true;
            if (openDialog.ShowDialog() == true)
            {
                try
                {
                    Models.ImportExports.ReggaeXml rx = new Models.ImportExports.ReggaeXml();
                    Models.FileData fdata = rx.Load(openDialog.FileName);
                    // This runs only after Load has succeeded, so a file that fails to parse
                    // leaves the current data unchanged.
                    model.Data.ApplyFrom(fdata);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Select file is not Reggae file!\n" + ex.Message, "Loading failed", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }

        }
    }
}
