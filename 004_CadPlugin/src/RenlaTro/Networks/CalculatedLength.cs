/*
 * Carries two computed lengths of a pipe segment: one measured in plan, one in space.
 */
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.SewageHelpers;
using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro.Networks
{
    public class CalculatedLength
    {
        public double Length2d { get; set; }
        public double Length3d { get; set; }
    }
}
