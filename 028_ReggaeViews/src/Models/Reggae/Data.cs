using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Reggae.Models;

namespace Reggae.Views.Models
{
    /// <summary> The settings of one plug-in (one registry key under Software\talnorio). </summary>
    public class Data : Notify
    {
        public string Name { get; set; }
        public ObservableCollection<SingleProperty> Properties { get; } = new ObservableCollection<SingleProperty>();
        public bool HasChangedProperties => Properties.Any(p => p.IsRegistryDifferent);

        public Data()
        {
            // Each added property reports changes of IsRegistryDifferent as a change of
            // HasChangedProperties, so bindings to it refresh.
            Properties.CollectionChanged += (s, e) =>
            {
                // NewItems is null for Remove and Reset, hence the empty fallback.
                foreach (SingleProperty p in e.NewItems ?? new SingleProperty[0])
                    p.PropertyChanged += (ps, pe) =>
                    {
                        if (pe.PropertyName == nameof(SingleProperty.IsRegistryDifferent))
                            OnPropertyChanged(nameof(HasChangedProperties));
                    };
            };
        }
    }

    /// <summary> All plug-ins' settings the editor shows. </summary>
    public class DataHolder
    {
        public ObservableCollection<Data> Data { get; } = new ObservableCollection<Data>();

        IEnumerable<SingleProperty> All => Data.SelectMany(d => d.Properties);

        public void ResetToDefaults() { foreach (var p in All) p.Value = p.DefaultValue; }

        public void ResetToRegistry() { foreach (var p in All) p.Value = p.RegistryValue; }

        /// <summary> Values of a file; settings the file does not name stay as they are. </summary>
        public void ApplyFrom(FileData file)
        {
            // Plug-ins and settings match by exact, case-sensitive name; file entries that match
            // nothing are ignored.
            foreach (var d in Data)
                if (file.Values.TryGetValue(d.Name, out var values))
                    foreach (var p in d.Properties)
                        if (values.TryGetValue(p.Name, out var v))
                            p.Value = v;
        }
    }

    /// <summary> Settings read from a file: plug-in name → setting name → value. </summary>
    public class FileData
    {
        public Dictionary<string, Dictionary<string, string>> Values { get; } = new Dictionary<string, Dictionary<string, string>>();
    }
}

namespace Reggae.Views.Models.ImportExports
{
    /// <summary> &lt;Reggae&gt;&lt;Data Name=".."&gt;&lt;Property Name=".."&gt;value&lt;/Property&gt;… </summary>
    public class ReggaeXml
    {
        public void Save(DataHolder data, string path)
        {
            // A null value is written as an empty element, so Load reads it back as an empty
            // string, not null.
            new XElement("Reggae", data.Data.Select(d => new XElement("Data", new XAttribute("Name", d.Name),
                d.Properties.Select(p => new XElement("Property", new XAttribute("Name", p.Name), p.Value ?? ""))))).Save(path);
        }

        public FileData Load(string path)
        {
            var file = new FileData();
            // A later Data element with the same Name replaces an earlier one; a missing Name
            // attribute, or two Property elements sharing a name, make the load throw.
            foreach (var d in XElement.Load(path).Elements("Data"))
                file.Values[(string)d.Attribute("Name")] = d.Elements("Property").ToDictionary(p => (string)p.Attribute("Name"), p => p.Value);
            return file;
        }
    }
}
