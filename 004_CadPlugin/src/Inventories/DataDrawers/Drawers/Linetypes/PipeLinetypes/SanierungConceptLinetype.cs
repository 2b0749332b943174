/*
 * Returns the continuous linetype for every object, without reading the stored object.
 */
using CadPlugin.Inventories.Linetypes;

namespace CadPlugin.Inventories.DataDrawers.Drawers.Linetypes.PipeLinetypes
{
    class SanierungConceptLinetype : PipeLinetype
    {
        public override string GetLinetype()
        {
            return LinetypeManager.Continuous;
        }
    }
}
