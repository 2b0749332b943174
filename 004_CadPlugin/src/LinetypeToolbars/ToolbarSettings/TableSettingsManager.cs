/*
 * Holds one static table settings object, first filled from persisted columns and the sum-row
 * flag, which callers can replace wholesale.
 */
using CadPlugin.LinetypeToolbars.Data.TableDatas;
using CadPlugin.LinetypeToolbars.Persistence;
using System.Collections.Generic;

namespace CadPlugin.LinetypeToolbars.ToolbarSettings
{
    class TableSettingsManager
    {
        public static TableSettings TableSettings { get; private set; }

        public static void SetNewSettings(TableSettings set)
        {
            TableSettings = set;
        }

        /// <summary>
        /// Runs once before the class is first used; columns are added in the order the persistence
        /// layer returns them.
        /// </summary>
        static TableSettingsManager()
        {
            TableSettings = new TableSettings();
            List<TableColumn> columns = DataPersistence.LoadTableColumns();
            foreach (var item in columns)
                TableSettings.Columns.Add(item);

            TableSettings.ShowSumRow = DataPersistence.LoadShowTableSumRow();
        }
    }
}
