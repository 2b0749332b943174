/*
 * Loads a height grid from a text file and turns each cell into a DBPoint. Start wraps Begin so
 * that any exception is shown and logged, and the thread culture is restored afterwards; Begin
 * switches to the invariant culture for parsing. Begin parses a six-line header and the rows of
 * values into a mask array and a height array. ReducePoints then clears mask cells whose height
 * differs little from their nearest kept neighbours, which GetSurroundingIndexes finds. Finally
 * one point is created per cell, kept cells on one layer and masked cells on another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using BlocksAttributes;
using MyLog;
// BlocksAttributes has a TransactionData of its own; this file's is the CAD helper layer's.
using TransactionData = CadPlugin.Common.TransactionData;

namespace CadPlugin.Commands
{
    class SpecialAsciiLoader
    {
        public static void Start(Document doc)
        {
            // The culture is captured before Begin changes it, so the finally block can restore it
            // on success and on failure alike.
            CultureInfo previousCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Begin(doc);
            }
            catch(Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Unable to load lidar file. Check log for details");
                MyTraceSource.Error("Unable to process lidar file.\r\nError: " + e);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previousCulture;
            }
        }

        static void Begin(Document doc)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.CheckFileExists = true;
            ofd.Filter = "Any file (*.*)|*.*";
            // The stopwatch times each phase for Debug output. It starts before the file dialog,
            // so the first figure includes the time the dialog was open.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = ofd.FileName;
                string[] lines = File.ReadAllLines(path);
                // The invariant culture makes double.Parse expect '.' as the decimal separator
                // whatever the user's locale.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                int cols = int.Parse(lines[0].Substring(5).Trim());
                int rows = int.Parse(lines[1].Substring(5).Trim());

                List<List<double>> pointsG = new List<List<double>>(rows);
                double xllCorner = double.Parse(lines[2].Substring(9).Trim());
                double yllCorner = double.Parse(lines[3].Substring(9).Trim());
                double cellSize = double.Parse(lines[4].Substring(8));
                double noDataValue = double.Parse(lines[5].Substring(12));
                int maxCols = 0;
                int actualRow = 0;
                CadProgressBar.StartLongOperation(rows);
                List<double> lineData = new List<double>();
                for (int i = lines.Length - 1; i > 5; i--)
                {
                    string[] dats = lines[i].Trim().Split(' ');

                    double x = actualRow * cellSize + xllCorner;
                    double y = yllCorner;
                    // Rows may differ in length; the widest row sets the grid width.
                    if (maxCols < dats.Length)
                        maxCols = dats.Length;
                    foreach (string s in dats)
                    {
                        var dat = double.Parse(s);
                        lineData.Add(dat);
                        y = y + cellSize;
                    }
                    actualRow++;
                    pointsG.Add(lineData);
                    lineData = new List<double>();
                    CadProgressBar.PerformStep();
                }
                Debug.WriteLine($"Loading file and parsing: {sw.ElapsedMilliseconds} ms");
                sw.Restart();

                // residue_cols is the number of data rows read.
                int residue_cols = actualRow;
                // Both arrays are indexed [position within the row, row]. Cells past the end of a
                // short row keep mask false and height 0, so they are placed as skipped points.
                bool[,] pointsMask = new bool[maxCols, residue_cols];
                double[,] pointsData = new double[maxCols, residue_cols];
                int actualCol = 0;
                int actualLow = 0;

                long totalCount = 0;
                long createdCount = 0;


                // actualLow is the position within a row and actualCol the row number.
                foreach (List<double> l in pointsG)
                {
                    foreach (double p in l)
                    {
                        // A cell is kept when AreEqual does not match its value with the no-data
                        // value.
                        bool result = !p.AreEqual(noDataValue);
                        pointsMask[actualLow, actualCol] = result;
                        pointsData[actualLow, actualCol] = p;
                        actualLow++;
                    }

                    actualLow = 0;
                    actualCol++;
                }
                Debug.WriteLine($"Preparing mask: {sw.ElapsedMilliseconds} ms");
                sw.Restart();

                PromptDoubleOptions rds = new PromptDoubleOptions("Set reduction: ");
                rds.DefaultValue = 0.1;
                PromptDoubleResult redPr = doc.Editor.GetDouble(rds);
                if (redPr.Status != PromptStatus.OK)
                    return;
                double reduction = redPr.Value;
                // A negative reduction skips thinning entirely. A reduction of 0 runs ReducePoints
                // but removes nothing, since no absolute difference is below 0.
                if (reduction >= 0)
                    ReducePoints(reduction, pointsMask, pointsData);

                Debug.WriteLine($"Reducing points: {sw.ElapsedMilliseconds} ms");
                sw.Restart();


                CadProgressBar.EndLongOperation();
                CadProgressBar.StartLongOperation(residue_cols);

                // The layer names carry the reduction with three decimals: 0.1 gives
                // reducted_0.100 and reducted_0.100_skipped_points, so runs with different
                // reductions land on separate layers.
                string layerValidName = "reducted_" + reduction.ToString("0.000");
                string layerHiddenPoints = layerValidName + "_skipped_points";

                doc.Database.AddLayerIfDoesntExist(layerValidName);
                doc.Database.AddLayerIfDoesntExist(layerHiddenPoints);
                doc.Database.ToggleLayerFrozenState(layerHiddenPoints, false);
                // All points are created in one transaction and committed together: one DBPoint
                // for every row and every column up to the widest row, masked cells included.
                using (Transaction tran = doc.Database.TransactionManager.StartTransaction())
                {
                    TransactionData transaction = new TransactionData(doc, tran);

                    double currentYShift = 0;
                    for (actualRow = 0; actualRow < residue_cols; actualRow++)
                    {

                        double currentXShift = 0;
                        for (actualCol = 0; actualCol < maxCols; actualCol++)
                        {
                            DBPoint point = tran.CreateEntity<DBPoint>(transaction.Btr);
                            // Positions step by cellSize from the lower-left corner. With cellSize
                            // 2, row 3 and column 5, the point lands at (xllCorner + 10, yllCorner
                            // + 6), with the cell's height as Z.
                            point.Position = new Point3d(xllCorner + currentXShift, yllCorner + currentYShift, pointsData[actualCol, actualRow]);
                            // Masked cells are still created, only on the skipped-points layer.
                            // createdCount counts kept points, and totalCount counts every cell.
                            if (pointsMask[actualCol, actualRow])
                            {
                                point.Layer = layerValidName;
                                createdCount++;
                            }
                            else
                            {
                                point.Layer = layerHiddenPoints;
                            }
                            totalCount++;
                            currentXShift = currentXShift + cellSize;
                        }
                        currentYShift = currentYShift + cellSize;
                        CadProgressBar.PerformStep();
                    }
                    tran.Commit();
                }
                CadProgressBar.EndLongOperation();
                Debug.WriteLine($"Creating DBPoints: {sw.ElapsedMilliseconds} ms");
                sw.Stop();
                doc.Editor.WriteMessage($"Total points created: {createdCount} \n");
                doc.Editor.WriteMessage($"Total points skipped: {totalCount - createdCount} \n");
                doc.Editor.WriteMessage($"Total points found: {totalCount} \n");
                // The queued strings run ZOOM with the _e option once control returns to AutoCAD,
                // showing the drawing's extents.
                doc.SendStringToExecute(".ZOOM ", false, false, false);
                doc.SendStringToExecute("_e ", false, false, false);
            }
        }

        /// <summary>
        /// For each interior cell, if its four nearest kept neighbours all lie within flatRate of
        /// its height, the height becomes the mean of its left and right neighbours. Heights change
        /// in place, so later cells compare against values already smoothed. The mask is read but
        /// not changed.
        /// </summary>
        static void RemoveSpikePoints(double flatRate, bool[,] mask, double[,] heights)
        {
            int siX = mask.GetLength(0);
            int siY = mask.GetLength(1);
            int counter = 0;
            for (int x = 1; x < siX - 1; x++)
                for (int y = 1; y < siY - 1; y++)
                {
                    var surrounding = GetSurroundingIndexes(x, y, mask, heights);
                    double g = heights[x, y];
                    double leftDiff = heights[x, surrounding.Left] - g;
                    double rightDiff = heights[x, surrounding.Right] - g;
                    double topDiff = heights[surrounding.Top, y] - g;
                    double bottomDiff = heights[surrounding.Bottom, y] - g;
                    if (Math.Abs(leftDiff) < flatRate && Math.Abs(rightDiff) < flatRate && Math.Abs(topDiff) < flatRate && Math.Abs(bottomDiff) < flatRate)
                    {
                        heights[x, y] = (heights[x, surrounding.Left] + heights[x, surrounding.Right]) / 2;
                        counter++;
                    }
                }
            Debug.WriteLine($"Total reduced points: {counter}");
        }

        /// <summary>
        /// Neighbour indexes for one cell: Top and Bottom run along the first array dimension, Left
        /// and Right along the second.
        /// </summary>
        private class SurroundingIndexes
        {
            public int CurrentX { get; set; }
            public int CurrentY { get; set; }
            public int Top { get; set; }
            public int Bottom { get; set; }
            public int Left { get; set; }
            public int Right { get; set; }
        }

        /// <summary>
        /// Each direction steps outward past cells whose mask is false and stops at the first kept
        /// cell or at the array edge (index 0 or the last index). An edge cell is used even if it
        /// is masked. Example: at currentY 5, with mask false at 4 and 3 and true at 2, Left is 2.
        /// </summary>
        private static SurroundingIndexes GetSurroundingIndexes(int currentX, int currentY, bool[,] mask, double[,] heights)
        {
            SurroundingIndexes surroundingIndexes = new SurroundingIndexes() {  CurrentX= currentX, CurrentY= currentY };
            int rows = mask.GetLength(0);
            int cols = mask.GetLength(1);
            int index = currentY - 1;
            while (index > 0 && !mask[currentX, index]) index--;
            surroundingIndexes.Left = index;
            index = currentY + 1;
            while (index < cols -1 && !mask[currentX, index]) index++;
            surroundingIndexes.Right = index;
            index = currentX - 1;
            while (index > 0 && !mask[index, currentY]) index--;
            surroundingIndexes.Top = index;
            index = currentX + 1;
            while (index < rows -1 && !mask[index, currentY]) index++;
            surroundingIndexes.Bottom = index;
            return surroundingIndexes;
        }

        /// <summary>
        /// Clears the mask of every interior cell whose four nearest kept neighbours all differ
        /// from it by less than reduction; edge rows and columns are never cleared. The mask is
        /// updated during the scan, so a cleared cell is stepped over when the neighbours of later
        /// cells are searched. Example: with reduction 0.1, a height of 10.00 with neighbours
        /// 10.05, 9.98, 10.02 and 10.09 is cleared, but a neighbour at 10.10 keeps it.
        /// </summary>
        static void ReducePoints(double reduction, bool[,] mask, double[,] heights)
        {
            int siX = mask.GetLength(0);
            int siY = mask.GetLength(1);
            for (int x = 1; x < siX - 1; x++)
                for (int y = 1; y < siY - 1; y++)
                {
                    var surrounding = GetSurroundingIndexes(x, y, mask, heights);
                    double g = heights[x, y];
                    double leftDiff = heights[x, surrounding.Left] - g;
                    double rightDiff = heights[x, surrounding.Right] - g;
                    double topDiff = heights[surrounding.Top, y] - g;
                    double bottomDiff = heights[surrounding.Bottom, y] - g;
                    if (Math.Abs(leftDiff) < reduction && Math.Abs(rightDiff) < reduction && Math.Abs(topDiff) < reduction && Math.Abs(bottomDiff) < reduction)
                        mask[x, y] = false;
                }
        }


    }
}
