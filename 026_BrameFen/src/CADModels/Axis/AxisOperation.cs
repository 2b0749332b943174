using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using BrameFen.CADModels.LSection;
using CadPlugin.RenlaTro.Networks;

namespace BrameFen.CADModels.Axis
{
    /// <summary>
    /// The road axis associated with a longitudinal section gives the shafts their cover (DMP)
    /// heights (written from LSDrawer, which applies it before each section is drawn).
    /// </summary>
    public static class AxisOperation
    {
        /// <summary>
        /// Sets the DMP height of the network's main shafts to the axis' gradient height at their
        /// position; nothing changes when the section has no axis or no gradient.
        /// </summary>
        public static void ApplyAxisHeight(Document doc, short lsIndex, SewageNetwork network)
        {
            var shafts = network.GetMainPathShafts().ToList();
            var heights = LSManager.GetAxisZOnGradient(doc, lsIndex,
                shafts.Select(s => CADGraphicsConverter.ToCADPoint(s.CenterDMP)).ToArray());
            if (heights == null)
                return;
            for (int i = 0; i < shafts.Count; i++)
                shafts[i].CenterDMP = CADGraphicsConverter.FromCADPoint(heights[i]);
        }
    }
}
