using System.Collections.Generic;
using System.Linq;
using _draviTix.Models.NAS;
using Autodesk.AutoCAD.DatabaseServices;

namespace _draviTix.Models.DrawingData.Drawers
{
    /// <summary> The ids of the entities one drawing run created, by kind; hatches by NAS type. </summary>
    public class CreatedEntitiesCollection
    {
        private readonly SelectedOrder order;
        private readonly List<ObjectId> texts = new List<ObjectId>();
        private readonly List<ObjectId> circles = new List<ObjectId>();
        private readonly List<ObjectId> polylines = new List<ObjectId>();
        private readonly List<ObjectId> blocks = new List<ObjectId>();
        private readonly Dictionary<string, List<ObjectId>> hatches = new Dictionary<string, List<ObjectId>>();

        public CreatedEntitiesCollection(SelectedOrder order)
        {
            this.order = order;
        }

        public IEnumerable<ObjectId> Texts => texts;
        public IEnumerable<ObjectId> Circles => circles;
        public IEnumerable<ObjectId> Polylines => polylines;
        public IEnumerable<ObjectId> Blocks => blocks;

        public void Add(Entity entity)
        {
            switch (entity)
            {
                case MText _:
                case DBText _:
                    texts.Add(entity.ObjectId);
                    break;
                case Circle _:
                    circles.Add(entity.ObjectId);
                    break;
                case Polyline _:
                    polylines.Add(entity.ObjectId);
                    break;
                case BlockReference _:
                    blocks.Add(entity.ObjectId);
                    break;
            }
        }

        public void AddHatch(NASTypeName name, Hatch hatch)
        {
            if (!hatches.TryGetValue(name.Id, out var list))
                hatches[name.Id] = list = new List<ObjectId>();
            list.Add(hatch.ObjectId);
        }

        /// <summary> The hatches per NAS type in the selected order (top first), then the other types'. </summary>
        public IEnumerable<IEnumerable<ObjectId>> GetHatchesTopDown()
        {
            var ids = order.Order.Select(x => x.Id).ToList();
            foreach (var id in ids)
                if (hatches.TryGetValue(id, out var list))
                    yield return list;
            foreach (var pair in hatches.Where(x => !ids.Contains(x.Key)))
                yield return pair.Value;
        }
    }
}
