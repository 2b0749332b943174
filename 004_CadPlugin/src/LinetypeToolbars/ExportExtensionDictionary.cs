/*
 * Dumps the extension data of one picked area polyline, and of the objects linked to it, into an
 * indented XML file. ExportToXML asks the user to pick an entity and checks that its group-type
 * tag marks it as an area polyline. It then follows the links from the polyline to its attribute
 * text, and from that text to the attribute polyline and to its table ids. The table ids are
 * looked up in the toolbar tables of the named objects dictionary. ExportSingleEntity writes an
 * entity's extension-dictionary Xrecords, and ExportSingleDBDictionary writes a table dictionary
 * recursively. Everything is read inside one transaction that is never committed, so the drawing
 * is left unchanged.
 */
using CadPlugin.Common;
using myHelpers;
using System.Xml;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.Linq;

namespace CadPlugin.LinetypeToolbars
{
    internal class ExportExtensionDictionary
    {
        /// <summary>
        /// Returns true only after the whole file has been written. It returns false when the pick
        /// is not OK or when the picked entity is not tagged as an area polyline. The early return
        /// disposes the transaction, and no file is created in that case.
        /// </summary>
        public static bool ExportToXML(Document doc, string fileName)
        {
            var db = doc.Database;
            PromptEntityOptions opt = new PromptEntityOptions("Select main polyline:");
            opt.SetRejectMessage("Not an entity!");
            var res = doc.Editor.GetEntity(opt);
            bool retValue = false;
            if (res.Status == PromptStatus.OK)
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    Entity ent = tr.GetObject(res.ObjectId, OpenMode.ForRead) as Entity;
                    // Reads the group-type tag from the entity's extension data. Any value other
                    // than the area-polyline description rejects the pick and reports the value
                    // that was found.
                    string tmp = ent.LoadExtensionString(tr, ExtensionDictionaryEntries.ObjectGroupTypeDescription);
                    if (tmp != ExtensionDictionaryEntries.DescriptionAreaPolyline)
                    {
                        doc.Editor.WriteMessage("Polyline is not main polyline! Info: " + tmp);
                        return false;
                    }
                    // Encoding.Unicode writes the file as UTF-16. Each nesting level is indented
                    // by one tab.
                    using (XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.Unicode))
                    {
                        writer.Indentation = 1;
                        writer.IndentChar = '\t';
                        writer.Formatting = Formatting.Indented;
                        writer.WriteStartDocument();
                        // The root holds AreaPolyline and AttributeText. AttributePolyline and
                        // Tables follow only when a linked text was found.
                        writer.WriteStartElement("ExtensionDic");

                        writer.WriteStartElement("AreaPolyline");
                        Polyline poly = tr.GetObject(res.ObjectId, OpenMode.ForRead, true) as Polyline;
                        ExportSingleEntity(tr, poly, writer);
                        writer.WriteEndElement();

                        writer.WriteStartElement("AttributeText");
                        MText text = null;
                        // Reads the first stored value of the text-link entry. A missing or null
                        // link is written as the text "null" in place of an entity dump.
                        var g2 = poly.LoadFromExtensionDataObjectId(tr, db, ExtensionDictionaryEntries.AttributeTextLinkId, 0);
                        if (g2 == null || g2 == ObjectId.Null)
                            writer.WriteString("null");
                        else
                        {
                            // Opening with openErased true still exports a linked text that has
                            // been erased. The empty "erased" attribute flags it, and it has to be
                            // written before ExportSingleEntity adds any child elements.
                            text = tr.GetObject((ObjectId)g2, OpenMode.ForRead, true) as MText;
                            if (text.IsErased)
                                writer.WriteAttributeString("erased", "");
                            ExportSingleEntity(tr, text, writer);
                        }
                        writer.WriteEndElement();

                        // The attribute polyline and the tables are reached only through the text,
                        // so both are skipped when no text is linked.
                        if (text != null)
                        {
                            writer.WriteStartElement("AttributePolyline");
                            var g = text.LoadFromExtensionDataObjectId(tr, db, ExtensionDictionaryEntries.AttributePolylineLinkId, 0);
                            if (g == null || g == ObjectId.Null)
                                writer.WriteString("null");
                            else
                            {
                                var textPoly = tr.GetObject((ObjectId)g, OpenMode.ForRead, true) as Polyline;
                                if (textPoly.IsErased)
                                    writer.WriteAttributeString("erased", "");
                                ExportSingleEntity(tr, textPoly, writer);
                            }
                            writer.WriteEndElement();
                            writer.WriteStartElement("Tables");
                            // Every value stored under the text's TableId entry is read as a
                            // string table id, and each id gets its own element.
                            var data = text.LoadExtensionData(tr);
                            var dataX = data[ExtensionDictionaryEntries.TableId];
                            foreach (var tableId in dataX.Select(x => (string)x.Value))
                            {
                                // The path runs from the named objects dictionary to the toolbar
                                // entry, then to Tables, then to the table id. If any level is
                                // missing or is not a dictionary, that id is skipped and no
                                // element is written for it.
                                var ndb = tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                                if (!ndb.Contains(Data.ToolbarNodManager.ToolbarEntry))
                                    continue;
                                var toolbarDic = tr.GetObject(ndb.GetAt(Data.ToolbarNodManager.ToolbarEntry), OpenMode.ForRead) as DBDictionary;
                                if (toolbarDic == null)
                                    continue;
                                var tablesDic = tr.GetObject(toolbarDic.GetAt(Data.ToolbarNodManager.Tables), OpenMode.ForRead) as DBDictionary;
                                if (tablesDic == null)
                                    continue;
                                if (!tablesDic.Contains(tableId) || tablesDic.GetAt(tableId) == ObjectId.Null)
                                    continue;
                                var tableDic = tr.GetObject(tablesDic.GetAt(tableId), OpenMode.ForRead) as DBDictionary;
                                if (tableDic != null)
                                {
                                    // The table id becomes the element name, so it must be a valid
                                    // XML name.
                                    writer.WriteStartElement(tableId);
                                    ExportSingleDBDictionary(tr, tableDic, writer);
                                    writer.WriteEndElement();
                                }
                            }
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                        retValue = true;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Recursively writes nested dictionaries as nested elements and each Xrecord as one
        /// element whose attributes are named by DXF code (numbered from its second use on).
        /// </summary>
        private static void ExportSingleDBDictionary(Transaction tr, DBDictionary dic, XmlTextWriter writer)
        {
            // An entry that is neither an Xrecord nor a dictionary is skipped without output.
            foreach (DBDictionaryEntry entry in dic)
            {
                DBObject o = tr.GetObject(entry.Value, OpenMode.ForRead);
                Xrecord rec = o as Xrecord;
                DBDictionary dict = o as DBDictionary;
                if (rec != null)
                {
                    writer.WriteStartElement(entry.Key);
                    var ar = rec.Data.AsArray();
                    for (int i = 0; i < ar.Length; i++)
                    {
                        // A DXF code met again on the record gets its count appended (Text,
                        // Text2, ...), as an element takes each attribute name once.
                        int count = ar.Take(i + 1).Count(v => v.TypeCode == ar[i].TypeCode);
                        // For example, a record holding Text, Real and Text values gives the
                        // attributes Text, Real and Text2. At the third value, Take(3) contains
                        // two Text codes, so the count is 2.
                        writer.WriteAttributeString(((DxfCode)ar[i].TypeCode).ToString() + (count > 1 ? count.ToString() : ""), ar[i].Value.ToString());
                    }
                    writer.WriteEndElement();
                }
                else
                    if (dict != null)
                    {
                        writer.WriteStartElement(entry.Key);
                        ExportSingleDBDictionary(tr, dict, writer);
                        writer.WriteEndElement();
                    }
            }
        }

        private static void ExportSingleEntity(Transaction tr, Entity ent, XmlTextWriter writer)
        {
            // The handle goes first because attributes must be written before the child elements
            // that follow.
            writer.WriteAttributeString("handle", ent.ObjectId.Handle.ToString());
            if (ent.ExtensionDictionary == ObjectId.Null)
            {
                // An entity without an extension dictionary gets a single msg child in place of
                // its entries.
                writer.WriteElementString("msg", "ExtensionDitionary not found!");
                return;
            }
            var dic = tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead) as DBDictionary;
            foreach (DBDictionaryEntry entry in dic)
            {
                // Each dictionary key becomes the name of a child element.
                writer.WriteStartElement(entry.Key);
                if (entry.Value == ObjectId.Null)
                    writer.WriteString("ObjectId.Null");
                else{
                    Xrecord rec = tr.GetObject(entry.Value, OpenMode.ForRead) as Xrecord;
                    // An entry that is not an Xrecord gets an "error" attribute naming its handle,
                    // and the loop continues with the next entry.
                    if (rec == null)
                        writer.WriteAttributeString("error", "handle=" + entry.Value.Handle.ToString() + " no xrec");
                    else
                        if (rec.Data != null)
                        {
                            var ar = rec.Data.AsArray();
                            for (int i = 0; i < ar.Length; i++)
                            {
                                // The second and later values of an Xrecord get their number
                                // appended ("type2", "val2", ...), as an element takes each
                                // attribute name once.
                                string number = i == 0 ? "" : (i + 1).ToString();
                                // The type is written as the numeric code and its DxfCode name.
                                // For example, code 1 gives "1:Text".
                                writer.WriteAttributeString("type" + number, ar[i].TypeCode.ToString() + ":" + ((DxfCode)ar[i].TypeCode).ToString());
                                writer.WriteAttributeString("val" + number, ar[i].Value.ToString());
                            }
                        }
                }
                writer.WriteEndElement();
            }
        }
    }
}
