/*
 * Declares an empty public class with no members.
 */
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.CADModels;
using CadPlugin.RenlaTro.CADModels.UpdateToolInformation.OffsetCalculators;
using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro
{
    public class KSoptExtensions
    {
    }
}
