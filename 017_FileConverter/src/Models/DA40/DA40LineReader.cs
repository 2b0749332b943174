/*
 * Parses the fields of one fixed-column DA40 text line, which is given with its line index for
 * error messages. Each getter cuts its columns with Substring and converts them through GetInt or
 * GetDouble. Any parse failure becomes a DA40Exception naming the field, the line index and the
 * whole line. The column layout matches the one DA40SectionLineGenerator writes.
 */
using CadPlugin.Common;
using FileConverter.Helpers;
using System;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.Geometry;
using Vector2d = MyUtilities.Geometry.Vector2d;

namespace FileConverter.Models.DA40
{
    internal class DA40LineReader
    {
        readonly string source;
        readonly int lineIndex;
        public DA40LineReader(string source, int lineIndex)
        {
            this.source = source;
            this.lineIndex = lineIndex;
        }

        /// <summary>
        /// The parameter shadows the field of the same name, so this.source is needed to append the
        /// raw line.
        /// </summary>
        DA40Exception GetException(string source)
        {
            string message = $"Invalid value of {source}, on line {lineIndex} \n" + this.source;
            return new DA40Exception(message);
        }

        int GetInt(string s, [CallerMemberName] string caller = null)
        {
            try
            {
                return int.Parse(s);
            }
            catch (Exception)
            {
                // CallerMemberName supplies the calling getter's name, and Substring(3) drops its
                // first three characters, e.g. GetStation becomes Station.
                var ex = this.GetException(caller.Substring(3));
                throw ex;
            }
        }

        double GetDouble(string s, [CallerMemberName] string caller = null)
        {
            try
            {
                return DoubleHelper.ParseInvariantDouble(s);
            }
            catch (Exception)
            {
                var ex = this.GetException(caller.Substring(3));
                throw ex;
            }
        }

        public int GetAxisNumber()
        {
            // Tries both axis columns, then each single column, so a field like 7x still yields 7.
            // Exceptions from the failed attempts are discarded.
            var line = this.source.Substring(3, 2);
            try
            {
                return GetInt(line);
            }
            catch { }
            try
            {
                return GetInt(line.Substring(0, 1));
            }
            catch { }
            try
            {
                return GetInt(line.Substring(1, 1));
            }
            catch { }
            throw this.GetException("AxisNumber");
        }

        public double GetStation()
        {
            // A line shorter than the requested columns makes Substring throw
            // ArgumentOutOfRangeException, which is not wrapped in a DA40Exception.
            var line = this.source.Substring(5, 10);
            return GetDouble(line);
        }

        public double GetLength()
        {
            var line = this.source.Substring(15, 8);
            return GetDouble(line);
        }
        public double GetRadius()
        {
            var line = this.source.Substring(23, 12);
            return GetDouble(line);
        }

        public double GetClothoideA()
        {
            var line = this.source.Substring(35, 9);
            return GetDouble(line);
        }

        public Vector3d GetDirection()
        {
            var line = this.source.Substring(44, 12);
            var value = GetDouble(line);
            var angle = AngleConverter.GonToDeg(value);
            var vector = Vector2d.YAxis.Rotate(-angle);
            var vector2d = vector.ToCADVector();
            return new Vector3d(vector2d.X, vector2d.Y, 0);
        }

        public Point3d GetPoint()
        {
            var line1 = this.source.Substring(56, 12);
            var line2 = this.source.Substring(68, 12);
            var x = GetDouble(line1);
            var y = GetDouble(line2);
            return new Point3d(x, y, 0);
        }
    }
}
