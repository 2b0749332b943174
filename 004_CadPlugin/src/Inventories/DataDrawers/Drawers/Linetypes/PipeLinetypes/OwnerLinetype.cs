/*
 * Draws the drainage-type linetype only for owner code "K", and continuous otherwise.
 */
using CadPlugin.Inventories.Linetypes;

namespace CadPlugin.Inventories.DataDrawers.Drawers.Linetypes.PipeLinetypes
{
    class OwnerLinetype : PipeLinetype
    {
        public override string GetLinetype()
        {
            // Climbs three parent levels to reach the owners collection; a null ownership falls
            // through to continuous.
            var owner = obj.Abwasser.Parent.Parent.Parent.Owners.GetOwnership(obj.Abwasser);
            string result = LinetypeManager.Continuous;

            if (owner?.Owner == "K") result = GetEntwaesserungsartLinetype(obj.Abwasser);
            return result;
        }
    }
}
