/*
 * Holds the state that the main window binds to. Modules, Current and Autoloads raise
 * PropertyChanged whenever they are replaced. IsAdmin, SelectedVersion and Versions are plain
 * auto-properties that raise nothing, so a bound view sees changes to them only when it binds
 * again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using _TALNORIO_COM_Diagnose.Models;

namespace _TALNORIO_COM_Diagnose.Views
{
    public class MainViewModel : INotifyPropertyChanged
    {
        public bool IsAdmin { get; set; }

        private IEnumerable<IModule> _Modules = null;
        public event PropertyChangedEventHandler PropertyChanged;
        public IEnumerable<IModule> Modules
        {
            get => _Modules;
            set
            {
                _Modules = value;
                OnPropertyChanged();
            }
        }

        private VersionInfo _Current = null;
        public VersionInfo Current
        {
            get => _Current;
            set
            {
                _Current = value;
                OnPropertyChanged();
            }
        }

        private IEnumerable<AutoloadItem> _Autoloads = null;
        public IEnumerable<AutoloadItem> Autoloads
        {
            get => _Autoloads;
            set
            {
                _Autoloads = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting this raises no notification, so a view shows a new value only after it rebinds.
        /// </summary>
        public VersionInfo SelectedVersion { get; set; }
        public IEnumerable<VersionInfo> Versions { get; set; }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setting Modules raises the
        /// event with "Modules". The null check skips raising when nothing is subscribed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] String name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        public MainViewModel()
        {
        }
    }
}
