/*
 * Builds the column group collection for one section and optional subsection and fills it from
 * storage through GroupsPersistence. It guarantees at least one group and a current group, then
 * exposes the current group's fixed, visible and hidden column names. Load must run before any
 * other member, because ColumnGroups is created there; Save writes the whole manager back.
 */
using System.Collections.Generic;
using System.Linq;



namespace Inventory.Model.ColumnsGroups
{
    class ColumnGroupsManager
    {
        public string SectionName { get; set; }
        public string SubSectionName { get; set; } = null;
        public ColumnGroupCollection ColumnGroups;
        public ColumnGroup CurrentGroup { get { return ColumnGroups.CurrentGroup; } }

        public void Load(IEnumerable<string> allColumns, IEnumerable<string> fixedColumns, string section, string subsection = null)
        {
            SectionName = section;
            SubSectionName = subsection;
            ColumnGroups = new ColumnGroupCollection();
            ColumnGroups.InitializeDefaulOrder(allColumns, fixedColumns);
            // Load errors are logged inside GroupsXML.Load and not rethrown, so a missing or
            // unreadable file simply leaves the collection empty.
            GroupsPersistence.LoadFor(ColumnGroups, section, subsection);

            // If the is an empty collection loaded, create an empty groub shown as default.
            if (ColumnGroups.Groups.Any() == false)
            {
                // The fallback group keeps ColumnGroup's default name "[default]" and shows every
                // column.
                var newGroup = new ColumnGroup();
                newGroup.Initialize(allColumns);
                if (fixedColumns != null && fixedColumns.Any())
                    newGroup.SetFixedColumn(fixedColumns);
                ColumnGroups.AddGroup(newGroup);
            }

            // At least one group exists at this point, so after this line CurrentGroup is
            // non-null.
            if (CurrentGroup == null)
                ColumnGroups.SetCurrentGroup(ColumnGroups.Groups.First().Name);
        }

        public void Save()
        {
            GroupsPersistence.Save(this);
        }

        public IEnumerable<string> FixedColumnNames()
        {
            // Names come in the current group's column order; the query is lazy, so it reads the
            // flags when enumerated.
            return CurrentGroup.Columns.Where(x => x.IsFixed).Select(x => x.Name);
        }

        public IEnumerable<string> VisibleColumnNames()
        {
            return CurrentGroup.Columns.Where(x => x.Displayed).Select(x => x.Name);
        }

        public IEnumerable<string> InvisibleColumnNames()
        {
            return CurrentGroup.Columns.Where(x => !x.Displayed).Select(x => x.Name);
        }

    }
}
