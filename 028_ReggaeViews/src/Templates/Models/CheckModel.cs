/*
 * Binds a checkbox to one boolean setting stored as text in a SingleProperty. UpdateSource
 * attaches the property and loads its value. The model listens to its own PropertyChanged to push
 * later IsChecked changes back, and changes raised by the property re-raise IsRegistryDifferent.
 */
using Microsoft.Win32;
using Reggae.Models;
using Reggae.Models.Properties.Settings;
using Reggae.Views;
using Reggae.Views.ColorPaletteModels;
using Reggae.Views.Models;

namespace Reggae.Views.Templates.Models
{
    public class CheckModel : Notify
    {
        private bool _isChecked;
        private SingleProperty property;

        public string Label { get; private set; }
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                OnPropertyChanged(() =>
                {
                    _isChecked = value;
                }, nameof(IsChecked));
            }
        }

        /// <summary>
        /// Reports true while no property is attached.
        /// </summary>
        public bool IsRegistryDifferent => property?.IsRegistryDifferent ?? true;

        public CheckModel()
        {
            this.PropertyChanged += CheckModel_PropertyChanged;
        }

        private void Property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsRegistryDifferent));
        }

        /// <summary>
        /// Writes "1" or "0" back on every IsChecked change made after a property is attached;
        /// the one UpdateSource makes while loading is not written back.
        /// </summary>
        private void CheckModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsChecked))
            {
                var value = IsChecked ? "1" : "0";
                if (property != null)
                { 
                    property.Value = value;
                }
            }
        }

        public void UpdateSource(SingleProperty sp)
        {
            if (property != null)
            {
                property.PropertyChanged -= Property_PropertyChanged;
            }
            // Clearing the reference before setting IsChecked keeps the loaded value from being
            // written back, because the handler skips a null property.
            property = null;

            // Any nonzero integer checks the box, so "2" gives true; "0", or text that is not an
            // integer such as "", gives false.
            if (int.TryParse(sp.Value, out int value))
            {
                IsChecked = value != 0;
            }
            else
            {
                IsChecked = false;
            }

            property = sp;
            property.PropertyChanged += Property_PropertyChanged;

            Label = sp.Label;
            OnPropertyChanged(nameof(Label));
            OnPropertyChanged(nameof(IsRegistryDifferent));
        }
    }
}
