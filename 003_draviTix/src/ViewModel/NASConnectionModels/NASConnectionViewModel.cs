using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using _draviTix.Models.NAS.Models.Core;

namespace _draviTix.ViewModel.NASConnectionModels
{
    /// <summary> One connection of the selected object: direction, the referring element, the other object. </summary>
    public class ConnectionRow
    {
        public string Direction { get; set; }
        public string Relation { get; set; }
        public string Id { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// The connection window's model: the ids of all loaded objects, a search over them, and for
    /// the selected object its type, its connections both ways and the chains it is part of. The
    /// chains may be null (building them failed): the connections are shown without them.
    /// </summary>
    public class NASConnectionViewModel : INotifyPropertyChanged
    {
        private readonly LoadedNAS data;
        private readonly LoadedNASConnectionChains chains;
        private string selectedItemId;
        private string searchText;

        public NASConnectionViewModel(LoadedNAS data, LoadedNASConnectionChains chains)
        {
            this.data = data;
            this.chains = chains;
            foreach (var id in data.NodesById.Keys)
                Ids.Add(id);
            if (chains != null)
                foreach (var pair in chains.TypeChains.OrderByDescending(x => x.Value))
                    TypeChains.Add(pair.Key + " (" + pair.Value + ")");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<string> Ids { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> TypeChains { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> SearchResults { get; } = new ObservableCollection<string>();
        public ObservableCollection<ConnectionRow> Connections { get; } = new ObservableCollection<ConnectionRow>();
        public ObservableCollection<string> SelectedChains { get; } = new ObservableCollection<string>();

        public string SelectedType { get; private set; }
        public string SelectedSearchResult { get; set; }

        /// <summary> Ids containing the text (any case). </summary>
        public string SearchText
        {
            get => searchText;
            set
            {
                searchText = value;
                SearchResults.Clear();
                if (!string.IsNullOrEmpty(value))
                    foreach (var id in Ids.Where(x => x.IndexOf(value, System.StringComparison.OrdinalIgnoreCase) >= 0))
                        SearchResults.Add(id);
                OnPropertyChanged();
            }
        }

        public string SelectedItemId
        {
            get => selectedItemId;
            set
            {
                selectedItemId = value;
                Connections.Clear();
                SelectedChains.Clear();
                SelectedType = null;
                if (value != null && data.NodesById.TryGetValue(value, out var node))
                {
                    SelectedType = node.TypeName;
                    foreach (var output in node.OutputNodes)
                        Connections.Add(new ConnectionRow { Direction = "→", Relation = output.Value.Item2, Id = output.Key, Type = output.Value.Item1.TypeName });
                    foreach (var input in node.InputNodes)
                        Connections.Add(new ConnectionRow { Direction = "←", Relation = input.Value.Item2, Id = input.Key, Type = input.Value.Item1.TypeName });
                    if (chains != null)
                        foreach (var chain in chains.GetChains(value))
                            SelectedChains.Add(string.Join(LoadedNASConnectionChains.Separator, chain.Select(x => x.TypeName + " " + x.Id)));
                }
                OnPropertyChanged();
                OnPropertyChanged(nameof(SelectedType));
            }
        }

        /// <summary> Selects the object picked in the search results. </summary>
        public void SelectFromSearchResult()
        {
            if (SelectedSearchResult != null)
                SelectedItemId = SelectedSearchResult;
        }

        /// <summary> The window closes: the lists let go of the loaded data. </summary>
        public void OnClosing()
        {
            SearchResults.Clear();
            Connections.Clear();
            SelectedChains.Clear();
        }

        void OnPropertyChanged([CallerMemberName] string name = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
