/*
 * Tracks drawing entities that were edited or erased and later syncs the plugin's attribute, area
 * and table data with them. ObjectUpdated and ObjectErased record object ids into two static sets,
 * and ApplyUpdates later processes those sets in two transactions: erased ids first, then edited
 * ids. Shared static flags mark when ApplyUpdates is running, so that the events its own changes
 * raise are not recorded again. Both sets are emptied after every ApplyUpdates call, even one that
 * fails.
 */
using myHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using EntityType = Autodesk.AutoCAD.DatabaseServices.Entity;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;

namespace CadPlugin.HatchToolbars {
    class HatchPlugin {
        public static void ApplyUpdates() {
            try {
                Updating = true;
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                using(Transaction tr = db.TransactionManager.StartTransaction()) {
                    var data = TransactionData.Create(doc, tr);
                    // While Erasing is set, ObjectErased drops any object erased in this
                    // transaction from edited, so the second pass never opens it.
                    Erasing = true;
                    foreach(var id in erased.ToList()) {
                        // An id that was both edited and erased is handled only as erased.
                        if(edited.Contains(id))
                            edited.Remove(id);
                        // The third argument lets an already erased object be opened.
                        EntityType ent = tr.GetObject(id, OpenMode.ForWrite, true) as EntityType;
                        if(Data.Attribute.IsAttributeEntity(data, ent) || Data.Area.IsAreaEntity(data, ent))
                            data.ObjectManager.DeleteAttribute(ent);
                        else if(Data.Table.IsTableEntity(data, ent)) {
                        }
                    }
                    tr.Commit();
                    Erasing = false;
                }
                using(Transaction tr = db.TransactionManager.StartTransaction()) {
                    var data = TransactionData.Create(doc, tr);
                    Dictionary<string, Data.Table> uniqueTables = new Dictionary<string, Data.Table>();
                    foreach(var id in edited.ToList()) {
                        EntityType ent = tr.GetObject(id, OpenMode.ForWrite) as EntityType;
                        // Each area is reloaded and its attribute refreshed, and the tables it
                        // uses are collected by Id. The tables are refreshed only after the loop,
                        // so a table shared by several areas is refreshed once.
                        if(Data.Attribute.IsAttributeEntity(data, ent) || Data.Area.IsAreaEntity(data, ent)) {
                            Data.Area area = data.ObjectManager.Load(ent, false);
                            if(area != null) {
                                area.Attribute.Refresh(null);
                                // Filtering against the dictionary keeps the Add below from
                                // throwing on a duplicate key. For example, two areas that both
                                // use table "T1" add it only once.
                                Data.Table[] tables = area.Attribute.Tables.Where(x => !uniqueTables.ContainsKey(x.Id)).ToArray();
                                foreach(var table in tables)
                                    uniqueTables.Add(table.Id, table);
                            }
                        }
                        else if(Data.Table.IsTableEntity(data, ent)) {
                            // A table entity is handed to its table only when the table loads and
                            // the entity is an MText.
                            Data.Table table = data.ObjectManager.LoadExistingTable(Data.Table.GetTableId(data, ent));
                            MText mtext = ent as MText;
                            if(table != null && mtext != null) {
                                table.TableUpdated(mtext);
                            }
                        }
                    }
                    foreach(var x in uniqueTables.Values)
                        x.Refresh();
                    tr.Commit();
                }
            }
            finally {
                Updating = false;
                Erasing = false;
                edited.Clear();
                erased.Clear();
            }
        }
        public static void ObjectErased(DBObject obj) {
            // Events raised by ApplyUpdates itself are not recorded.
            if(Updating) {
                if(Erasing && edited.Contains(obj.ObjectId))
                    edited.Remove(obj.ObjectId);
                return;
            }
            EntityType ent = obj as EntityType;
            if(ent == null)
                return;
            if(!Data.Attribute.IsAttributeObjectType(ent) && !Data.Area.IsAreaObjectType(ent) && !Data.Table.IsTableObjectType(ent))
                return;
            // Entities without an extension dictionary carry no plugin data and are not tracked.
            if(obj.ExtensionDictionary == ObjectId.Null) 
                return; 
            erased.Add(obj.ObjectId); 
        } 
        public static void ObjectUpdated(DBObject obj) {
            if(Updating)
                return;
            EntityType ent = obj as EntityType;
            if(ent == null)
                return;
            if(!Data.Attribute.IsAttributeObjectType(ent) && !Data.Area.IsAreaObjectType(ent) && !Data.Table.IsTableObjectType(ent))
                return;
            if(obj.ExtensionDictionary == ObjectId.Null) 
                return; 
            edited.Add(obj.ObjectId); 
        } 
        static HashSet<ObjectId> edited = new HashSet<ObjectId>();
        static HashSet<ObjectId> erased = new HashSet<ObjectId>();
        static bool Updating = false;
        static bool Erasing = false;
    }
}
