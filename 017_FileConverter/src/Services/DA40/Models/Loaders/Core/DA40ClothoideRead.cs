/*
 * Builds a clothoid section from a line pair with a nonzero clothoid parameter, whatever the
 * radius. A and the start radius come from the current line and the end radius from the next line,
 * all stored as magnitudes. Only the sign of A sets the rotation, with positive meaning clockwise.
 */
using FileConverter.Models.DA40;
using FileConverter.Models.LandXML;
using System;

namespace FileConverter.Services.DA40.Models.Loaders.Core
{
    internal class DA40ClothoideRead : DA40Read
    {
        public override bool IsMySection(DA40FileLineData data) => !IsZero(data.ClothoideA);

        protected override DA40Section CreateSection(DA40FileLineData current, DA40FileLineData next)
        {
            var section = new DA40Clothoide();
            ReadSectionBase(current, next, section);

            section.A = Math.Abs(current.ClothoideA);
            section.StartRadius = Math.Abs(current.Radius);
            section.EndRadius = Math.Abs(next.Radius);

            section.Rotation = current.ClothoideA > 0.0 ? Rotation.Clockwise : Rotation.CounterClockwise;

            return section;
        }
    }
}
