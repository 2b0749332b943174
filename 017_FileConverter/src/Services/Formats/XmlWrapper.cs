/*
 * Wraps an XElement root for reading and writing LandXML and looks up element names in the root's
 * default namespace. GetFirstChildren follows a path of names one level at a time, while
 * GetAllChildren searches all descendants at each step. With no names, they return the parent's
 * direct children or all its descendants.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FileConverter.Services.Formats
{
    internal class XmlWrapper
    {
        public XElement Root { get; }
        /// <summary>
        /// Only the file constructor sets this, and every name lookup combines the name with it.
        /// </summary>
        public XNamespace xmlNamespace { get; }

        public XmlWrapper(string filePath)
        {
            Root = XElement.Load(filePath);

            xmlNamespace = Root.GetDefaultNamespace();
        }

        public XmlWrapper()
        {
            Root = new XElement("LandXML");
        }

        public List<XElement> GetFirstChildren(params string[] names) => GetFirstChildren(Root, names);

        public List<XElement> GetFirstChildren(XElement parent, params string[] names)
        {
            IEnumerable<XElement> currentElements;

            if (!names.Any())
            {
                currentElements = parent.Elements();
            }
            else
            {
                // Each name keeps the matching direct children of the previous set. For example,
                // Alignments then Alignment yields every Alignment under every Alignments child of
                // the parent, and a name with no match gives an empty list.
                currentElements = new List<XElement>() { parent };

                foreach (var name in names)
                    currentElements = currentElements.Elements(xmlNamespace + name);
            }
            return currentElements.ToList();
        }

        /// <summary>
        /// New children get the plain name with no namespace, and a null value leaves the element
        /// empty.
        /// </summary>
        public XElement AddChild(XElement parent, string name, string value = null)
        {
            XElement child;
            if (value == null)
                child = new XElement(name);
            else
                child = new XElement(name, value);
            parent.Add(child);
            return child;
        }

        public List<XElement> GetAllChildren(params string[] names) => GetAllChildren(Root, names);

        public List<XElement> GetAllChildren(XElement parent, params string[] names)
        {
            IEnumerable<XElement> currentElements;

            if (!names.Any())
            {
                currentElements = parent.Descendants();
            }
            else
            {
                currentElements = new List<XElement>() { parent };

                // Each step matches at any depth below the current results, not only among direct
                // children.
                foreach (var name in names)
                    currentElements = currentElements.Descendants(xmlNamespace + name);
            }
            return currentElements.ToList();
        }
    }
}
