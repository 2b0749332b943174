using System;
using System.Windows.Input;

namespace Reggae.Views.Commands
{
    public class FileClickCommand : ICommand
    {
        private MainWindowModel model;

        public event EventHandler CanExecuteChanged;

        public FileClickCommand(MainWindowModel m)
        {
            this.model = m;
        }
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Replaces current Data with founded on hard drive.
        /// Checks for command type and decide if loads file or restores data from Default 
        /// or Registry
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            // The parameter must be a MenuFile; any other type throws InvalidCastException.
            MenuFile o = (MenuFile)parameter;
            // The reset subclasses are checked first; any other MenuFile is treated as an XML file
            // path.
            if (o is MenuFileReset)
            {
                model.Data.ResetToDefaults();
            }
            else if (o is MenuFileRegistry)
            {
                model.Data.ResetToRegistry();
            }
            else
            {
                // Load errors here are not caught and reach the caller.
                Models.ImportExports.ReggaeXml rx = new Models.ImportExports.ReggaeXml();
                Models.FileData fdata = rx.Load(o.FullPath);
                model.Data.ApplyFrom(fdata);
            }
        }
    }
}
