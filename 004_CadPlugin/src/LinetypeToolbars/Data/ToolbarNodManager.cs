/*
 * Maintains a dictionary tree under the drawing's named object dictionary, holding an attribute
 * registry keyed by handle strings and one entry per table. Each table entry holds boundary and
 * header xrecords, a column dictionary, a row dictionary with an order xrecord and, when
 * configured, a sum-row dictionary. Every method works through a TransactionData that supplies the
 * transaction, database, NOD and toolbar entry. CreateAndInitializeTableId builds a table
 * skeleton, AddNewRow and RemoveRows edit it, and DeleteTable erases the drawing entities whose
 * ids the xrecords store before dropping the entry. Column keys come from ColumnIdGenerator on
 * both write and read, so readers stop at the first missing index.
 */
using CadPlugin.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using CadPlugin.LinetypeToolbars.Data.TableDatas;
using myHelpers;

namespace CadPlugin.LinetypeToolbars.Data {
    /// <summary>
    /// All members are static. Several key constants share the same text (Header, Line, Text) but
    /// never clash, because each is used in a different dictionary.
    /// </summary>
    internal class ToolbarNodManager {

        //<Module>
        //  <Tabelle>
        //    <Boundary>
        //    <Header>
        //    <Spalten>
        //    <Zeilen>
        //      <Attribute>


        public static readonly string ToolbarEntry = "WELBEBEX_LINETYPETOOLBAR";
        public static readonly string Tables = "Tables";
        public static readonly string Attributes = "Attributes";

        public static readonly string TableBoundary = "Boundary";
        public static readonly string TableHeader = "Header";
        public static readonly string TableColumns = "HeaderColumns";

        public static readonly string HeaderColumn = "Header";
        /// <summary>
        /// Column keys are this prefix plus a zero-based index. They cannot collide with the Header
        /// and Line keys stored in the same HeaderColumns dictionary.
        /// </summary>
        public static readonly string HeaderColumnPrefix = "Column";
        public static readonly string HeaderLine = "Line";


        public static readonly string Rows = "Rows";
        /// <summary>
        /// This xrecord sits beside the row dictionaries in Rows and lists the row ids as text
        /// values in display order. Because of this, AddNewRow rejects a row id equal to this key
        /// as already existing.
        /// </summary>
        public static readonly string RowsOrder = "Order";
        public static readonly string RowText = "Text";
        public static readonly string RowLine = "Line";

        public static readonly string SumRow = "SumRow";
        public static readonly string SumRowText = "Text";
        public static readonly string SumRowLine = "Line";

        /// <summary>
        /// Ensures the Attributes and Tables subdictionaries exist under the toolbar entry.
        /// AddAttribute and RemoveAttribute use the Attributes dictionary without checking it for
        /// null, so this should run first.
        /// </summary>
        public static void PrepareToolbarNODStructure(TransactionData data) {
            data.NOD.OpenOrCreateSubDictionary(data.Transaction, ToolbarEntry, Attributes);
            data.NOD.OpenOrCreateSubDictionary(data.Transaction, ToolbarEntry, Tables);
        }

        public static bool AttributeExists(TransactionData data, ObjectId oid) {
            // Handle.Value is a long, so the key is its decimal text. All ObjectId overloads
            // convert the same way, so keys written by AddAttribute match later lookups.
            var oidString = oid.Handle.Value.ToString();
            return AttributeExists(data, oidString);
        }

        public static bool AttributeExists(TransactionData data, string handle) {
            // A drawing without the toolbar entry is treated as having no registered attributes.
            if (data.ToolbarEntry == null)
                return false;
            var dic = data.ToolbarEntry.OpenSubDictionary(data.Transaction, Attributes);
            if (dic != null)
                return dic.Contains(handle);
            return false;
        }

        public static void AddAttribute(TransactionData data, ObjectId oid) {
            var oidString = oid.Handle.Value.ToString();
            AddAttribute(data, oidString);
        }

