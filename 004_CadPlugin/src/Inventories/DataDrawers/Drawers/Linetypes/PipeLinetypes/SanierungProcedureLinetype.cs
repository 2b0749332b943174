/*
 * Returns the drainage-type linetype of the stored object's sewage record.
 */
namespace CadPlugin.Inventories.DataDrawers.Drawers.Linetypes.PipeLinetypes
{
    class SanierungProcedureLinetype : PipeLinetype
    {
        public override string GetLinetype()
        {
            return GetEntwaesserungsartLinetype(obj.Abwasser);
        }
    }
}
