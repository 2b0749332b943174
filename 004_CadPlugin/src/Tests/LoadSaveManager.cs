/*
 * Saves lists of toolbar setting objects to an XML file and reads them back with XmlSerializer.
 * Each subclass fixes the root element name and the set of types it can read back. SaveData wraps
 * each object in an item element under datalist. LoadData hands each item's inner XML to
 * XmlConverter, which uses the first serializer that recognizes it.
 */
namespace CadPlugin.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using CadPlugin.HatchToolbars;
    using CadPlugin.HatchToolbars.Data;
    using CadPlugin.LinetypeToolbars.Data;

    class HatchToolbarLoadSaveManager : LoadSaveManager
    {
        /// <summary>
        /// When an item is read back, these types are tried in this order.
        /// </summary>
        private static List<Type> __TypesUsed = new List<Type>
        {
            typeof(Predefined),
            typeof(Solid),
            typeof(UserDefined),
        };
        protected override string GlobalName => "HatchToolbarSettings";
        protected override IEnumerable<Type> TypesUsed => __TypesUsed;
    }

    class LinetypeToolbarLoadSaveManager : LoadSaveManager
    {
        private static List<Type> __TypesUsed = new List<Type>
        {
            typeof(LinetypeType)
        };
        protected override string GlobalName => "LinetypeToolbarSettings";
        protected override IEnumerable<Type> TypesUsed => __TypesUsed;
    }

    abstract class LoadSaveManager
    {
        protected abstract IEnumerable<Type> TypesUsed { get; }
        /// <summary>
        /// Used as the root element name on save, and checked against the root on load.
        /// </summary>
        protected virtual string GlobalName { get; }

        public void SaveData(IEnumerable<object> objs, string fileName)
        {
            XmlDocument doc = new XmlDocument();
            XmlConverter converter = new XmlConverter(TypesUsed);
            // The writer creates or overwrites fileName, and the file is closed when the using
            // block ends.
            using (var writer = new XmlTextWriter(fileName, null))
            {
                writer.Indentation = 1;
                writer.IndentChar = '\t';
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement(GlobalName);

                writer.WriteStartElement("datalist");
                foreach (var obj in objs)
                {
                    writer.WriteStartElement("item");
                    // ToXml writes the object straight into this writer, inside the current item
                    // element.
                    var xml = converter.ToXml(obj, writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        public List<object> LoadData(string fileName)
        {
            List<object> datas = new List<object>();
            XmlConverter converter = new XmlConverter(TypesUsed);

            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(fileName);

            XmlElement root = doc.DocumentElement;
            // A file with a different root name gives null rather than an empty list.
            if (root.LocalName != GlobalName) return null;

            var datalist = root.SelectSingleNode("datalist");
            var items = datalist.SelectNodes("item");
            foreach (var item in items.OfType<XmlNode>())
            {
                var obj = converter.ToObject(item.InnerXml);
                datas.Add(obj);
            }
            return datas;
        }
    }

    class XmlConverter
    {
        IEnumerable<Type> usedTypes;
        List<XmlSerializer> serializers;
        /// <summary>
        /// One serializer is built up front for each used type, in the same order, for ToObject to
        /// test.
        /// </summary>
        public XmlConverter(IEnumerable<Type> usedTypes)
        {
            this.usedTypes = usedTypes;
            serializers = new List<XmlSerializer>();
            foreach (var type in usedTypes)
                serializers.Add(new XmlSerializer(type));
        }

        /// <summary>
        /// Uses a serializer for the object's runtime type rather than the used type list, so the
        /// type does not have to be listed to be written. Output goes to writer, and a second pass
        /// fills the returned string.
        /// </summary>
        public string ToXml(object obj, XmlWriter writer)
        {
            string result = "";
            var serializer = new XmlSerializer(obj.GetType());
            serializer.Serialize(writer, obj);
            StringWriter staffWriter = new StringWriter();
            XmlWriter newWriter = XmlWriter.Create(staffWriter);
            serializer.Serialize(newWriter, obj);
            newWriter.Flush();
            result = staffWriter.ToString();
            return result;
        }

        /// <summary>
        /// Returns the object from the first serializer whose root element matches the XML. It
        /// returns null when none matches or reading throws, and errors only reach the debug
        /// output.
        /// </summary>
        public object ToObject(string xml)
        {
            object obj = null;
            try
            {
                using (StringReader reader = new StringReader(xml))
                using (XmlReader xmlReader = XmlReader.Create(reader))
                {
                    foreach (var ser in serializers)
                        if (ser.CanDeserialize(xmlReader))
                        {
                            obj = ser.Deserialize(xmlReader);
                            break;
                        }                        
                }
            }
            catch (Exception error)
            {
                Debug.WriteLine(error);
            }
            return obj;
        }
    }
}
