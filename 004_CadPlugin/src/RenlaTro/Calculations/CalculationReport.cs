/*
 * Collects the outcome of a recalculation per element, listing the properties that changed. A
 * report has errors as soon as any element's item has IsError set.
 */
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.RenlaTro.Calculations
{
    public class CalculationElementReport
    {
        public int ElementId { get; set; }

        public bool IsElementChanged { get; set; }

        public List<ReportItem> ChangedProperties { get; } = new List<ReportItem>();

        /// <summary>
        /// Matches PropertyName exactly and returns false for an empty list.
        /// </summary>
        public bool IsPropertyChanged(string property)
        {
            return ChangedProperties.FirstOrDefault(x => x.PropertyName == property) != null;
        }

        public bool ContainErrors()
        {
            return ChangedProperties.Where(x => x.IsError).Any();
        }
    }

    public class CalculationReport
    {
        public List<CalculationElementReport> Reports { get; } = new List<CalculationElementReport>();

        public bool ErrorsFound()
        {
            return Reports.Where(x => x.ContainErrors()).Any();
        }

    }
}
