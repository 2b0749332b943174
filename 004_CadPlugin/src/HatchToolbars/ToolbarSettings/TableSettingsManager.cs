/*
 * Holds the current table settings in one static property, loaded on first use from the saved
 * columns and the sum row flag. SetNewSettings swaps the object in memory only and does not save
 * it.
 */
using CadPlugin.HatchToolbars.Data.TableDatas;
using CadPlugin.HatchToolbars.Persistence;
using System.Collections.Generic;

namespace CadPlugin.HatchToolbars.ToolbarSettings
{
    class TableSettingsManager
    {
        public static TableSettings TableSettings { get; private set; }


        public static void SetNewSettings(TableSettings set)
        {
            TableSettings = set;
        }

        static TableSettingsManager()
        {
            TableSettings = new TableSettings();
            List<TableColumn> columns = DataPersistence.LoadTableColumns();

            foreach (var column in columns)
                TableSettings.Columns.Add(column);

            TableSettings.ShowSumRow = DataPersistence.LoadShowTableSumRow();
        }
    }
}
