using Inventory.View.GlobalFilter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Inventory.Filters
{
    /// <summary>
    /// Filter manager.
    /// </summary>
    public class DataFilter
    {
        #region singleton
        /// <summary>
        /// Created lazily; Clear sets it back to null so the next Instance access builds a fresh
        /// filter with default values.
        /// </summary>
        private static DataFilter _this;
        /// <summary>
        /// Singleton instance of data filter
        /// </summary>
        public static DataFilter Instance
        {
            get
            {
                if (_this == null)
                    _this = new DataFilter();
                return _this;
            }
        }
        #endregion

        /// <summary>
        /// Null until Initialize is called; every change method refreshes the view by default, so
        /// Initialize must run before any of them.
        /// </summary>
        private GlobalFilterView view;

        /// <summary>
        /// All subtypes are included flag (-1)
        /// </summary>
        public static readonly int AllSubtypesIncluded = -1;

        /// <summary>
        /// Main object type - may be pipe or shaft
        /// </summary>
        public MainObjects CurrentMainObject { get; private set; }
        /// <summary>
        /// Subtype of one main object. May be all subtypes or a subtype of pipe or shaft. May not exceed main object values range.
        /// </summary>
        public int Subtype { get; private set; }

        /// <summary>
        /// An empty list means no town filtering: every town is included.
        /// </summary>
        private List<string> __selectedTownParts = new List<string>();
        /// <summary>
        /// Selected list of town parts
        /// </summary>
        public IEnumerable<string> SelectedTownParts { get => __selectedTownParts; }

        /// <summary>
        /// An empty list means no street filtering: every street is included.
        /// </summary>
        private List<string> __selectedStreets = new List<string>();
        /// <summary>
        /// Selected list of streets
        /// </summary>
        public IEnumerable<string> SelectedStreets { get => __selectedStreets; }


        /// <summary>
        /// Default state is pipes with all subtypes and no town or street restriction.
        /// </summary>
        private DataFilter()
        {
            CurrentMainObject = MainObjects.PIPE;
            Subtype = AllSubtypesIncluded;
        }

        /// <summary>
        /// Initialization function populating data and attaching events from user controls.
        /// </summary>
        /// <param name="view">Global view displaying gird objects</param>
        public void Initialize(GlobalFilterView view)
        {
            // Keeps the view so user changes made in it can be read back in View_UserChange.
            this.view = view;
            view.UserChange += View_UserChange;
        }

        /// <summary>
        /// Clears the filter and all connections.
        /// </summary>
        public static void Clear()
        {
            if (_this != null)
            {
                // Dropping subscribers and the instance means old handlers never fire for a filter
                // created later.
                _this.FilterChanged = null;
                _this = null;
            }
        }




        #region filter manipulation
        /// <summary>
        /// Set main object only
        /// </summary>
        /// <param name="main"></param>
        public void SetType(MainObjects main)
        {
            // Changing the main type always resets the subtype to all, since a subtype of the old
            // type would fall outside the new type's range.
            setType(main, AllSubtypesIncluded);
            OnFilterChanged();
        }

        /// <summary>
        /// Set main object to pipes, and specifi subtype
        /// </summary>
        /// <param name="pipe">subtype of pipe to include into the selection</param>
        public void SetPipes(PipeSubtypes pipe)
        {
            // The subtype is stored as the enum's integer value; IsSubtypeIncluded compares
            // against the same cast.
            setType(MainObjects.PIPE, (int)pipe);
            OnFilterChanged();
        }

        /// <summary>
        /// Set main objet to shafts with specific subtype to be incuded into the selection
        /// </summary>
        /// <param name="shaft">subtype o shaft to be included into the selection</param>
        public void SetShafts(ShaftSubtypes shaft)
        {
            setType(MainObjects.SHAFT, (int)shaft);
            OnFilterChanged();
        }


        /// <summary>
        /// Also raises FilterChanged, so the public setters that call it notify subscribers twice
        /// for one change.
        /// </summary>
        private void setType(MainObjects main, int subtype)
        {
            CurrentMainObject = main;
            Subtype = subtype;

            OnFilterChanged();
        }

        // following functions manipulate filter options.
        // in all cases, first the manipulation functions are used, that update local filter instance
        //      second the OnFilterChanged function is called that refreshes all controls and notifies subscribers for added data
        // this function takes a parameter, that determines if controls should be updated
        // if we update filter from controls (event user change handler) we do not wish to update them (recursion loop)
        // in other case, we wish to update controls

        /// <summary>
        /// Adds a town part.
        /// </summary>
        /// <param name="town">Name of town part to add.</param>
        public void AddTownPart(string town)
        {
            // Does it contain the town already - multiselect may causse this, and some loss of performance
            if (!__selectedTownParts.Contains(town))
                __selectedTownParts.Add(town);
            // Raised even when the town was already present, so subscribers refresh on duplicate
            // adds too.
            OnFilterChanged();
        }

        /// <summary>
        /// Removes town part.
        /// </summary>
        /// <param name="town"></param>
        public void RemoveTownPart(string town)
        {
            // Removing the last town empties the list, which means all towns are included again,
            // not none.
            __selectedTownParts.Remove(town);
            OnFilterChanged();
        }

        /// <summary>
        /// Add new street to be displayed
        /// </summary>
        /// <param name="street">name of street</param>
        public void AddStreet(string street)
        {
            if (!__selectedStreets.Contains(street))
                __selectedStreets.Add(street);
            OnFilterChanged();
        }

        /// <summary>
        /// Remove street from displayed 
        /// </summary>
        /// <param name="street"></param>
        public void RemoveStreet(string street)
        {
            // Removing the last street empties the list, which means all streets are included
            // again.
            __selectedStreets.Remove(street);
            OnFilterChanged();
        }

        /// <summary>
        /// Reset to default state if town parts filter
        /// </summary>
        public void SetAllTownParts()
        {
            // Clearing the list is how "all town parts" is expressed; IsTownIncluded treats an
            // empty list as no restriction.
            __selectedTownParts.Clear();
            OnFilterChanged();
        }

        /// <summary>
        /// Reset to default state of street filter
        /// </summary>
        public void SetAllStreets()
        {
            __selectedStreets.Clear();
            OnFilterChanged();
        }

        /// <summary>
        /// Set one or more town parts as only to be displayd
        /// </summary>
        /// <param name="towns">town parts to be displayed</param>
        public void SetTownParts(params string[] towns)
        {
            // Duplicates in the input are kept as given, unlike AddTownPart which skips
            // duplicates.
            __selectedTownParts.Clear();
            __selectedTownParts.AddRange(towns.ToArray());
            OnFilterChanged();
        }

        /// <summary>
        /// Set oen or more street to be inculded into the displayed selection
        /// </summary>
        /// <param name="streets">streets to be displayed</param>
        public void SetStreets(params string[] streets)
        {
            // Duplicates in the input are kept as given; calling with no arguments means all
            // streets.
            __selectedStreets.Clear();
            __selectedStreets.AddRange(streets.ToArray());
            OnFilterChanged();
        }

        #endregion


        #region Is Included

        /// <summary>
        /// Is then specific type included in the selection
        /// </summary>
        /// <param name="type">main object type (pipe, shaft)</param>
        /// <returns></returns>
        public bool IsTypeIncluded(int type)
        {
            // Compares against the enum's integer value of the main object.
            return type == (int)CurrentMainObject;
        }

        /// <summary>
        /// Is subtype included if we have a subtype that is not within range of that main object.
        /// </summary>
        /// <param name="t">Subtype value</param>
        /// <returns>True if this main subtype is included in the selection</returns>
        public bool IsSubtypeIncluded(int t)
        {
            // -1 matches any subtype; this overload does not check the main type.
            if (Subtype == AllSubtypesIncluded)
                return true;
            return Subtype == t;
        }
        /// <summary>
        /// Is subtype included if if we have the pipe main object selceted.
        /// </summary>
        /// <param name="pipe">pipe subtype</param>
        /// <returns>True if this pipe we have as a parameter is included in the selection</returns>
        public bool IsSubtypeIncluded(PipeSubtypes pipe)
        {
            // A pipe subtype never matches while shafts are selected, even when all subtypes are
            // included.
            if (CurrentMainObject != MainObjects.PIPE)
                return false;
            if (Subtype == AllSubtypesIncluded)
                return true;
            return Subtype == (int)pipe;
        }
        /// <summary>
        /// Is subtype included if if we have the shaft main object selceted.
        /// </summary>
        /// <param name="shaft">shaft subtype</param>
        /// <returns>True if this shaft we have as a parameter is included in the selection</returns>
        public bool IsSubtypeIncluded(ShaftSubtypes shaft)
        {
            // A shaft subtype never matches while pipes are selected.
            if (CurrentMainObject != MainObjects.SHAFT)
                return false;
            if (Subtype == AllSubtypesIncluded)
                return true;
            return Subtype == (int)shaft;
        }
        /// <summary>
        /// Is Town Part included
        /// </summary>
        /// <param name="town">Town part to be used for the selection</param>
        /// <returns>True if this town is included in the selection</returns>
        public bool IsTownIncluded(string town)
        {
            // No towns selected means no town filter, so every town, including null, passes.
            if (__selectedTownParts.Count == 0)
                return true;
            return SelectedTownParts.Contains(town);
        }
        /// <summary>
        /// Is street included
        /// </summary>
        /// <param name="street">Street to be used for the selection</param>
        /// <returns>True if this street is included in the selection</returns>
        public bool IsStreetIncluded(string street)
        {
            // No streets selected means no street filter, so every street passes.
            if (__selectedStreets.Count == 0)
                return true;
            return SelectedStreets.Contains(street);
        }
        #endregion

        /// <summary>
        /// Action to be called if filtering options were changed
        /// </summary>
        public event Action FilterChanged;

        /// <summary>
        /// The default refreshes the view; View_UserChange passes false because the change came
        /// from the view, and refreshing it again would loop back.
        /// </summary>
        private void OnFilterChanged(bool updateGlobalFilter = true)
        {
            // Refresh objects filter changes
            if (updateGlobalFilter)
                view.RefreshSelection();

            // Update all subscribers
            FilterChanged?.Invoke();
        }
        /// <summary>
        /// Replaces the whole filter with the view's current state; towns and streets not in the
        /// view are discarded.
        /// </summary>
        private void View_UserChange()
        {
            // This is a main searching event, that must be called only when user selection was really changed 
            // user may aslo choose cancel - on which no action must be performed
            var newData = view.CurrentData;

            // update local filter with selected data
            CurrentMainObject = newData.Type;
            // The subtype is copied without checking it against the main type's range.
            Subtype = newData.Subtype;

            // reset current filter values
            __selectedTownParts.Clear();
            // Both lists are cleared before the new values are added, so the result mirrors the
            // view exactly.
            __selectedStreets.Clear();

            // if selected count is zero, it means no filtering is done on that parameter
            if (newData.Towns.Count != 0)
                __selectedTownParts.AddRange(newData.Towns.ToArray());
            // Copying zero items would give the same empty list; the check only skips the copy.
            if (newData.Streets.Count != 0)
                __selectedStreets.AddRange(newData.Streets.ToArray());

            // Finishing setup for new filtering options
            OnFilterChanged(false);
        }


        /// <summary>
        /// Refresh the current object filtering options each time data is changed
        /// </summary>
        public void Refresh()
        {
            // updates the entity structure of global grid
            view.IsybauStructureUpdate(Manager.Instance.IsybauManager.Identifikation);
            // applies selections
            View_UserChange();
        }
        
    }
}
