/*
 * Queues the ids of erased or modified attribute, area and table entities that have an extension
 * dictionary, then applies the queued changes on demand in two transactions. ObjectErased and
 * ObjectUpdated only record ids. ApplyUpdates first deletes attribute data for erased entities,
 * then reloads edited areas and tables and refreshes each affected table once. The shared Updating
 * and Erasing flags stop the handlers from queueing the changes that ApplyUpdates makes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using CadPlugin.LinetypeToolbars.Data;
using Attribute = CadPlugin.LinetypeToolbars.Data.Attribute;
using Table = CadPlugin.LinetypeToolbars.Data.Table;

namespace CadPlugin.LinetypeToolbars
{
    class LinetypePlugin
    {
        /// <summary>
        /// Ids of modified entities waiting for the next ApplyUpdates; a set, so an entity changed
        /// many times is queued once.
        /// </summary>
        private static HashSet<ObjectId> edited = new HashSet<ObjectId>();

        /// <summary>
        /// Ids of erased entities waiting for attribute cleanup in the first pass of ApplyUpdates.
        /// </summary>
        private static HashSet<ObjectId> erased = new HashSet<ObjectId>();

        /// <summary>
        /// True while ApplyUpdates runs, so changes it makes are not fed back into the queues.
        /// </summary>
        private static bool Updating = false;

        /// <summary>
        /// True only during the erase pass, letting ObjectErased drop ids from edited when deleting
        /// attribute data erases further objects.
        /// </summary>
        private static bool Erasing = false;

        public static void ApplyUpdates()
        {
            try
            {
                Updating = true;
                Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database database = document.Database;
                using (Transaction transaction = database.TransactionManager.StartTransaction())
                {
                    TransactionData transactionData = TransactionData.Create(document, transaction);
                    Erasing = true;
                    // Iterating a snapshot keeps the loop valid if a handler touches the sets
                    // while objects are changed.
                    foreach (ObjectId objectId in erased.ToList())
                    {
                        // An erased object must not reach the edit pass, which opens objects
                        // without allowing erased ones.
                        if (edited.Contains(objectId))
                            edited.Remove(objectId);
                        // The final true opens the object although it is erased; the cast gives
                        // null for non-entities.
                        Entity entity = transaction.GetObject(objectId, OpenMode.ForWrite, true) as Entity;
                        if (Attribute.IsAttributeEntity(transactionData, entity) || Area.IsAreaEntity(transactionData, entity))
                        {
                            transactionData.ObjectManager.DeleteAttribute(entity);
                        }
                        else if (Table.IsTableEntity(transactionData, entity))
                        {
                        }
                    }
                        transaction.Commit();
                    Erasing = false;
                }
                    // Erasures are committed first, so this pass works on the database after the
                    // cleanup.
                    using (Transaction transaction = database.TransactionManager.StartTransaction())
                    {
                        TransactionData transactionData = TransactionData.Create(document, transaction);
                        // Keyed by table id so a table shared by several areas is refreshed once:
                        // two edited areas that both list table T1 give one entry.
                        Dictionary<string, Table> uniqueTables = new Dictionary<string, Table>();
                        foreach (ObjectId objectId in edited.ToList())
                        {
                            Entity entity = transaction.GetObject(objectId, OpenMode.ForWrite) as Entity;
                            if (Attribute.IsAttributeEntity(transactionData, entity) || Area.IsAreaEntity(transactionData, entity))
                            {
                                // When Load yields no area, the entity is skipped.
                                Area area = transactionData.ObjectManager.Load(entity, false);
                                if (area != null)
                                {
                                    area.Attribute.Refresh(null);
                                    Table[] tables = area.Attribute.Tables.Where(x => !uniqueTables.ContainsKey(x.Id)).ToArray();
                                    foreach (Table table in tables)
                                        uniqueTables.Add(table.Id, table);
                                }
                            }
                            else if (Table.IsTableEntity(transactionData, entity))
                            {
                                // Only table entities that are MText are passed on, so the table
                                // can take in the edited text.
                                Table table = transactionData.ObjectManager.LoadExistingTable(Table.GetTableId(transactionData, entity));
                                MText text = entity as MText;
                                if (table != null && text != null)
                                {
                                    table.TableUpdated(text);
                                }
                            }
                        }
                        // Tables are refreshed after every area is processed, so each sees all
                        // attribute updates.
                        foreach (Table table in uniqueTables.Values)
                            table.Refresh();
                        transaction.Commit();
                    }
            }
            finally
            {
                // Runs even if a pass throws, so a failure discards the queued ids rather than
                // retrying them later.
                Updating = false;
                Erasing = false;
                edited.Clear();
                erased.Clear();
            }
        }

        public static void ObjectErased(DBObject obj)
        {
            if (Updating)
            {
                // During an update only the erase pass prunes edited; every other erasure is
                // ignored.
                if (Erasing && edited.Contains(obj.ObjectId))
                    edited.Remove(obj.ObjectId);
                return;
            }
            Entity entity = obj as Entity;
            if (entity == null)
                return;
            // Only attribute, area and table entities are tracked.
            if (!Attribute.IsAttributeObjectType(entity) && !Area.IsAreaObjectType(entity) && !Table.IsTableObjectType(entity))
                return;
            // Entities without an extension dictionary are not queued.
            if (obj.ExtensionDictionary == ObjectId.Null)
                return;
            erased.Add(obj.ObjectId);
        }

        public static void ObjectUpdated(DBObject obj)
        {
            // Changes made by ApplyUpdates itself are ignored.
            if (Updating)
                return;
            Entity entity = obj as Entity;
            if (entity == null)
                return;
            if (!Attribute.IsAttributeObjectType(entity) && !Area.IsAreaObjectType(entity) && !Table.IsTableObjectType(entity))
                return;
            if (obj.ExtensionDictionary == ObjectId.Null)
                return;
            edited.Add(obj.ObjectId);
        }
    }
}
