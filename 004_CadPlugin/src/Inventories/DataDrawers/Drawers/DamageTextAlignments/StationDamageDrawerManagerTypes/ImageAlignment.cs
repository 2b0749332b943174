/*
 * Two orientation choices: horizontal, or perpendicular to the pipe.
 */
namespace CadPlugin.Inventories.DataDrawers.Drawers.DamageTextAlignments.StationDamageDrawerManagerTypes
{
    enum ImageAlignment
    {
        Horizontal = 0,
        PerpendicularToPipe = 1,
    }
}
