namespace CadPlugin.Inventories.DataDrawers.Drawers;

/// <summary>
/// The plot scales (1:250 … 1:5000) the text sizes of an inventory drawing are chosen for.
/// </summary>
public enum Scale
{
    _250,
    _500,
    _1000,
    _5000,
}
