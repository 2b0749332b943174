/*
 * Keeps the named column groups of one grid section and tracks which group is current. New groups
 * are built from the default column order and fixed column list, so InitializeDefaulOrder must run
 * before either AddGroup overload. Group names are unique: both AddGroup overloads throw
 * DuplicateElementException for a name already present. Lookups by name use exact, case-sensitive
 * comparison and take the first match.
 */
using System.Collections.Generic;
using System.Linq;



namespace Inventory.Model.ColumnsGroups
{
    class ColumnGroupCollection
    {
        public IEnumerable<ColumnGroup> Groups { get { return ColumnGroups; } }
        private List<ColumnGroup> ColumnGroups { get; set; } = new List<ColumnGroup>();
        public ColumnGroup CurrentGroup { get; private set; }
        public IEnumerable<string> DefaultColumnOrder = null;      // list of column names to be displayed on the first time
        public IEnumerable<string> FixedColumns = null;

        public void SetCurrentGroup(string name)
        {
            // GetGroup returns null for an unknown name, so CurrentGroup can become null here.
            CurrentGroup = GetGroup(name);
        }

        public void InitializeDefaulOrder(IEnumerable<string> columns, IEnumerable<string> fixedColumns)
        {
            // ToList takes a snapshot, so later changes to the caller's sequence do not affect
            // groups created afterwards; FixedColumns is kept as passed.
            DefaultColumnOrder = columns.ToList();
            FixedColumns = fixedColumns;
        }


        /// <summary>
        /// Adds a new group with default column order to the collection
        /// </summary>
        public void AddGroup(string name)
        {
            if (IsNameAvailable(name) == false)
                throw new MyExceptions.DuplicateElementException("Group with name " + name + " already exists!");

            var newGroup = new ColumnGroup() { Name = name };
            // Initialize marks every column displayed and not fixed; if DefaultColumnOrder is
            // still null, enumerating it throws.
            newGroup.Initialize(DefaultColumnOrder);
            if (FixedColumns != null && FixedColumns.Any())
                newGroup.SetFixedColumn(FixedColumns);

            ColumnGroups.Add(newGroup);
        }


        /// <summary>
        /// Adds a prepared ColumnGroup object to the ColumnGroup list.
        /// </summary>
        public void AddGroup(ColumnGroup group)
        {
            // The prepared group already carries its columns, but this check still forces
            // InitializeDefaulOrder to run first, which is why GroupsXML.Load only works after it.
            if (DefaultColumnOrder == null)
                throw new MyExceptions.GeneralException("Default column order must be set before adding a group!");

            if (IsNameAvailable(group.Name) == false)
                throw new MyExceptions.DuplicateElementException("Group with name " + group.Name + " already exists!");

            ColumnGroups.Add(group);
        }

        public void RemoveGroup(string name)
        {
            // An unknown name is ignored without error.
            if (IsNameAvailable(name) == false)
            {
                var groupToRemove = ColumnGroups.FirstOrDefault(x => x.Name == name);
                if (groupToRemove != null)
                    ColumnGroups.Remove(groupToRemove);
            }
        }

        public void RemoveGroup(ColumnGroup group)
        {
            // Removes by reference; CurrentGroup is not reset here and can still refer to the
            // removed group.
            ColumnGroups.Remove(group);
        }

        public ColumnGroup GetGroup(string groupName)
        {
            return ColumnGroups.FirstOrDefault(x => x.Name == groupName);
        }

        public bool IsNameAvailable(string name)
        {
            // True means no group uses the name yet.
            return ColumnGroups.Where(x => x.Name == name).FirstOrDefault() == null;
        }

        public IEnumerable<string> GetGroupNames()
        {
            // ToList returns a copy, so callers can add or remove groups while iterating the
            // names.
            return ColumnGroups.Select(x => x.Name).ToList();
        }
    }
}
