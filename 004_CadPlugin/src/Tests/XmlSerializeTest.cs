/*
 * Round-trips hatch settings through XML in two ways. One writes test1.xml in the working
 * directory through HatchToolbarLoadSaveManager; the other stays in memory and uses an
 * XmlSerializer for the HatchType base.
 */
namespace CadPlugin.Tests
{
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using CadPlugin.HatchToolbars;
    using CadPlugin.HatchToolbars.Data;

    class XmlSerializeTest
    {
        public static void MyTestMethod()
        {
            HatchType item = new Predefined();
            SingleHatchData database = new SingleHatchData();
            database.HatchType = item;

            LoadSaveManager manager = new HatchToolbarLoadSaveManager();
            var file = "test1.xml";
            manager.SaveData(Enumerable.Repeat(database, 1), file);
            manager.LoadData(file);

            // A Predefined can be written through a HatchType serializer only if HatchType
            // declares Predefined as a known derived type.
            XmlSerializer serializer = new XmlSerializer(typeof(HatchType));
            HatchType entry = new Predefined();
            string serialized = "";
            using (StringWriter staffWriter = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(staffWriter))
                {
                    serializer.Serialize(writer, entry);

                    serialized = staffWriter.ToString();
                }
            }

            using (StringReader reader = new StringReader(serialized))
            {
                using (XmlReader xmlReader = XmlReader.Create(reader))
                {
                    // Deserializes the string written above with the same base-type serializer.
                    var obj = serializer.Deserialize(xmlReader);
                }
            }
        }
    }
}
