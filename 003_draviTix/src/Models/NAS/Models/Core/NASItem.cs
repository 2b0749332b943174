using System;
using System.Collections.Generic;

namespace _draviTix.Models.NAS.Models.Core
{
    /// <summary> One object of a NAS file: its gml:id, its type (element name) and its definition. </summary>
    public abstract class NASItem
    {
        public string Id { get; set; }
        public string TypeName { get; set; }
        public ItemDefinition Definition { get; set; }
    }

    /// <summary>
    /// A NAS object with its connections: the objects it refers to by xlink:href (OutputNodes) and
    /// the objects referring to it (InputNodes), each keyed by the other object's id, with the
    /// name of the referring element.
    /// </summary>
    public class NASItemNode : NASItem
    {
        public Dictionary<string, Tuple<NASItemNode, string>> InputNodes { get; } = new Dictionary<string, Tuple<NASItemNode, string>>();
        public Dictionary<string, Tuple<NASItemNode, string>> OutputNodes { get; } = new Dictionary<string, Tuple<NASItemNode, string>>();

        /// <summary> The references as read from the file: element name and the referred id. </summary>
        public List<Tuple<string, string>> References { get; } = new List<Tuple<string, string>>();

        /// <summary> The object's simple values (element name → text), e.g. "zaehler" → "12". </summary>
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();
    }
}
