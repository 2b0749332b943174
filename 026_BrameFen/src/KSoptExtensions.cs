using BrameFen.CADModels;
using ZwSoft.ZwCAD.Geometry;

namespace BrameFen
{
    public class KSoptExtensions
    {

    }
}
