/*
 * Writes changed values to the registry through App.RegistryManager. The command is enabled only
 * while at least one data item reports HasChangedProperties, and it re-raises CanExecuteChanged
 * whenever an item's flag changes so that bound buttons query it again.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Reggae.Views.Commands
{
    /// <summary>
    /// Handles command for Save button
    /// </summary>
    public class SaveCommand : ICommand
    {
        private MainWindowModel model;

        public event EventHandler CanExecuteChanged;

        public SaveCommand(MainWindowModel m)
        {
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
            // For example, with three items of which one has HasChangedProperties true, Any
            // returns true and Save is enabled; with none changed it is disabled.
            return model.Data.Data.Where(x => x.HasChangedProperties).Any() ? true : false;
        }

        public void Execute(object parameter)
        {
            App.RegistryManager.SaveChangedValuesToRegistry(model.Data);
        }
    }
}
