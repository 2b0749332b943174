/*
 * Result types of DamageDrawerFilter.GetFilteredData: a list of stations, each paired with its
 * list of damages.
 */
using System.Collections.Generic;
using CadPlugin.Inventories.Damages;

namespace CadPlugin.Inventories.DataDrawers.Drawers;

internal class FilteredStation
{
    public DamageStation Station { get; set; }

    public List<SingleDamage> Damages { get; private set; } = new List<SingleDamage>();
}

internal class FilteredDrawingData
{
    public List<FilteredStation> Stations { get; private set; } = new List<FilteredStation>();
}
