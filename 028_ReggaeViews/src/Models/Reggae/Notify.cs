using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Reggae.Models
{
    /// <summary>
    /// Change notification for the models: by name, or after running the setter given (so
    /// listeners read the new value).
    /// </summary>
    public class Notify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected void OnPropertyChanged(Action a, [CallerMemberName] string name = null)
        {
            a?.Invoke();
            OnPropertyChanged(name);
        }
    }

    public enum SupportedType { Bool, Int, Char, Double, Linetype, Textstyle, Layer }

    /// <summary>
    /// One setting: its registry value name, label, type and text value, with the value it has in
    /// the registry and its default.
    /// </summary>
    public class SingleProperty : Notify
    {
        private string _value;
        private string _registryValue;

        public string Name { get; set; }
        public string Label { get; set; }
        public SupportedType Type { get; set; }
        public string DefaultValue { get; set; }

        public string Value
        {
            get => _value;
            set => OnPropertyChanged(() => _value = value, nameof(Value));
        }

        public string RegistryValue
        {
            get => _registryValue;
            set => OnPropertyChanged(() => _registryValue = value, nameof(RegistryValue));
        }

        public bool IsRegistryDifferent => Value != RegistryValue;

        public SingleProperty()
        {
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Value) || e.PropertyName == nameof(RegistryValue))
                    OnPropertyChanged(nameof(IsRegistryDifferent));
            };
        }
    }
}

namespace Reggae.Models.Properties
{
}
