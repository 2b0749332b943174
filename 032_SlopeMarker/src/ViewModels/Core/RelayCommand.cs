using System;
using System.Windows.Input;

namespace SlopeMarker.ViewModels.Core
{
    /// <summary> A command that runs the action given; always executable. </summary>
    internal class RelayCommand : ICommand
    {
        private readonly Action execute;

        public RelayCommand(Action execute) { this.execute = execute; }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute();
    }

    /// <summary> A command that runs the action given with its parameter. </summary>
    internal class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute) { this.execute = execute; }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => parameter == null || parameter is T;

        public void Execute(object parameter) => execute((T)parameter);
    }
}
