using System;
using System.Windows.Input;

namespace BrameFen.Views.KSoptModels.KsCommands
{
    /// <summary>
    /// The editor's pipe and shaft actions.
    /// </summary>
    public enum PipeCommand
    {
        Split,
        AddLHP,
        MoveLHP,
        DeleteLHP,
        AddConnection,
        DeleteConnection,
        DeleteDownstream,
        DeleteUpstream,
        Edit
    }

    public enum ShaftCommand
    {
        Move,
        Delete,
        AddConnection,
        DeleteConnection,
        Edit
    }

    /// <summary>
    /// A WPF command of the editor window whose parameter is one action of T (Pipe_Command,
    /// Shaft_Command); the work goes through the CommandHelper's model, network and controllers.
    /// </summary>
    public abstract class CommandsBase<T> : ICommand
    {
        protected CommandHelper helper { get; }

        protected CommandsBase(CommandHelper h)
        {
            helper = h;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => parameter is T o && canExecute(o);

        public void Execute(object parameter) => execute((T)parameter);

        protected abstract void execute(T o);

        protected abstract bool canExecute(T o);
    }
}
