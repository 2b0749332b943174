/*
 * Kinds of LandXML vertical profile element, with fixed numeric values 0 to 2.
 */
namespace FileConverter.Models.LandXML.Profiles
{
    enum LandXMLProfileType
    {
        PVI = 0,
        CircCurve = 1,
        ParaCurve = 2,
    }
}
