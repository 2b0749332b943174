/*
 * Writes the selected sewage objects of a DisplayData to a file, using an ILineExporter to format
 * each object. Both public methods pick a line format, open a StreamWriter on the file name, and
 * hand off to performExport. That method orders the objects by the chosen grouping and writes the
 * text in batches. The writer is disposed when the public method returns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ZustandsDataLoad.Model;
using ZustandsDataLoad.View.ExportCSV.ViewModel;

namespace ZustandsDataLoad.View.ExportCSV.Model.Export
{
    internal class ExportCSV : IExport
    {
        public string Separator { get; private set; }
        /// <summary>
        /// The separator defaults to a comma and is passed unchanged to each line exporter.
        /// </summary>
        public ExportCSV(string s = ",")
        {
            Separator = s;
        }
        public void PerformExportDamages(string fileName, DisplayData data)
        {   
            ILineExporter exporter = new LineExporterDamages(Separator);

            using StreamWriter writer = new StreamWriter(fileName);

            performExport(data, exporter, writer);
        }

        public void PerformExportObjects(string fileName, DisplayData data)
        {
            ILineExporter exporter = new LineExporterObjects(Separator);

            using StreamWriter writer = new StreamWriter(fileName);

            performExport(data, exporter, writer);
        }

        private void performExport(DisplayData data, ILineExporter exporter, StreamWriter writer)
        {
            // The capacity of 1.5 times the number of pairs is only an estimate, since each pair
            // can add up to two objects.
            List<SewageObject> exportObjects = new List<SewageObject>((int)(data.AllObjects.Count * 1.5));

            // Name keeps row order and takes the pipe, then the shaft, of each pair; Type takes
            // all pipes first and then all shafts. For (P1,S1),(P2,S2), Name gives P1,S1,P2,S2 and
            // Type gives P1,P2,S1,S2. Any other grouping value collects nothing.
            switch(data.Grouping)
            {
                case ObjectGrouping.Name:
                    foreach(var p in data.AllObjects)
                    {
                        if (p.Pipe?.Object != null && p.Pipe.Export) exportObjects.Add(p.Pipe.Object);
                        if (p.Shaft?.Object != null && p.Shaft.Export) exportObjects.Add(p.Shaft.Object);
                    }
                    break;

                case ObjectGrouping.Type:
                    exportObjects.AddRange(data.AllObjects.Where(x => x.Pipe?.Object != null && x.Pipe.Export).Select(x => x.Pipe.Object));
                    exportObjects.AddRange(data.AllObjects.Where(x => x.Shaft?.Object != null && x.Shaft.Export).Select(x => x.Shaft.Object));
                    break;
            }

            int counter = 0;

            StringBuilder sb = new StringBuilder();

            foreach (var so in exportObjects)
            {
                //
                // Jedes Objekt exportieren
                //
                var exportLine = exporter.GetLine(so);
                sb.AppendLine(exportLine);
                counter++;

                //auf file in 50er-Schritten schreiben, spart ein bisschen Zeit
                if (counter >= 50)
                {
                    // The buffered text is written after every 50 objects, and then the buffer and
                    // counter restart.
                    writer.Write(sb.ToString());
                    counter = 0;
                    sb.Clear();
                }
            }

            // Writes whatever is left after the last full batch; with no selected objects, nothing
            // is written.
            if (counter > 0)
            {
                writer.Write(sb.ToString());
            }
        }
    }
}
