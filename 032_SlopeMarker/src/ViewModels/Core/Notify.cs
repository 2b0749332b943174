using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SlopeMarker.ViewModels
{
    /// <summary>
    /// Change notification of the view models: by name, or after running the setter given (so
    /// listeners read the new value).
    /// </summary>
    public class Notify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected void OnPropertyChanged(Action setter, [CallerMemberName] string name = null)
        {
            setter?.Invoke();
            OnPropertyChanged(name);
        }
    }
}
