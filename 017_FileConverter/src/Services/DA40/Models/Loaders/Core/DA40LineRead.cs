/*
 * Builds a straight section from a line pair whose radius and clothoid parameter are both within
 * 1e-6 of zero. Only the start, end and length values are set.
 */
using FileConverter.Models.DA40;

namespace FileConverter.Services.DA40.Models.Loaders.Core
{
    internal class DA40LineRead : DA40Read
    {
        public override bool IsMySection(DA40FileLineData data) => IsZero(data.Radius) && IsZero(data.ClothoideA);

        protected override DA40Section CreateSection(DA40FileLineData current, DA40FileLineData next)
        {
            var section = new DA40Line();
            ReadSectionBase(current, next, section);
            return section;
        }
    }
}
