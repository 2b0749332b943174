/*
 * Holds one element's drawn object ids, split into texts and other entities; the interface exposes
 * them only as sequences.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels
{
    internal class ElementEntities : IElementEntities
    {
        IEnumerable<ObjectId> IElementEntities.Texts { get => Texts; }
        IEnumerable<ObjectId> IElementEntities.Entities { get => Entities; }

        public ICollection<ObjectId> Texts { get; } = new List<ObjectId>();
        public ICollection<ObjectId> Entities { get; } = new List<ObjectId>();
    }
}
