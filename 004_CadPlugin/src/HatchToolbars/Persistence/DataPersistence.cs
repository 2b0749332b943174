/*
 * Static accessors read and write the hatch toolbar's user settings through HatchToolbar.Default.
 * Every save method assigns one setting and calls Save right away, so each change is written on
 * its own. The dialog size, position and flag readers return the stored value as it is. The list
 * readers turn a missing collection into an empty list, while the hatch data reader can return
 * null. Table columns go through TableColumnsProxy for storage.
 */
using CadPlugin.HatchToolbars.Data.TableDatas;
using CadPlugin.Properties;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Serialization;

namespace CadPlugin.HatchToolbars.Persistence
{
    class DataPersistence
    {
        public static void SaveHatchData(IEnumerable<SingleHatchData> data)
        {
            HatchToolbar.Default.HatchDataCollection = data.ToList();
            HatchToolbar.Default.Save();
        }

        public static List<SingleHatchData> GetHatchData()
        {
            // Any exception while reading the stored hatch list becomes a null result, so callers
            // must handle null as well as an empty list.
            try
            {
                return HatchToolbar.Default.HatchDataCollection;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void SaveSingleHatchDialogHeight(int height)
        {
            HatchToolbar.Default.SingleHatchDialogHeight = height;
            HatchToolbar.Default.Save();
        }

        public static int GetSingleHatchDialogHeight()
        {
            return HatchToolbar.Default.SingleHatchDialogHeight;
        }

        public static void SaveSingleHatchDialogWidth(int width)
        {
            HatchToolbar.Default.SingleHatchDialogWidth = width;
            HatchToolbar.Default.Save();
        }

        public static int GetSingleHatchDialogWidth()
        {
            return HatchToolbar.Default.SingleHatchDialogWidth;
        }

        public static void SaveSingleHatchDialogPositionX(int positionX)
        {
            HatchToolbar.Default.SingleHatchDialogPositionX = positionX;
            HatchToolbar.Default.Save();
        }

        public static int GetSingleHatchDialogPositionX()
        {
            return HatchToolbar.Default.SingleHatchDialogPositionX;
        }

        public static void SaveSingleHatchDialogPositionY(int positionY)
        {
            HatchToolbar.Default.SingleHatchDialogPositionY = positionY;
            HatchToolbar.Default.Save();
        }

        public static int GetSingleHatchDialogPositionY()
        {
            return HatchToolbar.Default.SingleHatchDialogPositionY;
        }

        public static void SaveButtonsPanelCollapsed(bool collapsed)
        {
            HatchToolbar.Default.ButtonsPanelCollapsed = collapsed;
            HatchToolbar.Default.Save();
        }

        public static bool LoadButtonsPanelCollapsed()
        {
            return HatchToolbar.Default.ButtonsPanelCollapsed;
        }

        public static void SaveCsvLocation(string dir)
        {
            HatchToolbar.Default.CsvSaveFolder = dir;
            HatchToolbar.Default.Save();
        }

        public static string LoadCsvLocation()
        {
            return HatchToolbar.Default.CsvSaveFolder;
        }

        public static List<string> GetPrefixHistory()
        {
            // Copies the stored StringCollection into a new list, and an unset history gives an
            // empty list instead of null.
            var returnList = new List<string>();
            if (HatchToolbar.Default.UserPrefixHistory == null)
                return returnList;

            foreach (var item in HatchToolbar.Default.UserPrefixHistory)
            {
                returnList.Add(item);
            }
            return returnList;
        }

        public static void SavePrefixHistory(IList<string> collection)
        {
            var strings = new StringCollection();
            int length = collection.Count;
            // Only the first 20 entries are kept, so with 25 entries the items at 20 to 24 are
            // dropped. The order the caller passes in decides which entries survive.
            if (length > 20)
                length = 20;

            for (int i = 0; i < length; i++)
                strings.Add(collection[i]);

            // A fresh collection replaces the stored history entirely rather than being merged
            // into it.
            HatchToolbar.Default.UserPrefixHistory = strings;
            HatchToolbar.Default.Save();
        }

        public static void SaveTableColumns(IEnumerable<CadPlugin.HatchToolbars.Data.TableDatas.TableColumn> columns)
        {
            // The ColumnType value is stored as its integer, next to the column's name and id.
            var proxyList = columns.Select(x => new TableColumnsProxy { Name = x.Name, Id = x.ColumnId, Type = (int)x.Column }).ToList();

            HatchToolbar.Default.SelectedColumn = proxyList;
            HatchToolbar.Default.Save();

        }

        public static List<CadPlugin.HatchToolbars.Data.TableDatas.TableColumn> LoadTableColumns()
        {
            // An unset column setting yields an empty list, so callers can iterate without a null
            // check.
            if (HatchToolbar.Default.SelectedColumn == null)
                return new List<CadPlugin.HatchToolbars.Data.TableDatas.TableColumn>();

            // Rebuilds the columns in their stored order and casts the saved integer back to
            // ColumnType.
            return HatchToolbar.Default.SelectedColumn.Select(x => new Data.TableDatas.TableColumn(x.Id, (ColumnType)x.Type, x.Name)).ToList();
        }

        public static void SaveShowTableSumRow(bool sumRow)
        {
            HatchToolbar.Default.ShowTableSumRow = sumRow;
            HatchToolbar.Default.Save();
        }

        public static bool LoadShowTableSumRow()
        {
            return HatchToolbar.Default.ShowTableSumRow;
        }
    }

    /// <summary>
    /// Stored form of one table column. Id carries the column id and Type carries the ColumnType as
    /// an integer.
    /// </summary>
    [Serializable]
    public class TableColumnsProxy
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public int Type { get; set; }
    }
}
