using System.ComponentModel;
using System.Runtime.CompilerServices;
using _draviTix.Models.NAS;

namespace _draviTix.ViewModel.LoadSelectionModels
{
    /// <summary>
    /// One NAS type in the selection window: its name, how many objects the file holds, whether it
    /// is drawn and its hatch colour (both written straight into the type's definition).
    /// </summary>
    public class SingleDisplayItem : INotifyPropertyChanged
    {
        private readonly ItemDefinition definition;

        public SingleDisplayItem(ItemDefinition definition, int count)
        {
            this.definition = definition;
            Count = count;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name => definition.Name.Id;
        public int Count { get; }
        public bool IsPredefined => definition.IsPredefined;

        public bool IsSelected
        {
            get => definition.Name.Draw;
            set
            {
                definition.Name.Draw = value;
                OnPropertyChanged();
            }
        }

        public System.Drawing.Color HatchColor
        {
            get => definition.HatchColor;
            set
            {
                definition.HatchColor = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(HatchColorText));
            }
        }

        /// <summary> The hatch colour as "#RRGGBB", which the window shows as the button's background. </summary>
        public string HatchColorText => $"#{HatchColor.R:X2}{HatchColor.G:X2}{HatchColor.B:X2}";

        void OnPropertyChanged([CallerMemberName] string name = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