        public static void AddAttribute(TransactionData data, string handle) {
            if (data.ToolbarEntry == null)
                return;
            var dic = data.ToolbarEntry.OpenSubDictionary(data.Transaction, Attributes);
            // Adding is idempotent: a handle already present is left alone. The dictionary is
            // opened for write only around the insert and then returned to read.
            if (!dic.Contains(handle)) {
                dic.UpgradeOpen();
                var Xrecord = data.Transaction.CreateXRecord(dic, handle);
                dic.DowngradeOpen();
            }
        }

        public static void RemoveAttribute(TransactionData data, ObjectId oid) {
            var oidString = oid.Handle.Value.ToString();
            RemoveAttribute(data, oidString);
        }

        public static void RemoveAttribute(TransactionData data, string handle) {
            if (data.ToolbarEntry == null)
                return;
            var dic = data.ToolbarEntry.OpenSubDictionary(data.Transaction, Attributes);
            // Removing a handle that is not registered does nothing.
            if (dic.Contains(handle)) {
                dic.UpgradeOpen();
                dic.Remove(handle);
                dic.DowngradeOpen();
            }
        }

        /// <summary>
        /// An entity counts as a table entity only if its stored personal id equals its current
        /// handle string and its stored table id is non-empty. On a mismatch, the table id, text
        /// link and personal id entries are first removed from the entity, so the check has side
        /// effects.
        /// </summary>
        public static bool IsTableEntity(TransactionData data, Entity ent) {
            var tableId = ent.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.TableId);
            var personalObjectId = ent.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId);
            if (personalObjectId != ent.ObjectId.Handle.ConvertToString()) {
                ent.RemoveFromExtensionData(data.Transaction, ExtensionDictionaryEntries.TableId, ExtensionDictionaryEntries.AttributeTextLinkId, ExtensionDictionaryEntries.ObjectPersonalId);
                return false;
            }
            return !string.IsNullOrEmpty(tableId);
        }

        /// <summary>
        /// Finds a free key of the form T_n, creates the table's dictionary skeleton under it, and
        /// returns the key for use with GetTable.
        /// </summary>
        public static string CreateAndInitializeTableId(TransactionData data, TableSettings table) {
            string id = null;
            var tableSettingsDic = data.NOD.OpenOrCreateSubDictionary(data.Transaction, ToolbarEntry, Tables);
            string prefix = "T_";

            // Probes in steps of 20. Each round tests the lower bound lastId and the upper bound
            // thisId, and moves on to 21..40, 41..60 and so on while both are taken. For example,
            // with T_0..T_25 in use, T_0 and T_20 are taken, then T_21 is taken and T_40 is free.
            int chunkSize = 20;
            int lastId = 0;
            int thisId = chunkSize;

            while (true) {
                string newid = prefix + lastId;
                if (!tableSettingsDic.Contains(newid)) {
                    id = newid;
                    break;
                }
                newid = prefix + thisId.ToString();
                if (!tableSettingsDic.Contains(newid)) {
                    //last isn't free

                    var freeId = lastId;

                    // Once the upper bound is free, the midpoint decides where to start scanning.
                    // In the example above T_20 is taken, so scanning starts at 20 and returns
                    // T_26. With only T_0..T_14 in use, T_10 is taken, so scanning starts at 10
                    // and returns T_15.
                    newid = prefix + (thisId / 2).ToString();
                    if (tableSettingsDic.Contains(newid)) {
                        //upper half only
                        freeId = (thisId / 2);
                    }

                    // The linear scan ends at the first free key at or above the start point. It
                    // always terminates because the dictionary holds finitely many entries.
                    int i = freeId;
                    while (true) {
                        newid = prefix + i.ToString();
                        if (!tableSettingsDic.Contains(newid)) {
                            id = newid;
                            break;
                        }
                        i++;
                    }
                    break;
                }
                lastId = thisId + 1;
                thisId += chunkSize;
            }

            // The skeleton is written before the id is returned, so a following GetTable with this
            // id finds a complete entry.
            var dic = InitializeSingleTableEntry(data, tableSettingsDic, id, table);

            return id;
        }




        /// <summary>
        /// Creates the table dictionary with empty Boundary and Header xrecords, a HeaderColumns
        /// dictionary filled by SaveTableSettings plus a Line xrecord, a Rows dictionary with an
        /// empty Order xrecord, and optionally a SumRow dictionary. Other code later fills the
        /// empty xrecords with entity ids.
        /// </summary>
        private static DBDictionary InitializeSingleTableEntry(TransactionData data, DBDictionary parentDic, string id, TableSettings tableSetting) {
            // The parent must be writable to add the new table dictionary. It is left open for
            // write afterwards.
            if (!parentDic.IsWriteEnabled)
                parentDic.UpgradeOpen();
            var tableDic = data.Transaction.CreateDBDictionary(parentDic, id);


            //Boundary
            var boundaryXreT = data.Transaction.CreateXRecord(tableDic, TableBoundary);

            //Header
            var headerXreT = data.Transaction.CreateXRecord(tableDic, TableHeader);


            //TableHeader- und Data-/Row-Dictionary
            var tableHeaderColumnsDic = data.Transaction.CreateDBDictionary(tableDic, TableColumns);

            // The column entries are created before the header Line xrecord. This only affects
            // order, since readers look up entries by key.
            SaveTableSettings(data, tableHeaderColumnsDic, tableSetting);

            //Header
            var headerLineXreT = data.Transaction.CreateXRecord(tableHeaderColumnsDic, HeaderLine);

            //Rows
            var tableRowDic = data.Transaction.CreateDBDictionary(tableDic, Rows);
            var tableRowOrder = data.Transaction.CreateXRecord(tableRowDic, RowsOrder);



            // A SumRow dictionary exists only when the settings ask for it, which is why
            // DeleteTable checks for its presence first.
            if (tableSetting.ShowSumRow) {
                //Summenzeile existiert im Standard nicht!
                var sumRowDic = data.Transaction.CreateDBDictionary(tableDic, SumRow);
                var sumRowXreT = data.Transaction.CreateXRecord(sumRowDic, SumRowText);
                var sumRowLineXreT = data.Transaction.CreateXRecord(sumRowDic, SumRowLine);
            }

            return tableDic;
        }



        //Legt den Header-Eintrag und je Spalte einen Eintrag im HeaderColumns-Dictionary an.
        private static void SaveTableSettings(TransactionData data, DBDictionary columnDic, TableSettings tableSettings) {
            // For three columns this creates Header, Column0, Column1 and Column2, all without
            // data. LoadTableSettings skips records without data, so these columns load nothing
            // until another writer fills them.
            var headerConfigXreT = data.Transaction.CreateXRecord(columnDic, HeaderColumn);
            ColumnIdGenerator generator = new ColumnIdGenerator();
            for (int i = 0; i < tableSettings.Columns.Count; i++) {
                var name = generator.GetNextName();

                var columnXreT = data.Transaction.CreateXRecord(columnDic, name);
            }
        }

        //Lädt alle Tabelleneinstellungen aus dem NOD.. Dies sind also alle Spalten, deren Breite etc.
        public static TableSettings LoadTableSettings(TransactionData data, DBDictionary tableDic) {
            // Returns null when the table has no HeaderColumns dictionary. Otherwise it returns a
            // settings object, possibly with no columns.
            TableSettings settings = new TableSettings();

            if (!tableDic.Contains(TableColumns))           //Wenn keine Spalten existieren... Faile die Funktion und return leer.. Daten abstürze verhindern
                return null;
            var headerColumnsDic = data.Transaction.GetObject(tableDic.GetAt(TableColumns), OpenMode.ForRead) as DBDictionary;
            ColumnIdGenerator generator = new ColumnIdGenerator();
            // The loop walks Column0, Column1, and so on, and stops at the first key that is
            // missing. Any columns stored after a gap are therefore never loaded.
            for (int i = 0;; i++) {
                var itemName = generator.GetNextName();
                if (headerColumnsDic.Contains(itemName)) {
                    var xre = data.Transaction.GetObject(headerColumnsDic.GetAt(itemName), OpenMode.ForRead) as Xrecord;
                    // A record with no data, or with fewer than three values, is skipped, but the
                    // loop continues with the next index.
                    if (xre.Data == null)   //Für die Header Einstellungen (Für Line)
                        continue;
                    var items = xre.Data.AsArray();
                    if (items.Length < 3)   //Für die Header Einstellungen (Für Line)
                        continue;
                    // Column records store type at index 1 and name at index 2. DeleteTable reads
                    // a text entity id at index 0 and a line entity id at index 3.
                    var colType = (ColumnType)items[1].Value;
                    var columnName = (string)items[2].Value;

                    var column = new TableColumn(itemName, colType, columnName);
                    settings.Columns.Add(column);
                } else
                    break;
            }

            return settings;
        }

        //Gibt eine Tabelle zurück anhand ihrer Table_Id zurück..
        public static DBDictionary GetTable(TransactionData data, string name) {
            // Expects data.ToolbarEntry to be non-null. The table dictionary is returned open for
            // write.
            var tableIdDic = data.ToolbarEntry.OpenSubDictionary(data.Transaction, Tables);
            if (tableIdDic == null)
                return null;
            return data.Transaction.GetObject(tableIdDic.GetAt(name), OpenMode.ForWrite) as DBDictionary;
        }


        /// <summary>
        /// Throws ArgumentException for a duplicate row id. Otherwise it appends the id to the
        /// order list and creates a row dictionary holding empty Text and Line xrecords.
        /// </summary>
        public static void AddNewRow(TransactionData data, DBDictionary table, string rowId) {
            var rowsTable = data.Transaction.GetObject(table.GetAt(Rows), OpenMode.ForWrite) as DBDictionary;
            if (rowsTable.Contains(rowId))
                throw new ArgumentException("Row already exists!");

            var orderedRowsXre = data.Transaction.GetObject(rowsTable.GetAt(RowsOrder), OpenMode.ForWrite) as Xrecord;
            var rowbuffer = orderedRowsXre.Data;
            if (rowbuffer == null) {
                rowbuffer = new ResultBuffer();
            }
            // Appending keeps display order equal to insertion order. GetAllRowIds and RemoveRows
            // read this list.
            rowbuffer.Add(new TypedValue((int)DxfCode.Text, rowId));



            var newRowDic = data.Transaction.CreateDBDictionary(rowsTable, rowId);
            var newRowXre = data.Transaction.CreateXRecord(newRowDic, RowText);
            var newRowLine = data.Transaction.CreateXRecord(newRowDic, RowLine);

            // The extended buffer is stored back by assigning Data, which also covers the case
            // where a new buffer was created above.
            orderedRowsXre.Data = rowbuffer;
        }
        /// <summary>
        /// Removes rows from the order list, erases their drawing entities, and deletes their
        /// dictionaries.
        /// </summary>
        public static void RemoveRows(TransactionData data, DBDictionary table, params string[] rowIds) {
            var rowsTable = data.Transaction.GetObject(table.GetAt(Rows), OpenMode.ForWrite) as DBDictionary;

            var orderedRowsXre = data.Transaction.GetObject(rowsTable.GetAt(RowsOrder), OpenMode.ForWrite) as Xrecord;
            var rowbuffer = orderedRowsXre.Data;
            // When the order xrecord has no data, the method returns at once. No row dictionaries
            // or entities are touched in that case, even if they exist.
            if (rowbuffer == null)
                return;

            // Duplicate ids in the request collapse into one set entry, so each is filtered from
            // the order list once.
            var ids = new HashSet<string>(rowIds.Distinct().ToArray());
            var oldData = new List<TypedValue>();
            // Surviving ids keep their original relative order in the rebuilt list.
            foreach (var item in rowbuffer.AsArray()) {
                var id = (item.Value as string);
                if (!ids.Contains(id))          //Ist nicht in deselektierleb elementen
                    oldData.Add(item);
            }

            orderedRowsXre.Data = new ResultBuffer(oldData.ToArray());

            // Ids with no row dictionary are skipped. For each existing row, every id in Text is
            // erased, but only the first id in Line.
            foreach (var rowId in rowIds) {
                if (!rowsTable.Contains(rowId))
                    continue;
                var rowDic = data.Transaction.GetObject(rowsTable.GetAt(rowId), OpenMode.ForWrite) as DBDictionary;
                var rowText = data.Transaction.GetObject(rowDic.GetAt(RowText), OpenMode.ForWrite) as Xrecord;
                if (rowText.Data != null) {
                    TypedValue[] oldEntitys = rowText.Data.AsArray();
                    if (oldEntitys.Length != 0) {
                        for (int i = 0; i < oldEntitys.Length; i++) {
                            //Erase Text
                            var oid = oldEntitys[i].GetObjectId(data.Database);

                            // Opening with openErased set to true lets an entity that was already
                            // erased be fetched. The IsErased check then avoids erasing it twice.
                            Entity ent = data.Transaction.GetObject(oid, OpenMode.ForWrite, true) as Entity;
                            if (ent != null && !ent.IsErased)
                                ent.Erase();
                        }
                    }
                }

                rowText = data.Transaction.GetObject(rowDic.GetAt(RowLine), OpenMode.ForWrite) as Xrecord;
                if (rowText.Data != null) {
                    TypedValue[] oldEntitys = rowText.Data.AsArray();
                    if (oldEntitys.Length != 0) {
                        //Erase Line
                        var oid = oldEntitys[0].GetObjectId(data.Database);

                        Entity ent = data.Transaction.GetObject(oid, OpenMode.ForWrite, true) as Entity;
                        if (ent != null && !ent.IsErased)
                            ent.Erase();
                    }
                }

                // The row dictionary is removed only after its text and line entities have been
                // erased.
                rowsTable.Remove(rowId);
            }
        }



        /// <summary>
        /// Row ids come from the Order xrecord in display order, not from the dictionary keys. The
        /// list is empty when Order has no data.
        /// </summary>
        public static List<string> GetAllRowIds(TransactionData data, DBDictionary table) {
            List<string> rowIds = new List<string>();
            var rowsTable = data.Transaction.GetObject(table.GetAt(Rows), OpenMode.ForRead) as DBDictionary;

            var oldorderedRowsXre = data.Transaction.GetObject(rowsTable.GetAt(RowsOrder), OpenMode.ForRead) as Xrecord;
            if (oldorderedRowsXre.Data != null)
                rowIds.AddRange(oldorderedRowsXre.Data.AsArray().Select(x => (string)x.Value).ToArray());
            return rowIds;
        }



        /// <summary>
        /// Erases the boundary, the header text, the column texts and lines, the header line and
        /// the sum-row entities, then removes all rows. Only after that is the table entry dropped
        /// from the Tables dictionary.
        /// </summary>
        public static void DeleteTable(TransactionData data, string tableId) {

            var settingsTable = data.ToolbarEntry.OpenSubDictionary(data.Transaction, Tables);
            if (settingsTable == null)
                return;

            if (!settingsTable.IsWriteEnabled)
                settingsTable.UpgradeOpen();

            // The Tables dictionary is fetched again for write through the toolbar entry. Both
            // Remove calls at the end of this method go through this write-open reference.
            settingsTable = data.Transaction.GetObject(data.ToolbarEntry.GetAt(Tables), OpenMode.ForWrite) as DBDictionary;

            if (settingsTable.Contains(tableId)) {
                var tableDic = data.Transaction.GetObject(settingsTable.GetAt(tableId), OpenMode.ForWrite) as DBDictionary;
                var xre = data.Transaction.GetObject(tableDic.GetAt(TableBoundary), OpenMode.ForWrite) as Xrecord;


                var dataarray = xre.Data != null ? xre.Data.AsArray() : null;
                DBDictionary rowTable = null;
                if (dataarray != null && dataarray.Length != 0) {
                    // The boundary xrecord holds the boundary entity's id at index 0.
                    ObjectId rect2d = dataarray[0].GetObjectId(data.Database);

                    Entity rect2dEnt = data.Transaction.GetObject(rect2d, OpenMode.ForWrite, true) as Entity;
                    if (!rect2dEnt.IsErased)
                        rect2dEnt.Erase();
                }



                xre = data.Transaction.GetObject(tableDic.GetAt(TableHeader), OpenMode.ForRead) as Xrecord;


                dataarray = xre.Data != null ? xre.Data.AsArray() : null;
                if (dataarray != null && dataarray.Length != 0) {
                    ObjectId headerEntityId = dataarray[0].GetObjectId(data.Database);

                    Entity headerEntity = data.Transaction.GetObject(headerEntityId, OpenMode.ForWrite, true) as Entity;
                    if (!headerEntity.IsErased)
                        headerEntity.Erase();
                }

                rowTable = data.Transaction.GetObject(tableDic.GetAt(TableColumns), OpenMode.ForRead) as DBDictionary;

                List<string> ids = new List<string>();
                // The ids list holds Header first, followed by every contiguous ColumnN key. The
                // loop below treats all these records alike.
                ids.Add(HeaderColumn);
                ColumnIdGenerator generator = new ColumnIdGenerator();
                for (int i = 0;; i++) {
                    string name = generator.GetNextName();
                    if (rowTable.Contains(name))
                        ids.Add(name);
                    else
                        break;
                }

                for (int i = 0; i < ids.Count; i++) {
                    var id = ids[i];
                    xre = data.Transaction.GetObject(rowTable.GetAt(id), OpenMode.ForRead) as Xrecord;
                    dataarray = xre.Data != null ? xre.Data.AsArray() : null;


                    if (dataarray != null && dataarray.Length != 0) {
                        var textId = dataarray[0].GetObjectId(data.Database);      //0 == Text

                        Entity textEnt = data.Transaction.GetObject(textId, OpenMode.ForWrite, true) as Entity;
                        if (!textEnt.IsErased)
                            textEnt.Erase();

                        // Every record except the last also has its line at index 3 erased. For
                        // Header, Column0 and Column1, the lines of Header and Column0 are erased,
                        // but not the line of Column1.
                        if (i < ids.Count - 1) {
                            var lineId = dataarray[3].GetObjectId(data.Database);      //3 == Line

                            Entity lineEnt = data.Transaction.GetObject(lineId, OpenMode.ForWrite, true) as Entity;
                            if (!lineEnt.IsErased)
                                lineEnt.Erase();
                        }
                    }
                }


                // The header's separating line is stored in its own Line xrecord, apart from the
                // column records.
                xre = data.Transaction.GetObject(rowTable.GetAt(HeaderLine), OpenMode.ForRead) as Xrecord;
                dataarray = xre.Data != null ? xre.Data.AsArray() : null;
                //Header-Linie löschen..

                if (dataarray != null && dataarray.Length != 0) {
                    ObjectId headerLineEntityId = dataarray[0].GetObjectId(data.Database);

                    Entity headerLineEntity = data.Transaction.GetObject(headerLineEntityId, OpenMode.ForWrite, true) as Entity;
                    if (!headerLineEntity.IsErased)
                        headerLineEntity.Erase();
                }



                //SumRow
                if (tableDic.Contains(SumRow)) {
                    rowTable = data.Transaction.GetObject(tableDic.GetAt(SumRow), OpenMode.ForRead) as DBDictionary;
                    if (rowTable != null) {
                        xre = data.Transaction.GetObject(rowTable.GetAt(SumRowText), OpenMode.ForRead) as Xrecord;


                        dataarray = xre.Data != null ? xre.Data.AsArray() : null;
                        if (dataarray != null && dataarray.Length != 0) {
                            // The sum row's Text xrecord may hold several text ids, and all of
                            // them are erased. Only the first id in Line is erased.
                            for (int i = 0; i < dataarray.Length; i++) {
                                var textId = dataarray[i].GetObjectId(data.Database);

                                Entity textEnt = data.Transaction.GetObject(textId, OpenMode.ForWrite, true) as Entity;
                                if (!textEnt.IsErased)
                                    textEnt.Erase();
                            }
                        }



                        xre = data.Transaction.GetObject(rowTable.GetAt(SumRowLine), OpenMode.ForRead) as Xrecord;


                        dataarray = xre.Data != null ? xre.Data.AsArray() : null;
                        if (dataarray != null && dataarray.Length != 0) {
                            ObjectId rect2d = dataarray[0].GetObjectId(data.Database);

                            Entity rect2dEnt = data.Transaction.GetObject(rect2d, OpenMode.ForWrite, true) as Entity;
                            if (!rect2dEnt.IsErased)
                                rect2dEnt.Erase();
                        }
                    }
                }
                // Rows are removed in stored order through RemoveRows, which erases their entities
                // and empties Order. After that, the whole table entry is removed.
                RemoveRows(data, tableDic, GetAllRowIds(data, tableDic).ToArray());
                settingsTable.Remove(tableId);
            }
        }
    }
}
