/*
 * View model for the vehicle selector. It wraps each custom builder from the shared BuilderManager
 * in a ComplexBuilderWrapper that adds an expanded flag, and exposes the selected wrapper together
 * with its builder and total length. Wrappers compare equal when they hold the same builder, which
 * lets callers remove a list entry by building a new wrapper around its builder.
 */
using Autotrack.Helpers;
using Autotrack.Models;
using Autotrack.Models.VehicleBuilders;
using Ninject;
using System.Collections.ObjectModel;

namespace Autotrack.Views.VehicleSelectorView.Models
{
    public class VehicleSelectorModel : Notify
    {
        public GlobalSettings Settings { get; }
        private ComplexBuilderWrapper selectedWrapper;
        public ComplexBuilderWrapper SelectedWrapper
        {
            get => selectedWrapper;
            set
            {
                selectedWrapper = value;
                OnPropertyChanged(nameof(SelectedWrapper));
                OnPropertyChanged(nameof(SelectedComplex));

                // TotalLength is computed on read, so its notice is raised here; it is 0 when
                // nothing is selected.
                OnPropertyChanged(nameof(TotalLength));
            }
        }
        public ComplexBuilder SelectedComplex => selectedWrapper?.Builder;
        public double TotalLength => selectedWrapper?.Builder.GetTotalLength() ?? 0;
        
        
        private BuilderManager manager { get; }

        
        
        public ObservableCollection<ComplexBuilderWrapper> ComplexBuilders { get; }
                 = new ObservableCollection<ComplexBuilderWrapper>();

        public VehicleSelectorModel()
        {
            this.manager = myPlugin.DI.Get<BuilderManager>();
            this.Settings = myPlugin.DI.Get<GlobalSettings>();
            RefreshBuilders();

        }
        /// <summary>
        /// Rebuilds every wrapper, so Expanded returns to its default of true; a null
        /// CustomBuilders leaves the list empty.
        /// </summary>
        public void RefreshBuilders()
        {
            ComplexBuilders.Clear();
            if (manager.CustomBuilders != null)
            {
                foreach (var builder in manager.CustomBuilders)
                    ComplexBuilders.Add(new ComplexBuilderWrapper(builder));
            }
        }

        public class ComplexBuilderWrapper : Notify
        {
            public ComplexBuilder Builder { get; }
            public ComplexBuilderWrapper(ComplexBuilder b) => Builder = b;
            private bool _expanded = true;
            public bool Expanded
            {
                get => _expanded;
                set { 
                    _expanded = value;
                    OnPropertyChanged(nameof(Expanded));
                }
            }
            public override bool Equals(object obj)
            {
                return Builder == (obj as ComplexBuilderWrapper)?.Builder;
            }
            public override int GetHashCode()
            {
                return Builder.GetHashCode();
            }
        }

    }
}
