using ZustandsDataLoad.Model;
using ZustandsDataLoad.View.ExportCSV.ViewModel;

namespace ZustandsDataLoad.View.ExportCSV.Model.Export
{
    /// <summary> Writes the chosen objects of the export view to a file. </summary>
    internal interface IExport
    {
        void PerformExportDamages(string fileName, DisplayData data);
        void PerformExportObjects(string fileName, DisplayData data);
    }

    /// <summary> The text of one object in the export file. </summary>
    internal interface ILineExporter
    {
        string GetLine(SewageObject so);
    }

    /// <summary> Order of the exported objects: pairs by row (name) or all pipes, then all shafts. </summary>
    internal enum ObjectGrouping { Name, Type }
}
