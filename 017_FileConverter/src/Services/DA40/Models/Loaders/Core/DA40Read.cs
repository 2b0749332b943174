/*
 * Base for the readers that turn two consecutive DA40 lines into one section. ReadSection checks
 * IsMySection on the current line and throws ArgumentException if it fails, then calls the
 * subclass's CreateSection. ReadSectionBase fills the start values from the current line and the
 * end values from the next line.
 */
using FileConverter.Models.DA40;
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Services.DA40.Models.Loaders.Core
{
    internal abstract class DA40Read
    {
        public abstract bool IsMySection(DA40FileLineData data);
        protected abstract DA40Section CreateSection(DA40FileLineData current, DA40FileLineData next);

        public DA40Section ReadSection(DA40FileLineData current, DA40FileLineData next)
        {
            DA40Section section;
            if (!IsMySection(current))
            {
                string name = "Section doesn't belong to loader (" + this.GetType().Name + ")";
                throw new ArgumentException(name);
            }

            section = CreateSection(current, next);
            return section;
        }

        protected void ReadSectionBase(DA40FileLineData current, DA40FileLineData next, DA40Section section)
        {
            section.StartStation = current.Station;
            section.StartDirection = current.Direction.To3d();
            section.StartPoint = current.Point.To3d();

            section.EndStation = next.Station;
            section.EndDirection = next.Direction.To3d();
            section.EndPoint = next.Point.To3d();

            // The length is taken from the next line, not the current one. This matches the
            // writer, which puts each section's length on the line that follows it.
            section.Length = next.Length;
        }

        /// <summary>
        /// A radius of 0.0000005 counts as zero here, so a line with that radius is claimed by the
        /// line reader rather than the arc reader.
        /// </summary>
        protected bool IsZero(double d) => Math.Abs(d) < 0.000001;
    }
}
