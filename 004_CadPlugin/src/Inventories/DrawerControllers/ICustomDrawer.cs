namespace CadPlugin.Inventories.DrawerControllers
{
    /// <summary>
    /// Marks the drawer classes of a main drawer's ".Drawers" namespace; MainDrawer creates each
    /// one and hands the point drawers (ICustomDrawerPunkt) their points.
    /// </summary>
    interface ICustomDrawer
    {
    }
}
