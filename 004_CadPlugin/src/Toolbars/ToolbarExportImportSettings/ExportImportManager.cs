/*
 * Writes a sequence of objects to an XML file and reads them back, nesting them as the root
 * element, then a datalist element, then one item element per object. The root name and the
 * allowed types are fixed at construction and handed to a new XmlConverter on each save or load,
 * which does the per-object serialization.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.Toolbars.ToolbarExportImportSettings
{
    /// <summary>
    /// XmlData must be serializable
    /// </summary>
    internal class ExportImportManager
    {
        private IEnumerable<Type> usedTypes;
        private string rootElementName;

        public ExportImportManager(string rootElement, IEnumerable<Type> types)
        {
            // ToList takes a snapshot, so later changes to the caller's sequence do not alter the
            // types used.
            usedTypes = types.ToList();
            rootElementName = rootElement;
        }

        public void SaveData(IEnumerable<object> objs, string fileName)
        {
            var converter = new XmlConverter(usedTypes);

            using (var writer = new XmlTextWriter(fileName, null))
            {
                writer.Indentation = 1;
                writer.IndentChar = '\t';
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                //write root element
                writer.WriteStartElement(rootElementName);
                //write export data
                writer.WriteStartElement("datalist");
                //write items
                foreach (var obj in objs)
                {
                    writer.WriteStartElement("item");
                    // The converter serializes obj straight into this writer, so its markup lands
                    // inside the open item element.
                    string str = converter.ToXml(obj, writer);
                    writer.WriteEndElement();
                }
                //close datanode
                writer.WriteEndElement();
                //close root node
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        public List<object> LoadData(string fileName)
        {
            List<object> res = new List<object>();
            var converter = new XmlConverter(usedTypes);

            var doc = new XmlDocument();
            // With no resolver, external resources referenced by the file are not fetched while
            // loading.
            doc.XmlResolver = null;
            doc.Load(fileName);
            var root = doc.DocumentElement;
            // A file whose root element has another name yields null, not an empty list.
            if (root.LocalName != rootElementName) return null;

            var dataNode = root.SelectSingleNode("datalist");
            var items = dataNode.SelectNodes("item");
            foreach (XmlNode item in items)
            {
                // InnerXml is the serialized object's markup, which the converter matches against
                // each allowed type.
                var obj = converter.ToObject(item.InnerXml);
                res.Add(obj);
            }

            return res;
        }
    }
}
