/*
 * Exports the station data of one axis as a table in an A3 PDF file. ExportPDFFile builds an
 * instance, whose constructor derives the shared layout values, and ExportFile then asks the user
 * for an axis, for the left and right lines found on every station, and for a target file before
 * CreateFile draws the pages. Each page gets a two-row header from PopulateHeader followed by rows
 * fed from a PDFDataExtractor, alternating a value row for a station with a row holding only the
 * distance difference to the next station. Any exception during the export ends in a message box
 * rather than reaching the caller.
 */
using Format066Holder;
using PdfFileWriter;
using Profiler.Construction;
using Profiler.Enums;
using Profiler.Forms;
using Profiler.Settings;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Profiler.PDFSupport
{
    public class PDFExporter
    {

        /// <summary>
        /// Twenty headings, one per column; their order must match the cases in CreateFile's data
        /// switch and the widths in columnSize.
        /// </summary>
        static string[] columnNames = new string[]{ "Profil", "Station", "Differ.",  "Breite",
        "Abstand" , "Höhe", "Neigung"  , "Breite" , "Abstand" , "Höhe" , "Neigung" ,      
        "Höhe",   "Breite",  "Abstand" , "Höhe" , "Neigung" , "Breite" , "Abstand" , "Höhe" , "Neigung"};

        /// <summary>
        /// Group labels drawn above the columns that start a group, in order: columns 3, 7, 11, 12
        /// and 16.
        /// </summary>
        static List<string> header = new List<string>()
        {
            "Böschung Links",
            "Fahrbahn Links",
            "Achse",
            "Fahrbahn Rechts",
            "Böschung Rechts"
        };

        /// <summary>
        /// Column widths in millimetres; they add up to 276.52, which the constructor stores in
        /// totalLenght as the table width.
        /// </summary>
        static double[] columnSize = new double[]{ 15, 18.5, 13.23,   12,
                                               13.23, 13.23,15.35, 12,  13.23, 13.23,15.35, 
                                               14.55, 12,  13.23,    13.23, 15.35, 12,     13.23,    13.23,15.35 };

        static int numberOfColumns = 20;

        /// <summary>
        /// Vertical positions in millimetres measured upwards; the header's upper row ends at top.
        /// </summary>
        static double top = 203.1;
        static double leftMargin = 6.4;
        static double bottom = 7.6;
        static double rowHeight = 4.5;

        static double firstDataRow = 0;

        static double normalLineWidth = 0.01;
        static double headerLineWidth = 0.3;

        static int headerTextSize = 8;
        static int dataTextSize = 6;
        static double totalLenght = 0;
        static double textOffset = 1.25;

        private PDFExporter()
        {
            // Snaps bottom onto the row grid below top: (203.1 - 7.6) / 4.5 = 43.4, truncated to
            // 43 rows, so bottom becomes 203.1 - 193.5 = 9.6. Data rows then start at 189.6 and
            // step down 4.5 at a time towards 9.6.
            bottom = top - (int)((top - bottom) / rowHeight) * rowHeight;

            // Reset before summing because totalLenght is static and would otherwise grow with
            // each export.
            totalLenght = 0;
            foreach (double d in columnSize)
                totalLenght += d;
        }

        /// <summary>
        /// Exports the data of a selected Axis as PDF file
        /// </summary>
        public static void ExportPDFFile()
        {
            (new PDFExporter()).ExportFile();
        }
        public void ExportFile()
        {
            try
            {
                // A null axis means the user cancelled the selection.
                var axis = SelectAxisToExport();
                if (axis == null) { return; }

                var lines = selectLinesForDataExtraction(axis);
                if (lines == null || lines.Length == 0) { return; }

                SaveFileDialog d = new SaveFileDialog();
                d.Filter = "PDF files (*.pdf)|*.pdf";
                if (d.ShowDialog() == DialogResult.OK)
                {
                    // document and Arial must be set before CreateFile, which draws through them;
                    // document.CreateFile then writes the finished pages to the chosen file.
                    document = new PdfDocument(PaperType.A3, true, UnitOfMeasure.mm, d.FileName);
                    Arial = new PdfFont(document, "Arial", System.Drawing.FontStyle.Regular, false);
                    CreateFile(axis, lines);
                    document.CreateFile();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Error ocured while exporting! \n" + e.Message);
            }
        }

        /// <summary>
        /// With one axis it is returned without asking; with several, the user picks a name,
        /// cancelling returns null, and the first axis with that name is returned.
        /// </summary>
        Axis SelectAxisToExport()
        {
            var axes = Provider.Instance.GetAllAxes();
            // At least one axis must exist, since the first is read before the count is checked.
            var ax = axes[0];
            if (axes.Count > 1)
            {
                var names = new List<string>();
                foreach (var axis in axes)
                    names.Add(axis.Name);
                var name = SimpleItemsSelection.SelectItem(names);
                if (name == null) return null;
                foreach (var axis in axes)
                    if (axis.Name == name)
                        return axis;
            }
            return ax;
        }

        /// <summary>
        /// Offers only lines that exist on every station, so PDFDataExtractor can read them at each
        /// row. Candidates come from the first station, leaving out the two default lines, and any
        /// side other than LEFT counts as right. A name repeated on one side of that station makes
        /// Dictionary.Add throw.
        /// </summary>
        string[] selectLinesForDataExtraction(Axis a)
        {
            var stations = a.GetAllStations();

            var station = stations[0];
            var allLines = station.GetAllLines();
            var leftNames = new List<string>();
            var leftLines = new List<string>();
            var rightNames = new List<string>();
            var rightLines = new List<string>();

            var left = new Dictionary<string, bool>();
            var right = new Dictionary<string, bool>();

            //fill lists with line names
            foreach (var line in allLines)
            {
                if (line.Name == BasicObjectsNames.DefaultLAName || line.Name == BasicObjectsNames.DefaultRAName)
                    continue;
                if (line.Side == DisplaySide.LEFT)
                {
                    leftNames.Add(line.Name);
                    left.Add(line.Name, true);
                }
                else
                {
                    rightNames.Add(line.Name);
                    right.Add(line.Name, true);
                }
            }

            //try to find out if a line is on all stations
            foreach (var stat in stations)
            {
                foreach (var name in leftNames)
                {
                    // Once a line is missing on some station it is marked false and not looked up
                    // again.
                    if (left.ContainsKey(name) && left[name] == true)
                    {
                        var l = stat.GetLineForEdit(name, DisplaySide.LEFT);
                        if (l == null)
                            left[name] = false;
                    }
                }
                foreach (var name in rightNames)
                {
                    if (right.ContainsKey(name) && right[name] == true)
                    {
                        var l = stat.GetLineForEdit(name, DisplaySide.RIGHT);
                        if (l == null)
                            right[name] = false;
                    }
                }
            }
            //fill final lists
            leftNames = new List<string>();
            foreach (var kvp in left)
                if (kvp.Value == true)
                    leftNames.Add(kvp.Key);
            rightNames = new List<string>();
            foreach (var kvp in right)
                if (kvp.Value == true)
                    rightNames.Add(kvp.Key);

            // CreateFile reads the first two entries of the result as the left and right line
            // names.
            return SimpleItemsSelection.SelectLeftAndRight(leftNames, rightNames);
        }

        PdfDocument document;
        PdfFont Arial;
        PdfContents content;
        PDFDataExtractor data;
        /// <summary>
        /// Creates the PDF document itself
        /// </summary>
        void CreateFile(Axis a, string[] lines)
        {
            data = new PDFDataExtractor(a, lines[0], lines[1]);

            // A false result means the axis has no stations; the exception is caught in ExportFile
            // and shown.
            if (!data.MoveToFirst())
            {
                throw new NullReferenceException();
            }
            // Kept across pages: a page that ends on a value row is followed by that station's
            // difference row at the top of the next page.
            bool isEven = false;
            while (true)
            {
                // A new page starts whenever the previous one fills up; the loop only ends through
                // the return below, after the last station.
                var page = new PdfPage(document);
                content = new PdfContents(page);
                // The dash pattern stays in effect for the page, so every line drawn on it, header
                // included, is dashed.
                content.SetDashLine(new double[] { 0.5625, 0.5625 }, 0);

                //draw Header
                PopulateHeader();
                content.SetLineWidth(normalLineWidth);
                double yy;
                // Rows start three row heights below top, directly under the two header rows, each
                // row spanning yy to yy + rowHeight; the loop stops once yy drops below bottom.
                for (yy = top - rowHeight * 3; yy >= bottom; yy -= rowHeight)
                {
                    double xx = leftMargin;
                    //THE LINE

                    content.DrawLine(xx, yy, xx + totalLenght, yy);


                    for (int col = 0; col < numberOfColumns; col++)
                    {
                        double w = columnSize[col];

                        // Only the last column draws its right edge; the others are closed by the
                        // next column's left edge.
                        if (col + 1 == numberOfColumns)
                            content.DrawLine(xx + w, yy + rowHeight, xx + w, yy);

                        // Columns 3, 7, 11, 12 and 16 begin a group, so their left edge uses the
                        // thicker header line width.
                        if (col == 3 || col == 7 || col == 11 || col == 12 || col == 16)
                            content.DrawLine(xx, yy + rowHeight, xx, yy, headerLineWidth);
                        else
                            content.DrawLine(xx, yy + rowHeight, xx, yy);

                        //TEXT
                        string addition = "";
                        double centerOffset = 0;
                        // Difference rows fill only column 2, centred like every cell, with the
                        // gap between the station just passed and the current one.
                        if (isEven)
                        {
                            if (col == 2)
                            {
                                addition = data.DistanceDifference;
                                centerOffset = w / 2 - Arial.TextWidth(dataTextSize, addition) / 2;
                                content.DrawText(Arial, dataTextSize, xx + centerOffset, yy + textOffset, addition);
                            }
                        }
                        else
                        {
                            #region DataSwitch
                            switch (col)
                            {
                                case 0:
                                    addition = data.ProfileName;
                                    break;
                                case 1:
                                    addition = data.Distance;
                                    break;
                                case 3:
                                    addition = data.GetBreite(DataGroup.BoschungLinks);
                                    break;
                                case 4:
                                    addition = data.GetAbstand(DataGroup.BoschungLinks);
                                    break;
                                case 5:
                                    addition = data.GetHohe(DataGroup.BoschungLinks);
                                    break;
                                case 6:
                                    addition = data.GetNeigung(DataGroup.BoschungLinks);
                                    break;
                                case 7:
                                    addition = data.GetBreite(DataGroup.FahrbahnLinks);
                                    break;
                                case 8:
                                    addition = data.GetAbstand(DataGroup.FahrbahnLinks);
                                    break;
                                case 9:
                                    addition = data.GetHohe(DataGroup.FahrbahnLinks);
                                    break;
                                case 10:
                                    addition = data.GetNeigung(DataGroup.FahrbahnLinks);
                                    break;
                                case 11:
                                    addition = data.GetAchseHohe();
                                    break;
                                case 12:
                                    addition = data.GetBreite(DataGroup.FahrbahnRechts);
                                    break;
                                case 13:
                                    addition = data.GetAbstand(DataGroup.FahrbahnRechts);
                                    break;
                                case 14:
                                    addition = data.GetHohe(DataGroup.FahrbahnRechts);
                                    break;
                                case 15:
                                    addition = data.GetNeigung(DataGroup.FahrbahnRechts);
                                    break;
                                case 16:
                                    addition = data.GetBreite(DataGroup.BoschungRechts);
                                    break;
                                case 17:
                                    addition = data.GetAbstand(DataGroup.BoschungRechts);
                                    break;
                                case 18:
                                    addition = data.GetHohe(DataGroup.BoschungRechts);
                                    break;
                                case 19:
                                    addition = data.GetNeigung(DataGroup.BoschungRechts);
                                    break;
                            }
                            // Column 2 stays empty in a value row; the switch has no case for it.
                            if (col != 2)
                            {
                                centerOffset = w / 2 - Arial.TextWidth(dataTextSize, addition) / 2;
                                content.DrawText(Arial, dataTextSize, xx + centerOffset, yy + textOffset, addition);
                            }
                            #endregion
                        }

                        xx += w;
                    }

                    // The extractor moves on only after a value row, so the following difference
                    // row already sees the next station; when no station is left, drawing is
                    // finished and the method returns.
                    if (!isEven)
                        if (!data.MoveNext()) { return; }
                    isEven = !isEven;

                }
            }
        }

        /// <summary>
        /// Draws the two header rows: column headings in the row from 194.1 to 198.6 and group
        /// labels in the row above. The enumerator over header advances once per group column, so
        /// the five labels must stay in the order of columns 3, 7, 11, 12 and 16.
        /// </summary>
        void PopulateHeader()
        {
            double yy = top - 2 * rowHeight;
            double xx = leftMargin;

            var enumer = header.GetEnumerator();
            enumer.MoveNext();
            //DRAW LINE
            content.SetLineWidth(headerLineWidth);

            content.DrawLine(xx, yy, xx + totalLenght, yy);
            content.DrawLine(xx, yy + rowHeight, xx + totalLenght, yy + rowHeight);

            for (int i = 0; i < numberOfColumns; i++)
            {
                var name = columnNames[i];
                var width = columnSize[i];
                if (i == numberOfColumns - 1)
                    content.DrawLine(xx + width, yy, xx + width, yy + rowHeight);

                double textWidth = Arial.TextWidth(headerTextSize, name);
                content.DrawText(Arial, headerTextSize, xx + width / 2 - textWidth / 2, yy + textOffset, name);
                if (i == 3 || i == 7 || i == 11 || i == 12 || i == 16)
                {
                    double width2 = 0;
                    // The Achse label spans its single column; every other group label is centred
                    // over four columns.
                    if (i == 11)
                        width2 = columnSize[i];
                    else
                        width2 = columnSize[i] + columnSize[i + 1] + columnSize[i + 2] + columnSize[i + 3];
                    var name2 = enumer.Current;
                    enumer.MoveNext();
                    textWidth = Arial.TextWidth(headerTextSize, name2);
                    content.DrawText(Arial, headerTextSize, xx + width2 / 2 - textWidth / 2, yy + rowHeight + textOffset, name2);
                    // Group boundaries run through both header rows; other column separators only
                    // through the headings row.
                    content.DrawLine(xx, yy + 2 * rowHeight, xx, yy);
                }
                else
                    content.DrawLine(xx, yy + rowHeight, xx, yy);
                xx += width;
            }
        }
    }
}
