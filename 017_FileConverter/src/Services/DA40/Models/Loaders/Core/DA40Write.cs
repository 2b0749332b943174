/*
 * Base for the writers that turn a section into DA40 line data. Each writer owns one buffer that
 * is reused across calls. Fill writes the section's start values plus the previous section's
 * length, FillEnd writes the end values and the section's own length, and subclasses add their own
 * fields. Callers must take GetLineData after each fill, before the next fill clears the buffer.
 */
using FileConverter.Models.DA40;
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Services.DA40.Models.Loaders.Core
{
    internal abstract class DA40Write
    {
        public abstract bool IsMySection(DA40Section section);
        protected abstract void FillInternal(DA40Section section);
        protected abstract void FillEndInternal(DA40Section section);

        protected readonly DA40FileLineData Buffer = new DA40FileLineData();
        public DA40FileLineData GetLineData() => Buffer.Clone();

        public virtual void Fill(DA40Section previous, DA40Section section)
        {
            if (!IsMySection(section))
            {
                string name = "Section (" + section.GetType().Name + ") doesn't belong to loader (" + this.GetType().Name + ")";
                throw new ArgumentException(name);
            }

            // Clearing first keeps radius and clothoid parameter from an earlier section out of
            // this line when a subclass leaves them unset.
            Buffer.Clear();
            Buffer.Station = section.StartStation;
            Buffer.Point = section.StartPoint.To2d();
            Buffer.Direction = section.StartDirection.To2d();
            // The first section has no predecessor, so its line gets length 0.
            Buffer.Length = previous?.Length ?? 0;
            FillInternal(section);
        }

        public virtual void FillEnd(DA40Section section)
        {
            if (!IsMySection(section))
            {
                string name = "Section (" + section.GetType().Name + ") doesn't belong to loader (" + this.GetType().Name + ")";
                throw new ArgumentException(name);
            }

            Buffer.Clear();
            Buffer.Station = section.EndStation;
            Buffer.Point = section.EndPoint.To2d();
            Buffer.Direction = section.EndDirection.To2d();
            Buffer.Length = section.Length;
            FillEndInternal(section);
        }
    }
}
