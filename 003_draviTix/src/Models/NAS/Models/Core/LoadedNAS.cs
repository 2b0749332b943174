using System.Collections.Generic;

namespace _draviTix.Models.NAS.Models.Core
{
    /// <summary>
    /// Everything read from one NAS file: one node per object (and one ErrorNode per object that
    /// could not be read), in file order, with the connections between them set.
    /// </summary>
    public class LoadedNAS
    {
        public List<NASItem> Nodes { get; } = new List<NASItem>();

        /// <summary> The nodes by their gml:id (error nodes are not in it). </summary>
        public Dictionary<string, NASItemNode> NodesById { get; } = new Dictionary<string, NASItemNode>();
    }
}
