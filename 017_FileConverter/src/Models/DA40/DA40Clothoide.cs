/*
 * Clothoid section of a DA40 axis, adding the parameter A, turning direction and the radii at its
 * start and end.
 */
using FileConverter.Models.LandXML;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Models.DA40
{
    internal class DA40Clothoide : DA40Section
    {
        public override DA40SectionType SectionType => DA40SectionType.Clothoide;
        public double A { get; set; }
        public Rotation Rotation { get; internal set; }
        public double StartRadius { get; set; }
        public double EndRadius { get; set; }
    }
}
