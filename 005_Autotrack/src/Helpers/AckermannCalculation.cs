using ZwSoft.ZwCAD.Geometry;


namespace Autotrack.Helpers
{
    class AckermannCalculation
    {
    }
}
