/*
 * Writes a DTM's vertices to a text file as numbered rows, one per vertex, with the columns and
 * their order taken from ExportASCIIParams. Export first fills a list of strings for every column,
 * then FormatForExport picks the separator and optionally pads each column to one width, and
 * finally rows are assembled across the column lists. It returns false when there are no vertices
 * or when any exception occurs, and true after the file is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DTM.DTM.Save
{
    class ExportASCIIParams
    {
        ASCIIColumns[] columns;
        public string FileName { get; set; }
        public ASCIIColumns[] Columns
        {
            get => columns;
            set
            {
                columns = value;
            }
        }
        public int DecimalPlaces { get; set; } = 3;
        public ASCIIExportFormat Format { get; set; } = ASCIIExportFormat.XYZ;
        public bool PadColumnsRight { get; set; } = true;
        public char PaddingChar { get; set; } = ' ';

        public ExportASCIIParams()
        {
            // By default every ASCIIColumns value is exported, in the enum's declaration order.
            Columns = ((IEnumerable<ASCIIColumns>)Enum.GetValues(typeof(ASCIIColumns))).Cast<ASCIIColumns>().ToArray();
        }
    }
    class ExportASCII
    {
        public static bool Export(ExportASCIIParams options, DtmObject dtm)
        {
            if (dtm.Vertices == null || dtm.Vertices.Count == 0) return false;
            var columnOrder = options.Columns;
            var columns = columnOrder.ToDictionary(x => x, x => new List<string>());
            // DecimalPlaces 3 gives the pattern "0.000", so 12.5 is written "12.500"; zero or a
            // negative count gives "0" and whole numbers.
            var numberFormat = options.DecimalPlaces > 0 ? "0." + new string('0', options.DecimalPlaces) : "0";
            Action<int, int> AddRow = (rowIndex, rowName) =>
            {
                foreach (var col in columnOrder)
                {
                    switch (col)
                    {
                        case ASCIIColumns.Name: columns[col].Add(rowName.ToString()); break;
                        // Coordinates are written with the configured number of decimals.
                        case ASCIIColumns.ColumnX: columns[col].Add(DoubleHelper.ToStringInvariant(dtm.Vertices[rowIndex].X, numberFormat)); break;
                        case ASCIIColumns.ColumnY: columns[col].Add(DoubleHelper.ToStringInvariant(dtm.Vertices[rowIndex].Y, numberFormat)); break;
                        case ASCIIColumns.ColumnZ: columns[col].Add(DoubleHelper.ToStringInvariant(dtm.Vertices[rowIndex].Z, numberFormat)); break;
                    }
                }
            };

            try
            {
                // Point names start at 1, so the first vertex gets row name 1.
                int pointCount = 1;
                int rowCount = 0;
                for (int idx = 0; idx < dtm.Vertices.Count; idx++)
                {
                    AddRow(idx, pointCount);
                    pointCount++;                    
                    rowCount++;
                }
                // FileMode.Create replaces an existing file of the same name.
                using (FileStream fs = new FileStream(options.FileName, FileMode.Create))
                using (StreamWriter sw = new StreamWriter(fs))
                {                   
                    FormatForExport(options, columns, out char separator);
                    for (int i = 0; i < rowCount; i++)
                    {
                        var line = string.Join(separator.ToString(), columnOrder.Select(x => columns[x][i]));
                        sw.WriteLine(line);
                    }                    
                }
            }
            catch (Exception)
            {                
                return false;
            }
            return true;
        }
        static void FormatForExport(ExportASCIIParams options, Dictionary<ASCIIColumns, List<string>> columnOrder, out char separator)
        {
            // Formats other than CSV and XYZ keep the '.' separator.
            separator = '.';
            switch (options.Format)
            {
                case ASCIIExportFormat.CSV: separator = ','; break;
                case ASCIIExportFormat.XYZ: separator = ' '; break;
            }
            if (options.PadColumnsRight)
            {
                foreach (var column in columnOrder)
                {
                    // Each column is padded to its longest entry with PadLeft, which puts the
                    // padding in front so values line up on the right: with "123.40" the longest,
                    // "5.50" becomes "  5.50". The lists hold entries here because Export returns
                    // early for zero vertices.
                    var longestWord = column.Value.Max(x => x.Length);
                    for (int j = 0; j < column.Value.Count; j++)
                    {
                        column.Value[j] = column.Value[j].PadLeft(longestWord, options.PaddingChar);
                    }
                }
            }
        }
    }
}
