/*
 * Writer for straight DA40 sections. It claims only DA40Line and adds nothing to the buffer at
 * start or end, because a line has no radius or parameter to record.
 */
using FileConverter.Services.DA40.Models.Loaders.Core;
using FileConverter.Models.DA40;

namespace FileConverter.Services.Converters.LandXML_DA40.Loaders
{
    class DA40LineWrite : DA40Write
    {
        public override bool IsMySection(DA40Section section)
        {
            return section is DA40Line;
        }

        protected override void FillInternal(DA40Section section)
        {
        }

        protected override void FillEndInternal(DA40Section section)
        {
        }
    }
}
