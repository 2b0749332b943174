using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace _draviTix.Models.IO
{
    /// <summary>
    /// What a NAS file declares before its objects are loaded: its explanation, its coordinate
    /// system and the object types it holds, with how many objects of each (in file order).
    /// </summary>
    public class NASDeclaration
    {
        public string DocumentType { get; set; }
        public string Explanation { get; set; }
        public string CoordinateSystem { get; set; }
        public List<KeyValuePair<string, int>> Types { get; } = new List<KeyValuePair<string, int>>();
    }

    /// <summary>
    /// Reads a NAS file's declaration (see NASDeclaration): the objects are only counted.
    /// The stream is left where the reading stopped.
    /// </summary>
    public static class XMLDeclarationLoader
    {
        internal const string XLinkNamespace = "http://www.w3.org/1999/xlink";

        /// <summary> Feature members of a NAS file: gml:featureMember (NAS 6) or wfs:member. </summary>
        internal static bool IsMemberElement(string localName) => localName == "featureMember" || localName == "member";

        /// <summary> The declaration, or null when the stream holds no NAS objects. </summary>
        public static NASDeclaration LoadDeclaration(Stream stream)
        {
            var declaration = new NASDeclaration();
            var counts = new Dictionary<string, int>();
            var order = new List<string>();
            var settings = new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true, CloseInput = false };
            using (var reader = XmlReader.Create(stream, settings))
            {
                int memberDepth = -1;
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;
                    if (declaration.DocumentType == null)
                        declaration.DocumentType = reader.LocalName;

                    if (memberDepth >= 0 && reader.Depth == memberDepth + 1)
                    {
                        // An object: counted by its type; its contents are not read.
                        string type = reader.LocalName;
                        if (!counts.ContainsKey(type))
                        {
                            counts[type] = 0;
                            order.Add(type);
                        }
                        counts[type]++;
                        continue;
                    }
                    if (memberDepth >= 0 && reader.Depth > memberDepth + 1)
                        continue;
                    if (IsMemberElement(reader.LocalName))
                        memberDepth = reader.Depth;
                    else if (reader.LocalName == "erlaeuterung" && declaration.Explanation == null)
                        declaration.Explanation = reader.ReadElementContentAsString();
                    else if (reader.LocalName == "crs" && declaration.CoordinateSystem == null)
                        declaration.CoordinateSystem = reader.GetAttribute("href", XLinkNamespace);
                }
            }
            if (order.Count == 0)
                return null;
            foreach (var type in order)
                declaration.Types.Add(new KeyValuePair<string, int>(type, counts[type]));
            return declaration;
        }
    }
}
