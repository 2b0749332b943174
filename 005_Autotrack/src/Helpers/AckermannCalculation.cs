/*
 * Declares an empty helper class with no members or behavior.
 */
using Autodesk.AutoCAD.Geometry;


namespace Autotrack.Helpers
{
    class AckermannCalculation
    {
    }
}
