using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using _draviTix.Models.DrawingData;
using _draviTix.Models.NAS.Models;
using _draviTix.Models.NAS.Models.Core;
using _draviTix.Models.NAS.Models.NonDrawables.Core;
using MyUtilities.Geometry;

namespace _draviTix.Models.IO
{
    /// <summary>
    /// Loads the objects of a NAS file (each child of a gml:featureMember / wfs:member) into nodes:
    /// parcels, buildings, point locations, point objects with a point id, other line/area and
    /// point objects, and plain nodes for the rest; an object that cannot be read becomes an
    /// ErrorNode. Then joins the nodes by their references (xlink:href="urn:adv:oid:…").
    /// </summary>
    public static class XMLLoader
    {
        const string GmlNamespace = "http://www.opengis.net/gml/3.2";
        const string OidPrefix = "urn:adv:oid:";

        /// <summary> Reads the stream from where it stands (the callers rewind it first). </summary>
        public static async Task<LoadedNAS> LoadNASData(Stream stream)
        {
            var data = new LoadedNAS();
            var settings = new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true, CloseInput = false };
            using (var reader = XmlReader.Create(stream, settings))
            {
                reader.MoveToContent();
                while (!reader.EOF)
                {
                    if (reader.NodeType == XmlNodeType.Element && XMLDeclarationLoader.IsMemberElement(reader.LocalName))
                    {
                        var member = (XElement)XNode.ReadFrom(reader);
                        foreach (var element in member.Elements())
                            data.Nodes.Add(ReadNode(element));
                    }
                    else
                        reader.Read();
                }
            }

            foreach (var node in data.Nodes.OfType<NASItemNode>())
                data.NodesById[node.Id] = node;
            foreach (var node in data.Nodes.OfType<NASItemNode>())
            {
                foreach (var reference in node.References)
                {
                    // References to objects outside the file stay unresolved.
                    if (!data.NodesById.TryGetValue(reference.Item2, out var target))
                        continue;
                    node.OutputNodes[target.Id] = Tuple.Create(target, reference.Item1);
                    target.InputNodes[node.Id] = Tuple.Create(node, reference.Item1);
                }
            }
            return data;
        }

        static NASItem ReadNode(XElement element)
        {
            string type = element.Name.LocalName;
            string id = (string)element.Attribute(XName.Get("id", GmlNamespace));
            if (string.IsNullOrEmpty(id))
                return new ErrorNode("", type, $"{type}: object without gml:id.");
            try
            {
                var geometry = element.Elements().FirstOrDefault(x => x.Name.LocalName == "position");
                var segments = geometry == null ? new List<NASSegment>() : ReadSegments(geometry);
                var pos = geometry?.Descendants(XName.Get("pos", GmlNamespace)).FirstOrDefault();
                Point3d? position = pos == null ? (Point3d?)null : ReadPosition(pos.Value);
                var values = ReadValues(element);

                NASItemNode node;
                switch (type)
                {
                    case "AX_Flurstueck":
                        values.TryGetValue("zaehler", out var zaehler);
                        values.TryGetValue("nenner", out var nenner);
                        node = new NAS_Flurstueck { Zaehler = zaehler, Nenner = nenner };
                        break;
                    case "AX_Gebaeude":
                        values.TryGetValue("gebaeudefunktion", out var function);
                        values.TryGetValue("name", out var name);
                        node = new NAS_Gebaude { Gebaeudefunktion = function, Name = name };
                        break;
                    case "AX_PunktortAG":
                    case "AX_PunktortAU":
                    case "AX_PunktortTA":
                        NAS_AX_Punktort punktort = type == "AX_PunktortAG" ? new NAS_AX_PunktortAG()
                            : type == "AX_PunktortAU" ? (NAS_AX_Punktort)new NAS_AX_PunktortAU() : new NAS_AX_PunktortTA();
                        punktort.Position = position;
                        values.TryGetValue("genauigkeitsstufe", out var stufe);
                        punktort.Genauigkeitsstufe = stufe;
                        node = punktort;
                        break;
                    default:
                        if (values.TryGetValue("punktkennung", out var kennung))
                            node = new NAS_Punktkennung_Default { Punktkennung = kennung };
                        else if (segments.Any())
                            node = new NAS_Polyline_Default();
                        else if (position != null)
                            node = new NAS_Position_Default { Position = position };
                        else
                            node = new NASItemNode();
                        break;
                }
                if (node is NAS_Polyline_Default polyline)
                    polyline.Segments.AddRange(segments);

                node.Id = id;
                node.TypeName = type;
                node.Definition = NASDefinitionManager.Instance.GetDefinition(type);
                foreach (var value in values)
                    node.Values[value.Key] = value.Value;
                foreach (var link in element.Descendants())
                {
                    var href = (string)link.Attribute(XName.Get("href", XMLDeclarationLoader.XLinkNamespace));
                    if (href != null && href.StartsWith(OidPrefix))
                        node.References.Add(Tuple.Create(link.Name.LocalName, href.Substring(OidPrefix.Length)));
                }
                return node;
            }
            catch (FormatException ex)
            {
                return new ErrorNode(id, type, $"{type} '{id}': {ex.Message}");
            }
        }

        /// <summary> The first text of each element without child elements (outside the geometry), by element name. </summary>
        static Dictionary<string, string> ReadValues(XElement element)
        {
            var values = new Dictionary<string, string>();
            foreach (var leaf in element.Descendants().Where(x => !x.HasElements && x.Name.Namespace != GmlNamespace))
            {
                if (leaf.Ancestors().Any(x => x.Name.LocalName == "position"))
                    continue;
                if (!values.ContainsKey(leaf.Name.LocalName) && !string.IsNullOrWhiteSpace(leaf.Value))
                    values[leaf.Name.LocalName] = leaf.Value.Trim();
            }
            return values;
        }

        /// <summary>
        /// The outline's pieces in file order: gml:Arc (three points) as arcs; gml:posList of line
        /// strings, line string segments and linear rings as straight pieces. Only the exterior.
        /// </summary>
        static List<NASSegment> ReadSegments(XElement geometry)
        {
            var segments = new List<NASSegment>();
            foreach (var list in geometry.Descendants(XName.Get("posList", GmlNamespace)))
            {
                if (list.Ancestors().Any(x => x.Name.LocalName == "interior"))
                    continue;
                var points = ReadPoints(list.Value);
                bool isArc = list.Parent.Name.LocalName == "Arc";
                if (isArc && points.Count != 3)
                    throw new FormatException($"arc with {points.Count} points (3 expected).");
                if (points.Count < 2)
                    throw new FormatException("line with fewer than 2 points.");
                segments.Add(new NASSegment(isArc, points));
            }
            return segments;
        }

        static List<Point2d> ReadPoints(string text)
        {
            var values = ReadNumbers(text);
            if (values.Length % 2 != 0)
                throw new FormatException($"odd number of coordinates ({values.Length}).");
            var points = new List<Point2d>();
            for (int i = 0; i < values.Length; i += 2)
                points.Add(new Point2d(values[i], values[i + 1]));
            return points;
        }

        static Point3d ReadPosition(string text)
        {
            var values = ReadNumbers(text);
            if (values.Length < 2 || values.Length > 3)
                throw new FormatException($"position with {values.Length} coordinates.");
            return new Point3d(values[0], values[1], values.Length > 2 ? values[2] : 0);
        }

        static double[] ReadNumbers(string text)
        {
            return text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => double.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d
                    : throw new FormatException($"invalid coordinate '{x}'."))
                .ToArray();
        }
    }
}
