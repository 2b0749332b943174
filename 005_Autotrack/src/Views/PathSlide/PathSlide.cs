/*
 * PathSlideModel holds a fixed step count and a current state index; setting the index raises
 * SelectedStateChanged with the new value, then PropertyChanged. PathSlideView simply binds to
 * that model.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Autotrack.Views.PathSlide
{
    public class PathSlideModel : INotifyPropertyChanged
    {
        public int TotalSteps { get; }
        public event PropertyChangedEventHandler PropertyChanged;
        public event Action<int> SelectedStateChanged;

        private int _CurrentState = 0;
        /// <summary>
        /// No range check against TotalSteps, and both events fire on every set, even when the
        /// value is unchanged.
        /// </summary>
        public int CurrentState
        {
            get => _CurrentState;
            set
            {
                _CurrentState = value;
                SelectedStateChanged?.Invoke(value);
                OnPropertyChanged();
            }
        }

        public PathSlideModel(int totalSteps)
        {
            TotalSteps = totalSteps;
        }

        private void OnPropertyChanged([CallerMemberName]string name = null )
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }


    /// <summary>
    /// Interaction logic for PathSlideView.xaml
    /// </summary>
    public partial class PathSlideView : Window
    {
        public PathSlideView(PathSlideModel model)
        {
            InitializeComponent();
            DataContext = model;
        }
    }
}
