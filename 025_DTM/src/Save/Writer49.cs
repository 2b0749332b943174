/*
 * Produces the 49 line records of an REB file in its own memory stream. Line points become point
 * numbers through the shared Writer45: an existing point within 1e-5 is reused, otherwise the
 * point is added there. AddLine2 joins consecutive points into segments, while AddLine3 writes
 * each given segment on its own. The caller reads the result through GetStream once all lines are
 * added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Autodesk.AutoCAD.Geometry;
using Utility;

namespace DTM.Save
{
    /// <summary>
    /// Записывающий класс для типа 49 REB файла
    /// </summary>
    public class Writer49 : IDisposable
    {
        private TextWriter writer;
        private MemoryStream Stream { get; set; }
        private Writer45 writer45;

        /// <summary>
        /// The Writer45 is only referenced; Dispose does not dispose it.
        /// </summary>
        public Writer49(Writer45 writer45)
        {
            this.writer45 = writer45;
            Stream = new MemoryStream();
            writer = new StreamWriter(Stream, Encoding.UTF8);
        }

        /// <summary>
        /// Добавляет полилиню в плоскость
        /// </summary>
        /// <param name="lType">Тип линии</param>
        /// <param name="horizont">Горизонт</param>
        /// <param name="points">Список точек</param>
        public void AddLine2(DA49LineType lType, string horizont, List<Point2d> points)
        {
            var t = ((int) lType).ToString();
            addPolyline(horizont, t, points, writer45.Points2d, getPointIndex);
        }

        /// <summary>
        /// Добавляет объемную полилинию
        /// </summary>
        /// <param name="lType">Тип линии</param>
        /// <param name="horizont">Горизонт</param>
        /// <param name="lines">Список отрезков</param>
        public void AddLine3(DA49LineType lType, string horizont, List<LineInfo3D> lines)
        {
            var t = ((int)lType).ToString();
            // Each segment adds its start and end point, so the count is always even and passes
            // the pairing check in addPolyline.
            var points = new List<Point3d>(lines.Count*2);
            for (int i = 0; i < lines.Count; i++)
            {
                var l = lines[i];
                points.Add(l.StartPoint);
                points.Add(l.EndPoint);
            }

            addPolyline(horizont, t, points, writer45.Points3d, getPointIndex, false);
        }

        /// <summary>
        /// Turns every point into a number first, then writes one record per pair. With
        /// connectNeighbours, 3 points give pairs (0,1) and (1,2); without it, 4 points give (0,1)
        /// and (2,3). Fewer than two points write nothing.
        /// </summary>
        private void addPolyline<T>(string horizont, string type, List<T> points, List<T> source, Func<T, int> findIndex, bool connectNeighbours = true)
        {
            if(!connectNeighbours && points.Count % 2 == 1) throw new NotSupportedException("Not connecting neighbours only allows even number of points");

            var pIndex = new int[points.Count];
            // getPointIndex may call writer45.Add for a point it has not seen; one after the other,
            // as the 45 writer numbers and writes its points in the order they come.
            for (int i = 0; i < points.Count; i++)
            {
                var p = points[i];
                int hashCode = findIndex(p);
                pIndex[i] = hashCode;
            }

            // The horizon is cut to exactly two characters: "3" becomes " 3" and "ABC" becomes
            // "AB".
            horizont = horizont.Trim().PadLeft(2).Substring(0, 2);
            int n = 0;
            while(n < points.Count-1)
            {
                int iter1 = pIndex[n];
                int iter2 = pIndex[n + 1];

                string s2 = iter1.ToString().PadLeft(10);
                string s3 = iter2.ToString().PadLeft(10);
                // For a one-digit type the columns are: type at 4, horizon at 7-8, point numbers
                // in 10-19 and 20-29. These are the positions ConvertFromReb reads.
                string s = "49  " + type + "  " + horizont + " " + s2 + s3;
                writer.WriteLine(s);

                n++;
                if (!connectNeighbours) n++;
            }
        }

        /// <summary>
        /// Returns the index of the first known 3D point within 1e-5, searched in list order; for a
        /// new point it returns what Writer45.Add returns, with Y passed first.
        /// </summary>
        private int getPointIndex(Point3d pt3)
        {
            for (int j = 0; j < writer45.Points3d.Count; j++)
            {
                var p3dExist = writer45.Points3d[j];
                var dist = pt3.DistanceTo(p3dExist);
                if (dist < 1e-5)
                {
                    return j;
                }
            }

            return writer45.Add(pt3.Y, pt3.X, pt3.Z);
        }

        /// <summary>
        /// The same search over the 2D points, using planar distance; a new point is added with Z
        /// 0.
        /// </summary>
        private int getPointIndex(Point2d pt2)
        {
            for (int j = 0; j < writer45.Points2d.Count; j++)
            {
                var p2dExist = writer45.Points2d[j];
                var dist = pt2.GetDistanceTo(p2dExist);
                if (dist < 1e-5)
                {
                    return j;
                }
            }

            return writer45.Add(pt2.Y, pt2.X, 0);
        }

        /// <summary>
        /// Flushes so all written records are in the stream; the caller seeks it to the start
        /// before reading.
        /// </summary>
        public Stream GetStream()
        {
            writer.Flush();
            return Stream;
        }

        /// <summary>
        /// The null checks make a second call do nothing.
        /// </summary>
        public void Dispose()
        {
            writer?.Dispose();
            writer = null;
            Stream?.Dispose();
            Stream = null;
        }
    }
}
