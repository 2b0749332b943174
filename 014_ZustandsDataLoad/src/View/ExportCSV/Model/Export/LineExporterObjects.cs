/*
 * Formats one sewage object as a single row with no trailing newline. The row holds the
 * designation, inspection date, Objektklasse, a fixed literal text and endgultige, joined by
 * ColumnDivider.
 */
using System.Text;
using ZustandsDataLoad.Model;

namespace ZustandsDataLoad.View.ExportCSV.Model.Export
{
    internal class LineExporterObjects : ILineExporter
    {
        public string ColumnDivider { get; }
        public LineExporterObjects(string columnDivider)
        {
            ColumnDivider = columnDivider;
        }

        public string GetLine(SewageObject so)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(so.Bezeichnung);
            sb.Append(ColumnDivider);
            // A missing inspection writes a single space; a missing Beurteilung leaves its two
            // fields empty.
            sb.Append(so.InspizierteAbwasser.OptischeInspektion?.InspektionsdatumFormatted ?? " ");
            sb.Append(ColumnDivider);
            sb.Append(so.Beurteilung?.Objektklasse.ToString() ?? "");
            sb.Append(ColumnDivider);
            sb.Append("<massgebender ch1 ch2>");
            sb.Append(ColumnDivider);
            sb.Append(so.Beurteilung?.endgultige.ToString() ?? "");

            return sb.ToString();
        }
    }
}
