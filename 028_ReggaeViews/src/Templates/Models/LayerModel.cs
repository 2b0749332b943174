/*
 * Edits a layer setting whose text lives in a SingleProperty. UpdateSource parses that text into a
 * fresh LayerSettings, which LayerName and Color read and write. After loading, each change
 * notification except IsRegistryDifferent serializes the whole LayerSettings back into the
 * property. A Color change also rebuilds SelectedColor from the ColorManager palette.
 */
using Microsoft.Win32;
using Reggae.Models;
using Reggae.Models.Properties.Settings;
using Reggae.Views;
using Reggae.Views.ColorPaletteModels;
using Reggae.Views.Models;
using System.Windows.Media;

namespace Reggae.Views.Templates.Models
{
    public class LayerModel : Notify
    {
        private SingleProperty property;
        private LayerSettings source;
        /// <summary>
        /// True only while UpdateSource raises its own notifications, so loading does not write
        /// back.
        /// </summary>
        private bool updating;

        public string LayerName
        {
            get => source.Name;
            set
            {
                OnPropertyChanged(() =>
                {
                    source.Name = value;
                }, nameof(LayerName));
            }
        }
        public int Color
        {
            get => source.Color;
            set
            {
                OnPropertyChanged(() =>
                {
                    source.Color = value;
                }, nameof(Color));
            }
        }

        /// <summary>
        /// Reads the attached property, so UpdateSource must run before this is read.
        /// </summary>
        public bool IsRegistryDifferent => property.IsRegistryDifferent;
        public Brush SelectedColor { get; private set; }

        public LayerModel()
        {
            source = new LayerSettings();
            this.PropertyChanged += LayerModel_PropertyChanged;
        }

        private void Property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsRegistryDifferent));
        }

        private void LayerModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // This notification follows changes on the property itself, so it must not trigger
            // another write into it.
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

            if (e.PropertyName == nameof(Color))
            {
                // The color value is cast to a byte, so 300 looks up entry 44; a missing entry
                // falls back to white.
                SelectedColor = new System.Windows.Media.SolidColorBrush(ColorManager.Instance[(byte)source.Color]?.Color ?? System.Windows.Media.Colors.White);
                OnPropertyChanged(nameof(SelectedColor));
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

            source = new LayerSettings();
            source.SetFromString(sp.Value);
            // Set here because the Color notification below is skipped while updating, so the
            // handler would not build the brush.
            SelectedColor = ColorManager.Instance.GetBrush((byte)source.Color);

            updating = true;
            OnPropertyChanged(nameof(LayerName));
            OnPropertyChanged(nameof(Color));
            OnPropertyChanged(nameof(SelectedColor));
            OnPropertyChanged(nameof(IsRegistryDifferent));
            updating = false;
        }
    }
}
