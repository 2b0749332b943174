/*
 * One vertical profile point: station, height, curve radius and curve length, with its profile
 * type.
 */
namespace FileConverter.Models.LandXML.Profiles
{
    internal class LandXMLProfile
    {
        public double Station { get; set; }
        public double Height { get; set; }
        public double Radius { get; set; }
        public double Length { get; set; }

        public LandXMLProfileType Profile { get; set; }
    }
}
