/*
 * Wraps delegates as a WPF ICommand with a typed parameter and an optional CanExecute predicate;
 * the non-generic form takes object parameters.
 */
using Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Windows.Input;
namespace DTM.DTM.ViewModels
{
    
    public class RelayCommand<T> : ICommand
    {
        #region Fields
        readonly Action<T> _execute = null;
        readonly Func<T, bool> _canExecute = null;
        #endregion
        #region Constructors
        /// <summary>
        /// Adapts a parameterless action by ignoring the parameter passed to Execute.
        /// </summary>
        public RelayCommand(Action execute, Func<T, bool> canExecute = null) : this(x=>execute(), canExecute)
        {
        }
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }
        #endregion
        public bool CanExecute(T parameter)
        {
            // Without a predicate the command can always execute.
            return _canExecute == null || _canExecute(parameter);
        }
        public void Execute(T parameter)
        {
            _execute(parameter);
        }
        #region ICommand Members
        /// <summary>
        /// The object parameter is cast to T, so a parameter of another type throws
        /// InvalidCastException.
        /// </summary>
        bool ICommand.CanExecute(object parameter) => CanExecute((T)parameter);
        void ICommand.Execute(object parameter) => Execute((T)parameter);
        public event EventHandler CanExecuteChanged;
        #endregion // ICommand Members 
    }
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action execute, Func<object, bool> canExecute = null) : base(execute, canExecute)
        {
        }
    }
}
