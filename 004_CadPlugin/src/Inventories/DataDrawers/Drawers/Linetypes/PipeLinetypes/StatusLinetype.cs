/*
 * Returns the drainage-type linetype of the stored object's sewage record.
 */
namespace CadPlugin.Inventories.DataDrawers.Drawers.Linetypes.PipeLinetypes
{
    class StatusLinetype : PipeLinetype
    {
        public override string GetLinetype()
        {
            string result = "";
            result = GetEntwaesserungsartLinetype(obj.Abwasser);
            return result;
        }
    }
}
