using System.Linq;
using Isybau2015;
using Inventory.CAD.CadToInventories.Datas;

namespace Inventory.CAD.CadToInventories.Datas
{
    /// <summary> Pipes and shafts collected from the drawing for a new inventory (004 CadToInventory). </summary>
    public class DataManager
    {
        public System.Collections.Generic.List<GeometryAssignment.Data.Pipe> Pipes { get; } = new System.Collections.Generic.List<GeometryAssignment.Data.Pipe>();
        public System.Collections.Generic.List<GeometryAssignment.Data.Shaft> Shafts { get; } = new System.Collections.Generic.List<GeometryAssignment.Data.Shaft>();
    }
}

namespace Inventory.CAD.CadToInventories
{
    /// <summary> ISYBAU master data from objects collected in the drawing. </summary>
    public static class CreateIsybau
    {
        /// <summary> One master-data collective with the pipes and shafts; null when there are none. </summary>
        public static Identifikation CreateFromData(DataManager mgr)
        {
            if (mgr == null || (mgr.Pipes.Count == 0 && mgr.Shafts.Count == 0))
                return null;

            var id = new Identifikation();
            id.AddDefaultAdminData();
            var stamm = id.AddMainData("STA01");
            foreach (var a in mgr.Pipes.Select(p => p.Abwasser).Concat(mgr.Shafts.Select(s => s.Abwasser)))
            {
                a.Parent = stamm;
                stamm.AbwassertechnischeAnlagen.Add(a);
            }
            return id;
        }
    }
}
