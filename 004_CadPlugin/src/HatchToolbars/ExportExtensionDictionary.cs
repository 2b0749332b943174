/*
 * Dumps the extension data of one linked group of drawing objects to an XML file, for inspection.
 * The user picks an entity, which must carry the area-polyline group tag. The code then follows
 * the link ids stored on it to the area hatch and the attribute text. From the text, it follows
 * links to the attribute hatch, the attribute polyline and the table dictionaries named in its
 * data. Each object's extension dictionary is written by ExportSingleEntity, and each table
 * dictionary by the recursive ExportSingleDBDictionary. Linked objects are opened even when erased
 * and get an "erased" attribute, while an absent link becomes the text "null".
 */
using myHelpers;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using System.Xml;
using CadPlugin.HatchToolbars.Data;

namespace CadPlugin.HatchToolbars
{
    class ExportExtensionDictionary
    {
        /// <summary>
        /// Returns false when the pick is not OK or the entity lacks the area-polyline tag. Returns
        /// true once the XML file has been written. The transaction is never committed, as every
        /// object is only read.
        /// </summary>
        public static bool ExportToXML( Document doc, string fileName )
        {
            Database db = doc.Database;
            var peo = new PromptEntityOptions("Select main polyline:");
            peo.SetRejectMessage("Not an entity!");
            var per = doc.Editor.GetEntity(peo);

            if(per.Status == PromptStatus.OK)
            {
                using(Transaction tr = db.TransactionManager.StartTransaction())
                {
                    Entity enti = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Entity;

                    string typeInfo = enti.LoadExtensionString(tr, ExtensionDictionaryEntries.ObjectGroupTypeDescription);
                    // Any value other than DescriptionAreaPolyline aborts before the file is
                    // created, so no partial file is left behind.
                    if(typeInfo != ExtensionDictionaryEntries.DescriptionAreaPolyline)
                    {
                        doc.Editor.WriteMessage("Polyline is not main polyline! Info: " + typeInfo);
                        return false;
                    }


                    // The writer creates or overwrites fileName and writes it as UTF-16.
                    using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.Unicode))
                    {
                        // One tab character per nesting level.
                        writer.Indentation = 1;
                        writer.IndentChar = (char)9;
                        writer.Formatting = Formatting.Indented;
                        writer.WriteStartDocument();
                        writer.WriteStartElement( "ExtensionDic" );
                        writer.WriteStartElement( "AreaPolyline");

                        // The same id is opened again as a Polyline with openErased set, because
                        // the link data is read through the Polyline reference.
                        Polyline areaPoly = tr.GetObject(per.ObjectId, OpenMode.ForRead, true) as Polyline;

                        ExportSingleEntity(tr, areaPoly, writer);
                        writer.WriteEndElement();

                        writer.WriteStartElement("AreaHatch");
                        ObjectId? areaHatchId = areaPoly.LoadFromExtensionDataObjectId(tr, db, ExtensionDictionaryEntries.AreaHatchLinkId);
                        // A missing link and a stored ObjectId.Null are both written as the text
                        // "null".
                        if(areaHatchId == null || areaHatchId.Value == ObjectId.Null)
                            writer.WriteString("null");
                        else
                        {
                            Hatch h = tr.GetObject( areaHatchId.Value, OpenMode.ForRead, true ) as Hatch;
                            // The "erased" attribute must come before ExportSingleEntity. That
                            // method adds the handle attribute and then child elements, and no
                            // attribute can be written after content.
                            if(h.IsErased)
                                writer.WriteAttributeString("erased","");

                            ExportSingleEntity(tr, h, writer);
                        }

                        writer.WriteEndElement();

                        writer.WriteStartElement("AttributeText");

                        // Kept outside the branch, so that the attribute hatch, attribute polyline
                        // and table sections are written only when a text was found.
                        MText attribText = null;
                        ObjectId? attribTextId = areaPoly.LoadFromExtensionDataObjectId(tr, db, ExtensionDictionaryEntries.AttributeTextLinkId);
                        if(attribTextId == null || attribTextId.Value == ObjectId.Null)
                            writer.WriteString("null");
                        else
                        {
                            attribText = tr.GetObject(attribTextId.Value,OpenMode.ForRead,true) as MText;
                            if(attribText.IsErased)
                                writer.WriteAttributeString("erased","");

                            ExportSingleEntity(tr, attribText, writer);

                        }

                        writer.WriteEndElement();

                        if(attribText != null)
                        {

                            writer.WriteStartElement("AttributeHatch");
                            // The attribute hatch link is read from the attribute text, not from
                            // the polyline; the areaHatchId variable is simply reused.
                            areaHatchId = attribText.LoadFromExtensionDataObjectId(tr, db, ExtensionDictionaryEntries.AttributeHatchLinkId);
                            if(areaHatchId == null || areaHatchId.Value == ObjectId.Null)
                                writer.WriteString("null");
                            else
                            {
                                Hatch h = tr.GetObject( areaHatchId.Value, OpenMode.ForRead, true ) as Hatch;
                                if(h.IsErased)
                                    writer.WriteAttributeString("erased","");

                                ExportSingleEntity(tr, h, writer);
                            }

                            writer.WriteEndElement();

                            writer.WriteStartElement("AttributePolyline");
                            ObjectId? attrPolyId = attribText.LoadFromExtensionDataObjectId(tr, db, ExtensionDictionaryEntries.AttributePolylineLinkId);
                            if(attrPolyId == null || attrPolyId.Value == ObjectId.Null)
                                writer.WriteString("null");
                            else
                            {
                                Polyline p = tr.GetObject( attrPolyId.Value, OpenMode.ForRead, true ) as Polyline;
                                if(p.IsErased)
                                    writer.WriteAttributeString("erased","");

                                ExportSingleEntity(tr, p, writer);
                            }

                            writer.WriteEndElement();
                            writer.WriteStartElement("Tables");
                            // The TableId entry on the attribute text holds table names as
                            // strings. Each name is looked up under the named objects dictionary,
                            // at ToolbarEntry and then Tables.
                            var data = attribText.LoadExtensionData(tr);

                            var tableIds = data[ExtensionDictionaryEntries.TableId];
                            foreach ( var tableName in tableIds.Select( x => (string)x.Value ) )
                            {
                                DBDictionary namedObjectDict = tr.GetObject(db.NamedObjectsDictionaryId,OpenMode.ForRead) as DBDictionary;
                                // When any level of that path is missing or is not a dictionary,
                                // that table name is skipped silently, and no element is written
                                // for it.
                                if(namedObjectDict.Contains( ToolbarNodManager.ToolbarEntry ))
                                {
                                    DBDictionary tmpDic = tr.GetObject(namedObjectDict.GetAt(ToolbarNodManager.ToolbarEntry), OpenMode.ForRead) as DBDictionary;
                                    if(tmpDic == null)
                                        continue;

                                    DBDictionary tableDict = tr.GetObject(tmpDic.GetAt(ToolbarNodManager.Tables), OpenMode.ForRead) as DBDictionary;
                                    if(tableDict == null)
                                        continue;

                                    if(!tableDict.Contains(tableName) || tableDict.GetAt(tableName) == ObjectId.Null)
                                        continue;

                                    DBDictionary curTableDict = tr.GetObject(tableDict.GetAt(tableName), OpenMode.ForRead) as DBDictionary;
                                    if(curTableDict != null)
                                    {
                                        // The table name becomes the element name, so it must be
                                        // usable as an XML name.
                                        writer.WriteStartElement(tableName);
                                        ExportSingleDBDictionary(tr, curTableDict, writer);
                                        writer.WriteEndElement();
                                    }

                                }
                            }
                            writer.WriteEndElement();
                        }


                        // Closes the ExtensionDic root; WriteEndDocument then ends the document.
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                    }

                    return true;

                }
            }



