/*
 * Holds two lists of drawing object ids for one element, texts and other entities. The class can
 * add to them, while the interface exposes them read-only.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

namespace CadPlugin.RenlaTro.CADModels
{
    class ElementEntities : IElementEntities
    {
        public ICollection<ObjectId> Texts { get; } = new List<ObjectId>();

        public ICollection<ObjectId> Entities { get; } = new List<ObjectId>();
        IEnumerable<ObjectId> IElementEntities.Texts => Texts;

        IEnumerable<ObjectId> IElementEntities.Entities => Entities;
    }
}
