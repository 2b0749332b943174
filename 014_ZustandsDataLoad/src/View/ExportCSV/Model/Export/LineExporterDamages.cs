/*
 * Turns one sewage object into one CSV row for every damage at every station. Each row holds the
 * designation, inspection date, station distance, the three classification values and KlassSKe. An
 * object with no stations or no damages yields an empty string.
 */
using System.Text;
using ZustandsDataLoad.Model;

namespace ZustandsDataLoad.View.ExportCSV.Model.Export
{
    internal class LineExporterDamages : ILineExporter
    {
        public string ColumnDivider { get; }
        public LineExporterDamages(string columnDivider)
        {
            ColumnDivider = columnDivider;
        }
        
        public string GetLine(SewageObject so)
        {
            StringBuilder sb = new StringBuilder();

            foreach(var s in so.Stations)
            {
                foreach(var d in s.Damages)
                {
                    sb.Append(so.Bezeichnung);
                    sb.Append(ColumnDivider);
                    // A missing optical inspection writes a single space, while a missing
                    // classification below writes empty fields.
                    sb.Append(so.InspizierteAbwasser.OptischeInspektion?.InspektionsdatumFormatted ?? " ");
                    sb.Append(ColumnDivider);
                    sb.Append(s.Distance);
                    sb.Append(ColumnDivider);
                    sb.Append(d.Klassifizierung?.Dichteit.ToString() ?? "");
                    sb.Append(ColumnDivider);
                    sb.Append(d.Klassifizierung?.Standsicherheit.ToString() ?? "");
                    sb.Append(ColumnDivider);
                    sb.Append(d.Klassifizierung?.Betriebssicherheit.ToString() ?? "");
                    sb.Append(ColumnDivider);
                    sb.Append(d.KlassSKe.ToString());
                    // Every damage row ends with a newline, including the last one.
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }
    }
}
