/*
 * Base type for every drawer: it ties a drawer to one Vehicle, and subclasses supply drawing,
 * deletion, disposal and the ids of the entities they own. GetCopy builds on GetObjectIds to
 * return in-memory clones of those entities.
 */
using System;
using System.Collections.Generic;
using Autotrack.Models.VehicleModels;
using Ninject;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models.Drawing
{
    public abstract class Drawer : IDrawerDuplicate, IDisposable
    {
        public Vehicle Vehicle { get; }
        public abstract IEnumerable<ObjectId> GetObjectIds();
        public abstract void Draw(TransactionWrapper tw);
        public abstract void Delete(Document doc);

        protected Drawer(Vehicle vehicle)
        {
            Vehicle = vehicle;
        }

        protected GlobalSettings getSettings() => myPlugin.DI.Get<GlobalSettings>();

        public abstract void Dispose();

        /// <summary>
        /// Opens each owned entity for write, clones it and disposes the opened object; a clone
        /// that is not an Entity aborts the whole copy with NotSupportedException.
        /// </summary>
        public virtual IEnumerable<Entity> GetCopy(TransactionWrapper tw)
        {
            var copies = new List<Entity>();
            var ids = GetObjectIds();
            foreach (var id in ids)
            {
                using var obj = tw.GetObjectWrite<Entity>(id, false);
                var clone = obj.Clone() as Entity;
                if (clone == null)
                    throw new NotSupportedException(string.Format("Unable to create clone entity for {0}!", obj));

                copies.Add(clone);
            }
            return copies;
        }
    }
}
