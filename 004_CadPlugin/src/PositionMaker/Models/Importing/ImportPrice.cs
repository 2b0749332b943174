/*
 * Updates the unit prices of existing positions from a semicolon-separated file. Only lines that
 * start with a digit and have at least 8 columns are used. Column 0 is a dotted position id, and
 * column 7 is a price written with a decimal comma. Every line that cannot be matched or parsed is
 * skipped. A message box then reports how many prices were set.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Inventory.Positions;

namespace CadPlugin.PositionMaker.Models.Importing
{
    class ImportPrice
    {
        public static bool ImportPriceFromCsvFile(PositionsManager mgr, string fileName)
        {
            const int tagPozNr = 0;
            const int tagEinzelpreis = 7;
            // Position ids must have as many parts as the first top-level segment's depth; First
            // throws if the manager has no segments.
            int depth = mgr.FirstSegmentsCollection.First().GetDepth();

            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var sr = new StreamReader(fs, Encoding.GetEncoding("iso-8859-1")))
            {
                int totalPositions = 0;

                while (!sr.EndOfStream)
                {
                    var sLine = sr.ReadLine();
                    if (string.IsNullOrEmpty(sLine) || sLine[0] < '0' || sLine[0] > '9')
                        continue;

                    var wartosci = sLine.Split(';');
                    if (wartosci.Length < tagEinzelpreis + 1)
                        continue;
                    var poz = DecodePositionId(wartosci[tagPozNr]);
                    // For example, with depth 3, "01.02.0010" gives three parts and is looked up,
                    // while "01.02" is skipped.
                    if(poz.Length != depth)
                        continue;
                    var posecj = mgr.GetSegment(poz);
                    if (posecj == null)
                        continue;
                    var pr = posecj as SegmentData;
                    if (pr == null)
                        continue;

                    double ceneJd;
                    // A comma is turned into a dot so that "12,50" parses as 12.5.
                    var s = wartosci[tagEinzelpreis].Replace(',', '.');
                    if (!DoubleHelper.TryParseInvariant(s, out ceneJd))
                        continue;

                    pr.UnitPrice = ceneJd;
                    totalPositions++;
                }

                MessageBox.Show(string.Format("Total updated prices: {0} \n Segment count: {1}", totalPositions, depth));

                // True is returned whenever the file was read, even if no price was updated.
                return true;
            }
        }

        /// <summary>
        /// Trims the id, splits it on dots and drops empty parts, so "01..02." gives "01" and "02".
        /// </summary>
        private static string[] DecodePositionId(string p)
        {
            var n = p.Trim().Split('.');
            n = n.Where(x => !string.IsNullOrEmpty(x)).ToArray();
            return n;
        }
    }
}
