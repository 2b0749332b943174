/*
 * Lets the user pick one entity and writes its extension dictionary to extensionDic.xml in the
 * user's documents folder, then opens that file. Each dictionary key becomes an element. Each
 * typed value of an Xrecord under that key becomes an entry element that carries its DXF type code
 * and value text. Nothing is written if the pick is cancelled.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.Windows.Forms;
using System.Xml;

namespace CadPlugin.Commands.Private
{
    class ExtensionDic
    {
        public static void ShowForObject(Document doc)
        {
            string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // The file is overwritten on every run.
            string fileName = folder + @"\extensionDic.xml";

            PromptEntityOptions peo = new PromptEntityOptions("Select entity:");
            peo.SetRejectMessage("Not an entity!");
            PromptEntityResult per = doc.Editor.GetEntity(peo);

            if (per.Status == PromptStatus.OK)
            {
                using (Transaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    Entity entity = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Entity;


                    // Output is UTF-16, indented with one tab per level.
                    using (XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.Unicode))
                    {
                        writer.Indentation = 1;
                        writer.IndentChar = '\t';
                        writer.Formatting = Formatting.Indented;
                        writer.WriteStartDocument();
                        writer.WriteStartElement("ExtensionDic");

                        // Entities without an extension dictionary still get a file, holding only
                        // a message element.
                        if (entity.ExtensionDictionary.IsNull)
                        {
                            writer.WriteElementString("msg", "ExtensionDitionary not found!");
                        }
                        else
                        {
                            DBDictionary extensionDict = tr.GetObject(entity.ExtensionDictionary, OpenMode.ForRead) as DBDictionary;
                            foreach (DBDictionaryEntry entry in extensionDict)
                            {
                                // The key is used as the element name; entries that are not
                                // Xrecords or have no data give an empty element.
                                writer.WriteStartElement(entry.Key);

                                if (entry.Value == ObjectId.Null)
                                    writer.WriteString("ObjectId.Null");
                                else
                                {
                                    Xrecord xRecord = tr.GetObject(entry.Value, OpenMode.ForRead) as Xrecord;
                                    if (xRecord != null && xRecord.Data != null)
                                    {
                                        foreach (TypedValue tv in xRecord.Data.AsArray())
                                        {
                                            writer.WriteStartElement("entry");
                                            // The attribute joins the numeric code and its DxfCode
                                            // name, so code 1 gives "1:Text"; a code with no
                                            // DxfCode member shows its number on both sides.
                                            writer.WriteAttributeString("type", tv.TypeCode.ToString() + ":" + ((DxfCode)tv.TypeCode).ToString());
                                            writer.WriteString(tv.Value.ToString());
                                            writer.WriteEndElement();
                                        }
                                    }
                                }

                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                    }
                }

                // Runs after the writer and the transaction are disposed, so the file is closed
                // and complete when the associated program opens it.
                System.Diagnostics.Process.Start(fileName);
            }
        }
    }
}
