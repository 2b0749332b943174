/*
 * Lets the user pick one entity and prints what is attached to it to the command line: one line
 * per entry of its extension dictionary, then one line per item of its XData. Reading happens
 * inside a single transaction and the text is collected into a list first. The messages are
 * written only after the transaction has closed. dxfName turns each group code into the matching
 * DxfCode member name for display.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using System;
using System.Collections.Generic;
using DBDocument = Autodesk.AutoCAD.DatabaseServices.Database;

namespace CadPlugin.Commands
{
    public class ExtensionDictionary
    {
        /// <summary>
        /// Get ExtensionDictionary from selected entity and wirte informations to console
        /// </summary>
        /// <param name="doc"></param>
        public static void CheckXData(Document doc)
        {
            PromptEntityOptions peo = new PromptEntityOptions("Select entity:");
            Autodesk.AutoCAD.EditorInput.PromptEntityResult per = doc.Editor.GetEntity(peo);
            // If the selection is cancelled or fails, nothing is read and nothing is printed.
            if (per.Status == PromptStatus.OK)
            {
                List<String> xeddValues = new List<String>();
                using (TransactionWrapper tw = doc.StartTransaction())
                {
                    // Info from ExtensionDictionary
                    Entity entity = tw.GetObjectRead<Entity>(per.ObjectId);
                    // An entity without an extension dictionary has a null id here, so only its
                    // XData is reported.
                    if (!entity.ExtensionDictionary.IsNull)
                    {
                        DBDictionary dictionary = tw.GetObjectRead<DBDictionary>(entity.ExtensionDictionary);
                        // Each dictionary entry adds exactly one line. An entry that is neither an
                        // Xrecord nor a nested dictionary adds an empty string, which prints as a
                        // blank line.
                        foreach (DBDictionaryEntry item in dictionary)
                        {
                            String typeData = "";
                            DBObject dBObject = tw.GetObjectRead<DBObject>(item.Value);
                            Xrecord xrecord = dBObject as Xrecord;
                            DBDictionary dBDictionary = dBObject as DBDictionary;
                            if (xrecord != null)
                            {
                                foreach (TypedValue xedd in xrecord.Data)
                                {
                                    // Every TypedValue of the Xrecord is appended to the same
                                    // line, so one Xrecord with three values gives three bracketed
                                    // groups side by side.
                                    typeData += String.Format("[ ({0} ({1}) : {2} ]", xedd.TypeCode, dxfName(xedd.TypeCode), xedd.Value);
                                }
                            }
                            else
                            {
                                if (dBDictionary != null)
                                    typeData = "[DbDictionary exists...]";
                            }
                            xeddValues.Add(typeData);
                        }
                    }

                    // Info from common DXF
                    if (entity.XData != null)
                    {
                        foreach (TypedValue typeValue in entity.XData)
                        {
                            string x = dxfName(typeValue.TypeCode);
                            xeddValues.Add("item (" + x + ") : " + typeValue.Value.ToString());
                        }
                    }

                    // The transaction only reads, but it is committed so it ends normally rather
                    // than being aborted on dispose.
                    tw.Commit();
                }
                doc.Editor.WriteMessage("ExtensionDictionary values for entity:\n");
                doc.Editor.WriteMessage("Handle: " + per.ObjectId.Handle.Value.ToString() + "\n");
                foreach (string xedd in xeddValues) doc.Editor.WriteMessage(xedd + "\n");
                doc.Editor.WriteMessage("-----------------\n");
            }
        }
        
        /// <summary>
        /// Returns "" if Enum.GetName throws. Enum.GetName itself returns null when no DxfCode
        /// member has this value, which shows up as empty text in the output. When several members
        /// share a value, only one of their names is returned.
        /// </summary>
        private static string dxfName(short dxf)
        {
            string code = "";
            try
            {
                code = System.Enum.GetName(typeof(DxfCode), dxf);
            }
            catch
            {
            }
            return code;
        }
    }
}
