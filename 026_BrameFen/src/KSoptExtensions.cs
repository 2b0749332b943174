/*
 * Declares an empty public class with no members or behavior.
 */
using BrameFen.CADModels;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen
{
    public class KSoptExtensions
    {

    }
}
