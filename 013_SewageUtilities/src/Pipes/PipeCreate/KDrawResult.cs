/*
 * Observes a TransactionWrapper and records the id of each entity it reports as created while
 * attached. On detach it drops the ids of entities that have since been erased.
 */
using CadPlugin.Common;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace SewageUtilities.Pipes.PipeCreate
{
    public class KDrawResult : TransactionWrapperObserverBase
    {
        public List<ObjectId> CreatedObjects { get; } = new List<ObjectId>();

        protected override void EntityCreated(TransactionWrapper tw, Entity e)
        {
            CreatedObjects.Add(e.Id);
        }

        protected override void Detached(TransactionWrapper tw)
        {
            // ToList iterates over a copy, so removing ids from CreatedObjects inside the loop
            // does not break the enumeration.
            foreach (var id in CreatedObjects.ToList())
            {
                if (tw.GetObjectRead<Entity>(id, true).IsErased)
                    CreatedObjects.Remove(id);
            }
        }
    }
}
