/*
 * Holds the state that the view edits and the exporter reads: the pipe/shaft pairs and the
 * grouping, which defaults to Name.
 */
using System.Collections.Generic;
using ZustandsDataLoad.Model;
using Isybau2015.Isybau2015.ReferenceTableEnums;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using ZustandsDataLoad.View.ExportCSV.Model.Export;

namespace ZustandsDataLoad.View.ExportCSV.ViewModel
{
    internal class DisplayData
    {
        public List<SinglePair> AllObjects { get; private set; } = new();

        public ObjectGrouping Grouping { get; set; } = ObjectGrouping.Name;
    }
}