            return false;
        }

        /// <summary>
        /// Writes a dictionary recursively: each Xrecord becomes an element with one attribute per
        /// value, named after its DXF code (numbered from its second use on), and each
        /// sub-dictionary becomes a nested element. Other object types are skipped.
        /// </summary>
        static void ExportSingleDBDictionary(Transaction tr, DBDictionary dic, XmlTextWriter writer)
        {
            // Recursion follows the dictionary tree, so the XML nesting matches the depth of
            // sub-dictionaries.
            foreach ( DBDictionaryEntry entry in dic )
            {
                var dbObje = tr.GetObject(entry.Value, OpenMode.ForRead);
                var xRecord = dbObje as Xrecord;
                var subDic = dbObje as DBDictionary;


                if(xRecord != null)
                {
                    writer.WriteStartElement(entry.Key);
                    var values = xRecord.Data.AsArray();
                    for ( int i = 0; i < values.Length; i++ )
                    {
                        // A DXF code met again on the record gets its count appended (Text,
                        // Text2, ...), as an element takes each attribute name once.
                        int count = values.Take(i + 1).Count(v => v.TypeCode == values[i].TypeCode);
                        // Example: for codes Text, Real, Text, the counts are 1, 1 and 2, which
                        // gives attributes Text, Real and Text2.
                        writer.WriteAttributeString(((DxfCode)values[i].TypeCode).ToString() + (count > 1 ? count.ToString() : ""), values[i].Value.ToString());
                    }

                    writer.WriteEndElement();
                }
                else if(subDic != null)
                {
                    writer.WriteStartElement(entry.Key);
                    ExportSingleDBDictionary(tr, subDic, writer);
                    writer.WriteEndElement();
                }
            }

        }


        /// <summary>
        /// Writes into the element the caller has just opened. The handle attribute goes first,
        /// then one child element per extension-dictionary entry, so it must be called before any
        /// content is written to that element.
        /// </summary>
        static void ExportSingleEntity(Transaction tr, Entity ent, XmlTextWriter writer)
        {
            writer.WriteAttributeString("handle", ent.ObjectId.Handle.ToString());
            // An entity without an extension dictionary gets a msg child element instead of
            // entries.
            if ( ent.ExtensionDictionary == ObjectId.Null)
            {
                writer.WriteElementString("msg", "ExtensionDitionary not found!");
            }
            else 
            { 
                var dic = tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead) as DBDictionary;
                foreach ( DBDictionaryEntry entry in dic )
                {
                    writer.WriteStartElement(entry.Key);
                    // An entry that holds no object id is written as the text "ObjectId.Null".
                    if(entry.Value == ObjectId.Null)
                        writer.WriteString("ObjectId.Null");
                    else
                    {
                        var xRecord = tr.GetObject(entry.Value, OpenMode.ForRead) as Xrecord;

                        // An entry that is not an Xrecord gets an error attribute with its handle.
                        // An Xrecord with no data is left as an empty element.
                        if(xRecord == null)
                            writer.WriteAttributeString("error","handle=" + entry.Value.Handle + " no xrec");
                        else if(xRecord.Data != null)
                        {
                            var values = xRecord.Data.AsArray();
                            for ( int i = 0; i < values.Length; i++ )
                            {
                                // The second and later values of an Xrecord get their number
                                // appended ("type2", "val2", ...), as an element takes each
                                // attribute name once.
                                string number = i == 0 ? "" : (i + 1).ToString();
                                // The type attribute holds both the numeric code and its DxfCode
                                // name, for example "1:Text".
                                writer.WriteAttributeString("type" + number, values[i].TypeCode + ":" + ((DxfCode)values[i].TypeCode).ToString());
                                writer.WriteAttributeString("val" + number, values[i].Value.ToString());
                            }    
                        }
                    }

                    writer.WriteEndElement();
                }
            }
        }
    }
}
