/*
 * Holds one shared set of year and month filters plus an in-progress flag. A null or empty year or
 * month set means that part does not restrict anything.
 */
using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using System.Linq;
using System;

namespace Inventory.View.StatusDataControl {
    public class StatusFilter {

        public static StatusFilter Instance {
            // Created lazily on first access and shared from then on.
            get { if (__this == null) __this = new StatusFilter(); return __this; }
        }

        private static StatusFilter __this;

        public System.Collections.Generic.IEnumerable<int> Years { get; private set; }
        public System.Collections.Generic.IEnumerable<int> Months { get; private set; }
        public bool ShowInProgressOnly { get; set; } = false;

        /// <summary>
        /// With Years set to {2019, 2020}, 2018 is excluded; after SetAllYears any year passes.
        /// </summary>
        public bool IsYearIncluded(int year) {
            if (Years == null || Years.Count() == 0) return true;
            else return Years.Contains(year);
        }

        public bool IsMonthIncluded(int month) {
            if (Months == null || Months.Count() == 0) return true;
            else return Months.Contains(month);
        }

        /// <summary>
        /// Both SetAllYears and SetAllMonths assign the same static empty list, which the checks
        /// treat as "all".
        /// </summary>
        public void SetAllYears() => Years = emptyList; static System.Collections.Generic.List<int> emptyList = new System.Collections.Generic.List<int>();
        public void SetAllMonths() => Months = emptyList;
        public void SetYears(params int[] years) => Years = years.ToList();
        public void SetMonths(params int[] months) => Months = months.ToList();

    }
}
