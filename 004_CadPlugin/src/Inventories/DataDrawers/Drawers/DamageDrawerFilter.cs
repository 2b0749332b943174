/*
 * Collects damages per station for drawing, and subclasses turn the collected map into
 * FilteredDrawingData. Damages accumulate across AddStation and AddDamages calls until Clear
 * empties the map.
 */
using System.Collections.Generic;
using System.Linq;
using CadPlugin.Inventories.Damages;

namespace CadPlugin.Inventories.DataDrawers.Drawers;

internal abstract class DamageDrawerFilter
{
    protected Dictionary<DamageStation, List<SingleDamage>> Data = new Dictionary<DamageStation, List<SingleDamage>>();
    
    public abstract FilteredDrawingData GetFilteredData();

    /// <summary>
    /// The station itself is passed as the damage sequence, so every damage it enumerates is
    /// appended.
    /// </summary>
    public void AddStation(DamageStation station) => AddDamages(station, station);
    
    public void AddDamages(DamageStation station, IEnumerable<SingleDamage> damages)
    {
        if (!Data.ContainsKey(station)) Data.Add(station, new List<SingleDamage>());
        
        var currentDamages = Data[station];
        currentDamages.AddRange(damages.ToArray());
    }

    public void Clear()
    {
        Data.Clear();
    }
}
