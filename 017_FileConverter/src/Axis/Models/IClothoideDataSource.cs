/*
 * Describes a clothoid only by its start and end points and its tangent directions there.
 */
using Autodesk.AutoCAD.Geometry;
namespace FileConverter.Axis.Models
{
    internal interface IClothoideDataSource
    {
        Point3d StartPoint { get; set; }
        Point3d EndPoint { get; set; }
        Vector3d StartDir { get; set; }
        Vector3d EndDir { get; set; }
    }
}
