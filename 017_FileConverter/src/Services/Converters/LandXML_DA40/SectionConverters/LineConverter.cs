/*
 * Converts straight sections in both directions. A line carries only the shared geometry and
 * stationing, so each method creates the target object and lets ConverterBase do all the copying.
 */
using FileConverter.Axis.Models;
using FileConverter.Models.DA40;
using FileConverter.Services.Converters.DA40.SectionConverters.Core;

namespace FileConverter.Services.Converters.LandXML_DA40.SectionConverters
{
    class LineConverter : ConverterBase
    {

        public LandXMLSectionLine Convert(DA40Line l)
        {
            LandXMLSectionLine nl = new LandXMLSectionLine();
            FillLandXML(l, nl);
            return nl;
        }

        public DA40Line Convert(LandXMLSectionLine s)
        {
            DA40Line nl = new DA40Line();
            FillDA40(s, nl);
            return nl;
        }
    }
}
