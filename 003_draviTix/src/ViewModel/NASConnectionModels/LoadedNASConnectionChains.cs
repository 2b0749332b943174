using System.Collections.Generic;
using System.Linq;
using _draviTix.Models.NAS.Models.Core;
using _draviTix.Models.NAS.Models.Core;

namespace _draviTix.ViewModel.NASConnectionModels
{
    /// <summary>
    /// The connection chains of a loaded NAS file: each path along the references from an object
    /// nothing refers to, to an object that refers to nothing (an object seen twice ends the path),
    /// and the chains of types these paths make, with how often each occurs.
    /// </summary>
    public class LoadedNASConnectionChains
    {
        public List<List<NASItemNode>> Chains { get; } = new List<List<NASItemNode>>();

        /// <summary> "AX_PunktortAU → AX_Grenzpunkt" → number of chains of these types. </summary>
        public Dictionary<string, int> TypeChains { get; } = new Dictionary<string, int>();

        public const string Separator = " → ";

        public void Initialize(LoadedNAS data)
        {
            Chains.Clear();
            TypeChains.Clear();
            foreach (var start in data.Nodes.OfType<NASItemNode>().Where(x => x.InputNodes.Count == 0 && x.OutputNodes.Count > 0))
                Follow(new List<NASItemNode> { start });
            foreach (var chain in Chains)
            {
                string types = string.Join(Separator, chain.Select(x => x.TypeName));
                TypeChains.TryGetValue(types, out int count);
                TypeChains[types] = count + 1;
            }
        }

        void Follow(List<NASItemNode> path)
        {
            var last = path[path.Count - 1];
            var next = last.OutputNodes.Values.Select(x => x.Item1).Where(x => !path.Contains(x)).ToList();
            if (next.Count == 0)
            {
                Chains.Add(path);
                return;
            }
            foreach (var node in next)
                Follow(new List<NASItemNode>(path) { node });
        }

        /// <summary> The chains the object is part of. </summary>
        public IEnumerable<List<NASItemNode>> GetChains(string id) => Chains.Where(c => c.Any(x => x.Id == id));
    }
}
