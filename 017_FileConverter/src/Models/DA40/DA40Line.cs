/*
 * Straight section of a DA40 axis, adding nothing beyond the base fields.
 */
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Models.DA40
{
    internal class DA40Line : DA40Section
    {
        public override DA40SectionType SectionType => DA40SectionType.Line;

    }
}
