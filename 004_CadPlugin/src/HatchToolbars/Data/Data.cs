/*
 * Keeps the hatch toolbar's persistent data in the drawing's named object dictionary under the
 * ToolbarEntry key. Below it are an Attributes dictionary of marked object handles and a Tables
 * dictionary of per-table entries. Each table entry is a dictionary named T_n. It holds Boundary
 * and Header xrecords, a HeaderColumns dictionary, a Rows dictionary with an Order xrecord and one
 * sub-dictionary per row, and an optional SumRow dictionary. The xrecords carry object ids of
 * drawn entities, which DeleteTable and RemoveRows read back to erase them. ColumnIdGenerator
 * supplies the Column0, Column1, … names that saving, loading and deleting all walk in the same
 * sequence, and every method works through the caller's TransactionData and its transaction.
 */
using CadPlugin.Common;
using myHelpers;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.HatchToolbars.Data.TableDatas;
using MyLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.HatchToolbars.Data
{
    /// <summary>
    /// Hands out consecutive column entry names: the first call on a new instance returns
    /// "Column0", then "Column1", and so on. A fresh instance is made wherever the sequence is
    /// walked, so each walk starts at zero.
    /// </summary>
    internal class ColumnIdGenerator
    {
        private int current = -1;
        public ColumnIdGenerator()
        {
            current = 0;
        }
        public string GetNextName()
        {
            // Post-increment uses the current number for this name and advances it for the next
            // call.
            return ToolbarNodManager.HeaderColumnPrefix + (current++);
        }
    }
    /// <summary>
    /// Static helpers over the toolbar's dictionary tree; the string fields below are the entry
    /// keys at each level. Several keys share a value (Header, Line, Text) but live in different
    /// dictionaries, so they do not collide.
    /// </summary>
    internal class ToolbarNodManager
    {
        /// <summary>
        /// Key of the toolbar's top-level entry in the named object dictionary; every other key
        /// here is nested below it.
        /// </summary>
        public static readonly string ToolbarEntry = "WELBEBEX_HATCHTOOLBAR";

        public static readonly string Tables = "Tables";
        public static readonly string Attributes = "Attributes";

        public static readonly string TableBoundary = "Boundary";

        public static readonly string TableHeader = "Header";

        public static readonly string TableColumns = "HeaderColumns";


        public static readonly string HeaderColumn = "Header";

        /// <summary>
        /// Prefix of the per-column xrecord names inside HeaderColumns; ColumnIdGenerator appends
        /// 0, 1, 2 and so on.
        /// </summary>
        public static readonly string HeaderColumnPrefix = "Column";


        public static readonly string HeaderLine = "Line";

        public static readonly string Rows = "Rows";

        /// <summary>
        /// Key of the xrecord in Rows whose text values list row ids in display order. It sits
        /// beside the row dictionaries, so a row id equal to this key is rejected by AddNewRow.
        /// </summary>
        public static readonly string RowsOrder = "Order";

        public static readonly string RowText = "Text";

        public static readonly string RowLine = "Line";

        public static readonly string SumRow = "SumRow";

        public static readonly string SumRowText = "Text";

        public static readonly string SumRowLine = "Line";

        /// <summary>
        /// Ensures the Attributes and Tables sub-dictionaries exist under ToolbarEntry so that
        /// later lookups through OpenSubDictionary find them.
        /// </summary>
        public static void PrepareToolbarNODStructure(TransactionData data)
        {
            data.NOD.OpenOrCreateSubDictionary(data.Transaction, ToolbarEntry, Attributes);
            data.NOD.OpenOrCreateSubDictionary(data.Transaction, ToolbarEntry, Tables);
            data.NOD.OpenOrCreateSubDictionary(data.Transaction, ToolbarEntry, Attributes);
            data.NOD.OpenOrCreateSubDictionary(data.Transaction, ToolbarEntry, Tables);
        }

        public static bool AttributeExists(TransactionData data, ObjectId oid)
        {
            // The key is the handle's numeric value written as a decimal string. The string
            // overloads of AttributeExists, AddAttribute and RemoveAttribute expect that same
            // form.
            string handle = oid.Handle.Value.ToString();
            return AttributeExists(data, handle);
        }
        public static bool AttributeExists(TransactionData data, string handle)
        {
            // Without the toolbar entry no attribute can be recorded, so the answer is false
            // rather than an error.
            if (data.ToolbarEntry == null)
                return false;
            var dic = data.ToolbarEntry.OpenSubDictionary(data.Transaction, Attributes);
            if (dic != null)
                return dic.Contains(handle);
            return false;
        }
        public static void AddAttribute(TransactionData data, ObjectId oid)
        {
            string handle = oid.Handle.Value.ToString();
            AddAttribute(data, handle);
        }
        public static void AddAttribute(TransactionData data, string handle)
        {
            if (data.ToolbarEntry == null)
                return;
            var dic = data.ToolbarEntry.OpenSubDictionary(data.Transaction, Attributes);
            // Presence alone marks the handle: the xrecord is created empty, and an existing key
            // is left untouched, so repeated adds change nothing.
            if (!dic.Contains(handle))
            {
                // The dictionary is raised to write only for the insert and lowered again right
                // after.
                dic.UpgradeOpen();
                var x = data.Transaction.CreateXRecord(dic, handle);
                dic.DowngradeOpen();
            }
        }

        public static void RemoveAttribute(TransactionData data, ObjectId oid)
        {
            string handle = oid.Handle.Value.ToString();
            RemoveAttribute(data, handle);
        }
        public static void RemoveAttribute(TransactionData data, string handle)
        {
            if (data.ToolbarEntry == null)
                return;
            var dic = data.ToolbarEntry.OpenSubDictionary(data.Transaction, Attributes);
            // Unknown handles are ignored.
            if (dic.Contains(handle))
            {
                dic.UpgradeOpen();
                dic.Remove(handle);
                dic.DowngradeOpen();
            }
        }

        /// <summary>
        /// A table entity carries TableId and ObjectPersonalId strings in its extension data, and
        /// ObjectPersonalId must equal the entity's own handle string. On a mismatch the stored
        /// links belong to another object. TableId, AttributeTextLinkId and ObjectPersonalId are
        /// then stripped and the entity counts as not in a table. A missing ObjectPersonalId also
        /// mismatches and triggers the same cleanup.
        /// </summary>
        public static bool IsTableEntity(TransactionData data, Entity ent)
        {
            string tableId = ent.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.TableId);
            string objectPersonalID = ent.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId);
            string currentPersonalId = ent.ObjectId.Handle.ConvertToString();
            if(objectPersonalID != currentPersonalId)
            {
                ent.RemoveFromExtensionData(data.Transaction, ExtensionDictionaryEntries.TableId, ExtensionDictionaryEntries.AttributeTextLinkId, ExtensionDictionaryEntries.ObjectPersonalId);
                return false;
            }    
            // With matching ids, the entity belongs to a table only if TableId is non-empty.
            return !string.IsNullOrEmpty(tableId);
        }
        /// <summary>
        /// Picks an unused T_n name in Tables, builds its entry tree from the settings and returns
        /// the name. The search probes in blocks of MAX = 20: it tries T_next, then T_nextNext, and
        /// moves to the next block if both are taken. When T_nextNext is free, it scans upward from
        /// next, or from nextNext/2 when that name is taken. Example with T_0 to T_24 in use: T_0
        /// and T_20 are taken, so next = 21 and nextNext = 40. T_21 is taken, T_40 is free and T_20
        /// is taken, so the scan starts at 20 and returns T_25.
        /// </summary>
        public static string CreateAndInitializeTableId(TransactionData data, TableSettings table)
        {
            string id = null;
            var dic = data.NOD.OpenOrCreateSubDictionary(data.Transaction,ToolbarEntry, Tables);
            string prefix = "T_";
            int MAX = 20;
            int next = 0;
            int nextNext = MAX;
            while (true)
            {
                string checkName = prefix + next;
                // A free T_next is used at once. Free names inside a block that the probes pass
                // over are not looked for, so the result is unused but not always the lowest free
                // number.
                if (!dic.Contains(checkName))
                {
                    id = checkName;
                    break;
                }

                checkName = prefix + nextNext;
                if (!dic.Contains(checkName))
                {
                    int startIndex = next;
                    // When the block's midpoint is taken, the scan skips the lower half. Example
                    // with T_0 to T_5 used: T_10 is free, so the scan starts at 0 and returns T_6.
                    checkName = prefix + (nextNext / 2);
                    if (dic.Contains(checkName))
                        startIndex = nextNext / 2;
                    // This scan always ends, because T_nextNext is known to be free and the start
                    // index never exceeds it.
                    while (true)
                    {
                        checkName = prefix + startIndex;
                        if (!dic.Contains(checkName))
                        {
                            id = checkName;
                            break;
                        }
                        startIndex++;
                    }
                    break;
                }
                next = nextNext + 1;
                nextNext += MAX;
            }
            var newDic = InitializeSingleTableEntry(data, dic, id, table);
            return id;
        }
        /// <summary>
        /// Creates the table's dictionary under id with its fixed children. Every xrecord is
        /// created here without data; DeleteTable and RemoveRows later read entity ids from them.
        /// </summary>
        private static DBDictionary InitializeSingleTableEntry(TransactionData data, DBDictionary parentDic, string id, TableSettings tableSetting)
        {
            // The parent must be writable to add the new entry; it is left open for write.
            if (!parentDic.IsWriteEnabled)
                parentDic.UpgradeOpen();
            var newDic = data.Transaction.CreateDBDictionary(parentDic, id);
            var tableBoundary = data.Transaction.CreateXRecord(newDic, TableBoundary);
            var tableHeader = data.Transaction.CreateXRecord(newDic, TableHeader);
            var columnDic = data.Transaction.CreateDBDictionary(newDic, TableColumns);
            // SaveTableSettings adds Header and Column0 to Column(n-1) to HeaderColumns, and the
            // header line xrecord is added beside them.
            SaveTableSettings(data, columnDic, tableSetting);
            var HeaderLineEntry = data.Transaction.CreateXRecord(columnDic, HeaderLine);
            var rowDic = data.Transaction.CreateDBDictionary(newDic, Rows);
            var rowOrder = data.Transaction.CreateXRecord(rowDic, RowsOrder);
            // The SumRow dictionary exists only when the settings ask for it, which is why
            // DeleteTable checks for it before opening it.
            if (tableSetting.ShowSumRow)
            {
                var sumRowDic = data.Transaction.CreateDBDictionary(newDic, SumRow);
                var sumRowText = data.Transaction.CreateXRecord(sumRowDic, SumRowText);
                var sumRowLine = data.Transaction.CreateXRecord(sumRowDic, SumRowLine);
            }
            return newDic;
        }

        #region Table

        /// <summary>
        /// Writes the Header entry and one empty placeholder per column, named in generator order.
        /// Names stay contiguous from Column0 because LoadTableSettings and DeleteTable stop at the
        /// first missing name. With three columns the entries are Header, Column0, Column1 and
        /// Column2.
        /// </summary>
        private static void SaveTableSettings(TransactionData data, DBDictionary columnDic, TableSettings tableSettings)
        {
            var headerEntry = data.Transaction.CreateXRecord(columnDic, HeaderColumn);
            ColumnIdGenerator generator = new ColumnIdGenerator();
            for (int i = 0; i < tableSettings.Columns.Count; i++)
            {
                string columnId = generator.GetNextName();
                var column = data.Transaction.CreateXRecord(columnDic, columnId);
            }
        }
        /// <summary>
        /// Rebuilds the column list by walking Column0, Column1, … until a name is missing, so a
        /// gap in the numbering ends the list. Returns null when the table has no HeaderColumns
        /// dictionary.
        /// </summary>
        public static TableSettings LoadTableSettings(TransactionData data, DBDictionary tableDic)
        {
            TableSettings settings = new TableSettings();
            if (!tableDic.Contains(TableColumns))
                return null;

            DBDictionary columnDic = data.Transaction.GetObject(tableDic.GetAt(TableColumns), OpenMode.ForRead) as DBDictionary;
            ColumnIdGenerator generator = new ColumnIdGenerator();
            while (true)
            {
                string columnId = generator.GetNextName();
                if (columnDic.Contains(columnId))
                {
                    Xrecord column = data.Transaction.GetObject(columnDic.GetAt(columnId), OpenMode.ForRead) as Xrecord;
                    // Skipping with continue still moves on, because GetNextName has already
                    // advanced. Records without data or with fewer than three values are left out
                    // of the result.
                    if (column.Data == null)
                    {
                        continue;
                    }
                    var typedValues = column.Data.AsArray();
                    if (typedValues.Length < 3)
                    {
                        continue;
                    }
                    // Value 1 holds the column type and value 2 the header text. Value 0, and
                    // value 3 read by DeleteTable, hold entity ids.
                    ColumnType type = (ColumnType)typedValues[1].Value;
                    string header = (string)typedValues[2].Value;
                    var col = new TableColumn(columnId, type, header);
                    settings.Columns.Add(col);
                }
                else
                    break;
            }
            return settings;
        }

        /// <summary>
        /// Opens the named table's dictionary for write; returns null when the Tables dictionary is
        /// missing.
        /// </summary>
        public static DBDictionary GetTable(TransactionData data, string name)
        {
            var tables = data.ToolbarEntry.OpenSubDictionary(data.Transaction, Tables);
            if (tables == null)
                return null;
            var idDictionary = data.Transaction
                                               .GetObject(tables.GetAt(name), OpenMode.ForWrite) as DBDictionary;
            return idDictionary;

        }



        /// <summary>
        /// Appends rowId to the Order list and creates its dictionary with empty Text and Line
        /// xrecords. A rowId already present in Rows, including the name Order itself, throws
        /// ArgumentException before anything changes.
        /// </summary>
        public static void AddNewRow(TransactionData data, DBDictionary table, string rowId)
        {
            var rows = data.Transaction.GetObject(table.GetAt(Rows), OpenMode.ForWrite) as DBDictionary;
            if (rows.Contains(rowId))
                throw new ArgumentException("Row already exists!");
            var order = data.Transaction.GetObject(rows.GetAt(RowsOrder), OpenMode.ForWrite) as Xrecord;
            // An Order record with no data starts a new buffer, so the first row gives a one-item
            // list.
            var data2 = order.Data;
            if (data2 == null)
            {
                data2 = new ResultBuffer();
            }
            data2.Add(new TypedValue((int)DxfCode.Text, rowId));

            var rowContainer = data.Transaction.CreateDBDictionary(rows, rowId);
            var rowText = data.Transaction.CreateXRecord(rowContainer, RowText);
            var rowLine = data.Transaction.CreateXRecord(rowContainer, RowLine);

            // The extended buffer is assigned back to Data so the Order record holds the new list.
            order.Data = data2;
        }


        /// <summary>
        /// Drops the given ids from Order, then erases each row's entities and removes its
        /// dictionary. Ids not in Rows are skipped in the second pass. A repeated id is handled
        /// once, because its entry is gone when it comes up again.
        /// </summary>
        public static void RemoveRows(TransactionData data, DBDictionary table, params string[] rowIds)
        {
            var rows = data.Transaction.GetObject(table.GetAt(Rows), OpenMode.ForWrite) as DBDictionary;
            var rowsOrder = data.Transaction.GetObject(rows.GetAt(RowsOrder), OpenMode.ForWrite) as Xrecord;
            // With no Order data the method returns before touching any row dictionary, even if
            // rows exist.
            if (rowsOrder.Data == null)
                return;
            HashSet<string> rowToRemove = new HashSet<string>(rowIds.Distinct().ToArray());

            var rowOrder = rowsOrder.Data.AsArray();
            List<TypedValue> rowOrderList = new List<TypedValue>();

            foreach (var item in rowOrder)
            {
                // Values are compared as strings; a non-text value becomes null and is kept unless
                // null is one of the ids.
                string itemText = item.Value as string;
                if (!rowToRemove.Contains(itemText))
                    rowOrderList.Add(item);
            }
            // Order is rewritten with the remaining ids in their original order.
            rowsOrder.Data = new ResultBuffer(rowOrderList.ToArray());

            foreach (var rowId in rowIds)
            {
                if (!rows.Contains(rowId))
                    continue;
                var row = data.Transaction.GetObject(rows.GetAt(rowId), OpenMode.ForWrite) as DBDictionary;
                var txts = (data.Transaction.GetObject(row.GetAt(RowText), OpenMode.ForWrite) as Xrecord);
                if (txts.Data != null)
                {
                    var texts = txts.Data.AsArray();
                    if (texts.Length != 0)
                    {

                        for (int i = 0; i < texts.Length; i++)
                        {
                            // Opening with openErased true lets already erased entities be
                            // fetched, and the IsErased check keeps them from being erased twice.
                            // Every id in the Text record is erased.
                            var item = data.Transaction.GetObject(texts[i].GetObjectId(data.Database), OpenMode.ForWrite, true) as Entity;
                            if (item != null && !item.IsErased)
                                item.Erase();
                        }
                    }
                }

                var txtLines = data.Transaction.GetObject(row.GetAt(RowLine), OpenMode.ForWrite) as Xrecord;
                if (txtLines.Data != null)
                {
                    var lines = txtLines.Data.AsArray();
                    if (lines.Length != 0)
                    {
                        // Only the first id in the Line record is erased.
                        var item = data.Transaction.GetObject(lines[0].GetObjectId(data.Database), OpenMode.ForWrite, true) as Entity;
                        if (item != null && !item.IsErased)
                            item.Erase();
                    }
                }
                // The row's dictionary entry is removed only after its entities are erased, since
                // their ids are read through it.
                rows.Remove(rowId);
            }
        }

        /// <summary>
        /// Returns row ids in display order from the Order record, or an empty list when it holds
        /// no data; each value is cast to string.
        /// </summary>
        public static List<string> GetAllRowIds(TransactionData data, DBDictionary table)
        {
            List<string> ids = new List<string>();
            var rows = data.Transaction.GetObject(table.GetAt(Rows), OpenMode.ForRead) as DBDictionary;
            var orderXRec = data.Transaction.GetObject(rows.GetAt(RowsOrder), OpenMode.ForRead) as Xrecord;

            if (orderXRec.Data != null)
                ids.AddRange(orderXRec.Data.AsArray().Select(x => (string)x.Value).ToArray());
            return ids;
        }


        /// <summary>
        /// Erases every entity recorded for the table: boundary, header, column headers, header
        /// line, sum row and the rows still stored. It then removes the table's entry. An unknown
        /// id or a missing Tables dictionary does nothing.
        /// </summary>
        public static void DeleteTable(TransactionData data, string tableId)
        {
            var tables = data.ToolbarEntry.OpenSubDictionary(data.Transaction, Tables);
            if (tables == null)
                return;
            if (!tables.IsWriteEnabled)
                tables.UpgradeOpen();
            // Tables is fetched again for write through the transaction, and this reference is
            // used for the rest of the method.
            tables = data.Transaction.GetObject(data.ToolbarEntry.GetAt(Tables), OpenMode.ForWrite) as DBDictionary;

            if (tables.Contains(tableId))
            {
                var table = data.Transaction.GetObject(tables.GetAt(tableId), OpenMode.ForWrite) as DBDictionary;
                var tableBoundaryXrec = data.Transaction.GetObject(table.GetAt(TableBoundary), OpenMode.ForWrite) as Xrecord;

                var data2 = tableBoundaryXrec.Data == null ? null : tableBoundaryXrec.Data.AsArray();
                if (data2 != null && data2.Length != 0)
                {
                    var boundaryID = data2[0].GetObjectId(data.Database);
                    var boundaryEnt = data.Transaction.GetObject(boundaryID, OpenMode.ForWrite, true) as Entity;
                    if (!boundaryEnt.IsErased)
                    {
                        boundaryEnt.Erase();
                    }
                }

                // The xrecords need only read access; the entities they name are opened for write
                // so they can be erased.
                var tableHeaderXrec = data.Transaction.GetObject(table.GetAt(TableHeader), OpenMode.ForRead) as Xrecord;
                data2 = tableHeaderXrec.Data == null ? null : tableHeaderXrec.Data.AsArray();
                if (data2 != null && data2.Length != 0)
                {
                    var tableHeaderID = data2[0].GetObjectId(data.Database);
                    var tableHeaderEnt = data.Transaction.GetObject(tableHeaderID, OpenMode.ForWrite, true) as Entity;
                    if (!tableHeaderEnt.IsErased)
                    {
                        tableHeaderEnt.Erase();
                    }
                }
                var columns = data.Transaction.GetObject(table.GetAt(TableColumns), OpenMode.ForRead) as DBDictionary;
                var columnNames = new List<string>();
                // The Header entry is handled like a column and comes first in the list, followed
                // by Column0, Column1, … up to the first missing name.
                columnNames.Add(HeaderColumn);
                ColumnIdGenerator gen = new ColumnIdGenerator();
                while (true)
                {
                    string column = gen.GetNextName();
                    if (columns.Contains(column))
                        columnNames.Add(column);
                    else
                        break;
                }
                for (int i = 0; i < columnNames.Count; i++)
                {
                    var colName = columnNames[i];
                    var col = data.Transaction.GetObject(columns.GetAt(colName), OpenMode.ForRead) as Xrecord;
                    data2 = col.Data == null ? null : col.Data.AsArray();
                    if (data2 != null && data2.Length != 0)
                    {
                        ObjectId colHeaderId = data2[0].GetObjectId(data.Database);

                        var colEnt = data.Transaction.GetObject(colHeaderId, OpenMode.ForWrite, true) as Entity;
                        if (!colEnt.IsErased)
                        {
                            colEnt.Erase();
                        }
                        // Value 3 holds a second entity id, erased for every entry but the last in
                        // the list. With Header, Column0 and Column1 it is erased for Header and
                        // Column0 only.
                        if (i < columnNames.Count - 1)
                        {
                            colHeaderId = data2[3].GetObjectId(data.Database);
                            colEnt = data.Transaction.GetObject(colHeaderId, OpenMode.ForWrite, true) as Entity;
                            if (!colEnt.IsErased)
                            {
                                colEnt.Erase();
                            }
                        }
                    }
                }

                var columnLine = data.Transaction.GetObject(columns.GetAt(HeaderLine), OpenMode.ForRead) as Xrecord;
                data2 = columnLine.Data == null ? null : columnLine.Data.AsArray();
                if (data2 != null && data2.Length != 0)
                {
                    var columnLineId = data2[0].GetObjectId(data.Database);
                    var columnLineEnt = data.Transaction.GetObject(columnLineId, OpenMode.ForWrite, true) as Entity;
                    if (!columnLineEnt.IsErased)
                    {
                        columnLineEnt.Erase();
                    }
                }
                if (table.Contains(SumRow))
                {
                    var sumRow = data.Transaction.GetObject(table.GetAt(SumRow), OpenMode.ForRead) as DBDictionary;
                    if (sumRow != null)
                    {
                        var sumRowText = data.Transaction.GetObject(sumRow.GetAt(SumRowText), OpenMode.ForRead) as Xrecord;
                        data2 = sumRowText.Data == null ? null : sumRowText.Data.AsArray();
                        if (data2 != null && data2.Length != 0)
                        {
                            // Every id in the sum row's Text record is erased, but only the first
                            // one in its Line record.
                            for (int i = 0; i < data2.Length; i++)
                            {
                                var txtEnt = data2[i].GetObjectId(data.Database);
                                var txt = data.Transaction.GetObject(txtEnt, OpenMode.ForWrite, true) as Entity;
                                if (!txt.IsErased)
                                    txt.Erase();
                            }
                        }

                        var sumRowLine = data.Transaction.GetObject(sumRow.GetAt(SumRowLine), OpenMode.ForRead) as Xrecord;
                        data2 = sumRowLine.Data == null ? null : sumRowLine.Data.AsArray();
                        if (data2 != null && data2.Length != 0)
                        {
                            var lineId = data2[0].GetObjectId(data.Database);
                            var line = data.Transaction.GetObject(lineId, OpenMode.ForWrite, true) as Entity;
                            if (!line.IsErased)
                                line.Erase();
                        }
                    }
                }
                // Rows go through RemoveRows while the table entry still exists, because
                // RemoveRows reads Rows through that dictionary. Only row ids listed in Order are
                // passed.
                RemoveRows(data, table, GetAllRowIds(data, table).ToArray());

                // Removing the entry frees the T_n name in Tables, so CreateAndInitializeTableId
                // can hand it out again.
                tables.Remove(tableId);
            }
        }


        #endregion
    }
}
