/*
 * Builds an arc section from a line pair whose radius is nonzero and whose clothoid parameter is
 * zero. The sign of the radius sets the rotation and its magnitude is stored; for example, -250
 * becomes a counter-clockwise arc of radius 250.
 */
using FileConverter.Models.DA40;
using FileConverter.Models.LandXML;
using System;

namespace FileConverter.Services.DA40.Models.Loaders.Core
{
    internal class DA40ArcRead : DA40Read
    {
        public override bool IsMySection(DA40FileLineData data) => !IsZero(data.Radius) && IsZero(data.ClothoideA);

        protected override DA40Section CreateSection(DA40FileLineData current, DA40FileLineData next)
        {
            var section = new DA40Curve();
            ReadSectionBase(current, next, section);

            section.Radius = Math.Abs(current.Radius);
            section.Rotation = current.Radius > 0 ? Rotation.Clockwise : Rotation.CounterClockwise;

            return section;
        }
    }
}
