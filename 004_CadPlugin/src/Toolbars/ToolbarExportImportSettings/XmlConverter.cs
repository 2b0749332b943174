/*
 * Serializes an object to XML and turns an XML fragment back into an object, using XmlSerializer
 * instances built once per allowed type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace CadPlugin.Toolbars.ToolbarExportImportSettings
{
    /// <summary>
    /// export/import files must be serializable!
    /// </summary>
    internal class XmlConverter
    {
        IEnumerable<Type> usedTypes;
        List<XmlSerializer> serializers;

        public XmlConverter(IEnumerable<Type> usedTypes)
        {
            this.usedTypes = usedTypes;
            serializers = new List<XmlSerializer>();
            foreach (var type in usedTypes) serializers.Add(new XmlSerializer(type));
        }

        public string ToXml(object obj, XmlWriter writer)
        {
            string res = "";

            // Serialization uses the object's runtime type rather than the constructor's type
            // list, and writes into the caller's writer first.
            var serializer = new XmlSerializer(obj.GetType());
            serializer.Serialize(writer, obj);

            // A second pass writes the same object into a string to build the return value.
            var stream = new StringWriter();
            var writer2 = XmlWriter.Create(stream);
            serializer.Serialize(writer2, obj);
            res = stream.ToString();
            return res;
        }

        public object ToObject(string xml)
        {
            object res = null;
            try
            {
                using (var reader = new StringReader(xml))
                using (var reader2 = XmlReader.Create(reader))
                    foreach (var serial in serializers)
                        if (serial.CanDeserialize(reader2))
                        {
                            res = serial.Deserialize(reader2);
                            break;
                        }
            }
            catch (Exception e)
            { System.Diagnostics.Debug.WriteLine(e); throw e; }

            return res;
        }
    }
}
