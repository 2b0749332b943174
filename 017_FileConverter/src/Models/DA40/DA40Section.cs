/*
 * Fields shared by every DA40 section: station range, start and end points and directions, and
 * length. Each subclass fixes SectionType to tell line, arc and clothoid apart.
 */
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Models.DA40
{
    internal abstract class DA40Section
    {
        public abstract DA40SectionType SectionType { get; }
        public double StartStation { get; set; }
        public double EndStation { get; set; }
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public Vector3d StartDirection { get; set; }
        public Vector3d EndDirection { get; set; }
        public double Length { get; set; }
    }
}
