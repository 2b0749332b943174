/*
 * Edits a text style setting, a name, font and size stored as text in a SingleProperty, and
 * exposes the font names to choose from. UpdateSource parses the text into a fresh
 * TextStyleSettings behind Name, Font and Width. After loading, each change notification except
 * IsRegistryDifferent writes the serialized style back into the property.
 */
using Microsoft.Win32;
using Reggae.Models;
using Reggae.Models.Properties.Settings;
using Reggae.Views;
using Reggae.Views.ColorPaletteModels;
using Reggae.Views.Models;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Reggae.Views.Templates.Models
{
    public class TextModel : Notify
    {
        private SingleProperty property;
        private TextStyleSettings source;
        /// <summary>
        /// True only while UpdateSource raises its load notifications, which must not be written
        /// back.
        /// </summary>
        private bool updating;

        public string Name
        {
            get => source.Name;
            set
            {
                OnPropertyChanged(() =>
                {
                    source.Name = value;
                }, nameof(Name));
            }
        }
        /// <summary>
        /// Width reads and writes the style's Size.
        /// </summary>
        public double Width
        {
            get => source.Size;
            set
            {
                OnPropertyChanged(() =>
                {
                    source.Size = value;
                }, nameof(Width));
            }
        }
        public string Font
        {
            get => source.Font;
            set
            {
                OnPropertyChanged(() =>
                {
                    source.Font = value;
                }, nameof(Font));
            }
        }

        public bool IsRegistryDifferent => property.IsRegistryDifferent;
        /// <summary>
        /// Filled once by the static constructor and shared by every instance.
        /// </summary>
        public static IEnumerable<string> FontNames { get; }

        static TextModel()
        {
            FontNames = FontManager.GetFonts();
        }

        public TextModel()
        {
            source = new TextStyleSettings();
            this.PropertyChanged += TextModel_PropertyChanged;
        }

        private void Property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsRegistryDifferent));
        }

        private void TextModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // This notification follows the property's own changes, so it is not written back.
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
                // The whole style is serialized, not just the changed member.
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
            // Replaced on each call, so nothing from a previously attached style carries over.
            source = new TextStyleSettings();
            source.SetFromString(sp.Value);
            updating = true;
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(Font));
            OnPropertyChanged(nameof(Width));
            OnPropertyChanged(nameof(IsRegistryDifferent));
            updating = false;
        }
    }
}
