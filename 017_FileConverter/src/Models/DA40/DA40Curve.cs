/*
 * Circular arc section of a DA40 axis, adding its turning direction and radius.
 */
using FileConverter.Models.LandXML;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Models.DA40
{
    internal class DA40Curve : DA40Section
    {
        public override DA40SectionType SectionType => DA40SectionType.Arc;

        public Rotation Rotation { get; set; }
        public double Radius { get; set; }
    }
}
