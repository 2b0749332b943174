namespace Inventory.Model.ColumnsGroups
{
    /// <summary>
    /// Forwards loading and saving to GroupsXML and logs the section as "section\subsection".
    /// </summary>
    class GroupsPersistence
    {
        /// <summary>
        /// This method loads ColumnGroups from persistant storage.
        /// </summary>
        public static void LoadFor(ColumnGroupCollection collection, string section, string subsection = null)
        {
            GroupsXML.Load(collection, section, subsection);
            MyLog.MyTraceSource.Information("Loaded groups for section:\"" + section + "\\" + subsection + "\"");
        }

        /// <summary>
        /// Inserts or replaces the section mgr.SectionName with the groups of mgr.
        /// </summary>
        public static void Save(ColumnGroupsManager mgr)
        {
            // Logs the word "Loaded" although this is the save path.
            MyLog.MyTraceSource.Information("Loaded groups for section:\"" + mgr.SectionName + "\\" + mgr.SubSectionName + "\"");
            GroupsXML.Save(mgr);
        }
    }
}
