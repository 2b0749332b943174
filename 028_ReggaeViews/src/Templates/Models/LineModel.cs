/*
 * Edits a line type setting, a name plus a scale, stored as text in a SingleProperty. UpdateSource
 * parses that text into a fresh LinetypeSettings behind LineType and Scale. After loading, each
 * change notification except IsRegistryDifferent writes the serialized settings back into the
 * property.
 */
using Microsoft.Win32;
using Reggae.Models;
using Reggae.Models.Properties.Settings;
using Reggae.Views;
using Reggae.Views.ColorPaletteModels;
using Reggae.Views.Models;

namespace Reggae.Views.Templates.Models
{
    public class LineModel : Notify
    {
        private SingleProperty property;
        private LinetypeSettings source;
        /// <summary>
        /// Set during UpdateSource so its notifications do not write the just-loaded value back.
        /// </summary>
        private bool updating;

        public string LineType
        {
            get => source.Name;
            set
            {
                OnPropertyChanged(() =>
                {
                    source.Name = value;
                }, nameof(LineType));
            }
        }
        public double Scale
        {
            get => source.Scale;
            set
            {
                OnPropertyChanged(() =>
                {
                    source.Scale = value;
                }, nameof(Scale));
            }
        }

        /// <summary>
        /// Needs a property attached by UpdateSource before it is read.
        /// </summary>
        public bool IsRegistryDifferent => property.IsRegistryDifferent;

        public LineModel()
        {
            source = new LinetypeSettings();
            this.PropertyChanged += LineModel_PropertyChanged;
        }

        private void Property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsRegistryDifferent));
        }

        private void LineModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Raised in response to the property's own changes, so it is not written back.
            if (e.PropertyName == nameof(IsRegistryDifferent))
            {
                return;
            }

            if (updating)
            {
                return;
            }

            if (property != null)
            {
                property.Value = source.ToString();
            }
        }

        public void UpdateSource(SingleProperty sp)
        {
            if (property != null)
            {
                property.PropertyChanged -= Property_PropertyChanged;
            }
            property = sp;

            property.PropertyChanged += Property_PropertyChanged;
            // A new settings object is parsed on each call, so no field of the previous one
            // carries over.
            source = new LinetypeSettings();
            source.SetFromString(sp.Value);
            updating = true;
            OnPropertyChanged(nameof(LineType));
            OnPropertyChanged(nameof(Scale));
            OnPropertyChanged(nameof(IsRegistryDifferent));
            updating = false;
        }
    }
}
