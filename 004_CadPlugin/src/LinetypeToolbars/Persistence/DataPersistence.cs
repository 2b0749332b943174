/*
 * Reads and writes the linetype toolbar's user settings through the LinetypeToolbar.Default
 * settings object: the linetype data list, the single-linetype dialog's size and position, the
 * buttons panel state, the CSV folder, the prefix history, the chosen table columns and the
 * sum-row flag. Every Save method assigns one setting and then calls Save() at once, so each call
 * persists on its own rather than in a batch. Table columns are stored as TableColumnsProxy
 * records holding name, id and column type as an int, and are rebuilt into TableColumn objects on
 * load.
 */
using CadPlugin.LinetypeToolbars.Data.TableDatas;
using CadPlugin.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.LinetypeToolbars.Persistence
{
    internal class DataPersistence
    {
        public static void SaveLinetypeData(IEnumerable<SingleLinetypeData> data)
        {
            // ToList enumerates the incoming sequence once, so a lazy query is evaluated here
            // before being stored.
            LinetypeToolbar.Default.LinetypeDataCollection = data.ToList();
            LinetypeToolbar.Default.Save();
        }

        public static List<SingleLinetypeData> GetLinetypeData()
        {
            // Any exception while reading the stored collection is swallowed and reported as null,
            // so callers must handle a null list as well as an empty one.
            try
            {
                return LinetypeToolbar.Default.LinetypeDataCollection;
            }
            catch
            {
                return null;
            }
        }

        public static void SaveSingleLinetypeDialogHeight(int height)
        {
            LinetypeToolbar.Default.SingleLinetypeDialogHeight = height;
            LinetypeToolbar.Default.Save();
        }

        public static int GetSingleLinetypeDialogHeight()
        {
            return LinetypeToolbar.Default.SingleLinetypeDialogHeight;
        }

        public static void SaveSingleLinetypeDialogWidth(int width)
        {
            LinetypeToolbar.Default.SingleLinetypeDialogWidth = width;
            LinetypeToolbar.Default.Save();
        }

        public static int GetSingleLinetypeDialogWidth()
        {
            return LinetypeToolbar.Default.SingleLinetypeDialogWidth;
        }

        public static void SaveSingleLinetypeDialogPositionX(int positionX)
        {
            LinetypeToolbar.Default.SingleLinetypeDialogPositionX = positionX;
            LinetypeToolbar.Default.Save();
        }

        public static int GetSingleLinetypeDialogPositionX()
        {
            return LinetypeToolbar.Default.SingleLinetypeDialogPositionX;
        }

        public static void SaveSingleLinetypeDialogPositionY(int positionY)
        {
            LinetypeToolbar.Default.SingleLinetypeDialogPositionY = positionY;
            LinetypeToolbar.Default.Save();
        }

        public static int GetSingleLinetypeDialogPositionY()
        {
            return LinetypeToolbar.Default.SingleLinetypeDialogPositionY;
        }

        public static void SaveButtonsPanelCollapsed(bool collapsed)
        {
            LinetypeToolbar.Default.ButtonsPanelCollapsed = collapsed;
            LinetypeToolbar.Default.Save();
        }

        public static bool LoadButtonsPanelCollapsed()
        {
            return LinetypeToolbar.Default.ButtonsPanelCollapsed;
        }

        public static void SaveCsvLocation(string dir)
        {
            LinetypeToolbar.Default.CsvSaveFolder = dir;
            LinetypeToolbar.Default.Save();
        }

        public static string LoadCsvLocation()
        {
            return LinetypeToolbar.Default.CsvSaveFolder;
        }

        public static List<string> GetPrefixHistory()
        {
            var res = new List<string>();
            // A missing history yields an empty list rather than null; the entries go into a new
            // list, so callers may add or remove without touching the stored collection.
            if (LinetypeToolbar.Default.UserPrefixHistory != null)
            {
                foreach (var value in LinetypeToolbar.Default.UserPrefixHistory)
                    res.Add(value);
            }
            return res;
        }

        public static void SavePrefixHistory(IList<string> collection)
        {
            var coll = new System.Collections.Specialized.StringCollection();
            // Only the first 20 entries by index are kept, so callers wanting the newest ones kept
            // must put them first; with 25 entries, indices 0 to 19 are stored.
            var max = collection.Count;
            if (max > 20) max = 20; //take first 20 items only
            for (int i = 0; i < max; i++) coll.Add(collection[i]);

            LinetypeToolbar.Default.UserPrefixHistory = coll;
            LinetypeToolbar.Default.Save();
        }

        public static void SaveTableColumns(IEnumerable<TableColumn> columns)
        {
            // The ColumnType value is stored as its int and cast back to ColumnType in
            // LoadTableColumns.
            var coll = columns.Select(x => new TableColumnsProxy { Name = x.Name, Id = x.ColumnId, Type = (int)x.Column }).ToList();

            LinetypeToolbar.Default.SelectedColumn = coll;
            LinetypeToolbar.Default.Save();
        }

        public static List<TableColumn> LoadTableColumns()
        {
            // With nothing stored, an empty list is returned instead of null.
            if (LinetypeToolbar.Default.SelectedColumn == null) return new List<TableColumn>();

            return LinetypeToolbar.Default.SelectedColumn.Select(x => new TableColumn(x.Id, (ColumnType)x.Type, x.Name)).ToList();
        }

        public static void SaveShowTableSumRow(bool sumRow)
        {
            LinetypeToolbar.Default.ShowTableSumRow = sumRow;
            LinetypeToolbar.Default.Save();
        }

        public static bool LoadShowTableSumRow()
        {
            return LinetypeToolbar.Default.ShowTableSumRow;
        }
    }

    /// <summary>
    /// Mirrors one TableColumn with plain settable properties so the settings store can persist it.
    /// </summary>
    [Serializable]
    public class TableColumnsProxy
    {
        public string Name
        { get; set; }

        public string Id
        { get; set; }

        public int Type
        { get; set; }
    }
}
