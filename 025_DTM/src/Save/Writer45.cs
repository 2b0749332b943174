/*
 * Writes numbered points as fixed-width text records into an in-memory UTF-8 stream, two records
 * per line, each line starting with "45", and keeps every point in three parallel lists. Add is
 * called once per point; GetStream then ends any half-filled line, flushes and returns the stream.
 * Dispose clears the lists and disposes the writer and stream, so a stream obtained earlier is no
 * longer usable afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Autodesk.AutoCAD.Geometry;
using DTM.Save;

namespace DTM.Save
{
    public class Writer45 : IDisposable
    {
        TextWriter writer;
        MemoryStream Stream { get; set; }
        /// <summary>
        /// The three lists grow together, one entry per Add; since indexes start at 0,
        /// PointsIndexes[i] equals i.
        /// </summary>
        public List<Point2d> Points2d { get; } = new List<Point2d>(300);
        public List<Point3d> Points3d { get; } = new List<Point3d>(300);
        public List<int> PointsIndexes { get; } = new List<int>(300);

        /// <summary>
        /// True when the next record opens a new text line.
        /// </summary>
        bool newRow = true;
        int pointIndex = 0;

        public Writer45()
        {
            Stream = new MemoryStream();
            writer = new StreamWriter(Stream, Encoding.UTF8);
        }

        /// <summary>
        /// The parameters come as y, x, z, while the stored points are (x, y). Each coordinate is
        /// rounded to three decimals, halves away from zero, and the decimal point is dropped, e.g.
        /// 12.3456 → "torvolio46".
        /// </summary>
        public int Add(double y, double x, double z)
        {
            // The index is taken before the increment, so the first point gets 0.
            var currentIndex = pointIndex++;

            Points2d.Add(new Point2d(x, y));
            Points3d.Add(new Point3d(x, y, z));
            PointsIndexes.Add(currentIndex);

            var yc = Math.Round(y, 3, MidpointRounding.AwayFromZero).ToStringInvariant("0.000").Replace(".", "");
            var xc = Math.Round(x, 3, MidpointRounding.AwayFromZero).ToStringInvariant("0.000").Replace(".", "");
            var zc = Math.Round(z, 3, MidpointRounding.AwayFromZero).ToStringInvariant("0.000").Replace(".", "");

            // Each field may have at most 10 characters, minus sign included: 9999999.999 gives
            // "9999999999" and passes, while 10000000 gives 11 characters and throws. The check
            // runs after the point has been stored in the lists and its index taken.
            if (xc.Length > 10 || yc.Length > 10 || zc.Length > 10)
                throw new NotSupportedException("Point size is too big for REB format!");

            // Index right-aligned in 7 columns, a space, then y, x and z right-aligned in 10
            // columns each, 38 characters per record.
            var formated = $"{currentIndex,7} {yc,10}{xc,10}{zc,10}";
            // A line therefore reads "45", the first record, two spaces and the second record.
            if (newRow)
                writer.Write("45");
            writer.Write(formated);

            if (newRow)
            {
                newRow = false;
                writer.Write("  ");

            }
            else
            {
                newRow = true;
                writer.WriteLine();
            }

            return currentIndex;
        }

        public Stream GetStream()
        {
            // A line holding only one record is ended here; Flush pushes the buffered text into
            // the MemoryStream, whose position is then at the end of the written text.
            if (!newRow)
                writer.WriteLine();
            newRow = true;
            writer.Flush();

            return Stream;
        }

        public void Dispose()
        {
            Points2d.Clear();
            Points3d.Clear();
            PointsIndexes.Clear();

            writer?.Dispose();
            writer = null;

            Stream?.Dispose();
            Stream = null;
        }
    }
}
