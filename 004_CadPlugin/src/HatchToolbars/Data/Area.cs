using CadPlugin.Common;
using myHelpers;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;

namespace CadPlugin.HatchToolbars.Data
{
    /// <summary>
    /// A hatched area: the closed boundary polyline (its main entity) and the hatch filling it, tied
    /// to its label Attribute through extension dictionary entries on the boundary.
    /// </summary>
    class Area
    {
        /// <summary>
        /// Key under which the hatch and the label text store the boundary's id; GetMainObject
        /// reads it.
        /// </summary>
        public static readonly string ExtensionId = ExtensionDictionaryEntries.AreaPolylineLinkId;

        public TransactionData Transaction { get; private set; }
        public Attribute Attribute { get; private set; }
        public Entity MainEntity { get { return this.Boundary; } }
        public Polyline Boundary { get; private set; }
        public Hatch Hatch { get; private set; }

        private Area()
        {
        }

        /// <summary>
        /// Returns ObjectId.Null when the boundary holds no label link.
        /// </summary>
        public ObjectId GetAttributeId()
        {
            ObjectId? oId = Boundary.LoadFromExtensionDataObjectId(Transaction.Transaction, Transaction.Database, Attribute.ExtensionId);
            if (oId.HasValue)
                return oId.Value;
            return ObjectId.Null;
        }

        public void AddNewAttribute(Attribute att)
        {
            // An area has at most one label; a second one is refused.
            if (GetAttributeId() != ObjectId.Null)
                throw new InvalidOperationException("Adding new attribute when there is existing one!");
            Attribute = att;
            // Load opens the boundary for read, and writing extension data needs write access.
            if (!Boundary.IsWriteEnabled)
                Boundary.UpgradeOpen();
            Boundary.SaveExtensionDataObjectId(Transaction.Transaction, att.MainEntity.ObjectId, Attribute.ExtensionId);
        }

        public void AddExistingAttribute(Attribute att)
        {
            // The link must already exist on the boundary and point at this label's entity.
            if (GetAttributeId() != att.MainEntity.ObjectId)
                throw new ArgumentException("Area provided to Attribute is not the one referenced by the Attribute");
            Attribute = att;
        }

        /// <summary>
        /// Erases the label; the boundary (when not erased itself) stops being an area, its hatch
        /// goes with an erased boundary.
        /// </summary>
        public void DeleteAttribute()
        {
            if (Attribute != null)
                Attribute.Delete();
            Attribute = null;
            // Removing the group type description means GetMainObject no longer accepts this
            // polyline as an area.
            if (!Boundary.IsErased)
            {
                if (!Boundary.IsWriteEnabled)
                    Boundary.UpgradeOpen();
                Boundary.RemoveFromExtensionData(Transaction.Transaction, Attribute.ExtensionId, ExtensionDictionaryEntries.ObjectGroupTypeDescription);
            }
            else if (Hatch != null && !Hatch.IsErased)
            {
                // Load opens the hatch for read, so it is upgraded before erasing.
                if (!Hatch.IsWriteEnabled)
                    Hatch.UpgradeOpen();
                Hatch.Erase();
            }
        }

        public IEnumerable<Entity> GetAllEntities()
        {
            var toRet = new List<Entity>();
            // The boundary is always first; the hatch follows only when one was found.
            toRet.Add(Boundary);
            if (Hatch != null)
                toRet.Add(Hatch);
            return toRet;
        }

        public static bool IsAreaObjectType(Entity ent)
        {
            // MText counts because the label text also stores the boundary link.
            return ent is Polyline || ent is Hatch || ent is MText;
        }

        public static bool IsAreaEntity(TransactionData data, Entity e)
        {
            // Erased boundaries are opened too, so an entity linked to an erased boundary still
            // counts.
            return GetMainObject(data, e, true) != null;
        }

        /// <summary>
        /// Creates the hatch of the boundary (the toolbar entry's pattern) and links both.
        /// </summary>
        public static Area Create(TransactionData data, Polyline boundary, SingleHatchData hatchData)
        {
            var toReturn = new Area();
            toReturn.Transaction = data;
            toReturn.Boundary = boundary;
            Hatch hatch = data.Transaction.CreateEntity<Hatch>(data.ModelSpace);
            toReturn.Hatch = hatch;
            hatchData.ApplyPattern(hatch, boundary);
            // Each entity is stamped with its own handle; Load treats a boundary whose stamp
            // differs from its handle as a copy.
            boundary.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, boundary.ObjectId.Handle.ConvertToString());
            hatch.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, hatch.ObjectId.Handle.ConvertToString());
            // The boundary points to the hatch and the hatch points back, so either one leads to
            // the area.
            boundary.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectGroupTypeDescription, ExtensionDictionaryEntries.DescriptionAreaPolyline);
            boundary.SaveExtensionDataObjectId(data.Transaction, hatch.ObjectId, ExtensionDictionaryEntries.AreaHatchLinkId);
            hatch.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectGroupTypeDescription, ExtensionDictionaryEntries.DescriptionAreaHatch);
            hatch.SaveExtensionDataObjectId(data.Transaction, boundary.ObjectId, ExtensionDictionaryEntries.AreaPolylineLinkId);
            return toReturn;
        }

        public static Polyline GetMainObject(TransactionData data, Entity ent, bool openErased = false)
        {
            if (ent is Polyline)
            {
                // A polyline is an area only while it carries the area description.
                if (ent.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.ObjectGroupTypeDescription) == ExtensionDictionaryEntries.DescriptionAreaPolyline)
                    return ent as Polyline;
            }
            else if (ent is Hatch || ent is MText)
            {
                // The area hatch and the label text store a link to the boundary.
                ObjectId? oId = ent.LoadFromExtensionDataObjectId(data.Transaction, data.Database, ExtensionDictionaryEntries.AreaPolylineLinkId, 0);
                if (oId.HasValue && oId.Value != ObjectId.Null)
                    return data.Transaction.GetObject(oId.Value, OpenMode.ForRead, openErased) as Polyline;
            }
            return null;
        }

        public static Area Load(TransactionData data, Entity ent, bool openErased = false)
        {
            Polyline pl = GetMainObject(data, ent, openErased);
            if (pl == null)
                return null;
            // A copied boundary keeps the copied personal id: its stale link data is stripped.
            if (pl.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId) != pl.ObjectId.Handle.ConvertToString())
            {
                // The copy loses its area description and links, so later loads reject it at
                // GetMainObject.
                pl.RemoveFromExtensionData(data.Transaction, ExtensionDictionaryEntries.ObjectGroupTypeDescription, ExtensionDictionaryEntries.AreaHatchLinkId, Attribute.ExtensionId);
                return null;
            }
            var toRet = new Area();
            toRet.Transaction = data;
            toRet.Boundary = pl;
            ObjectId? hId = pl.LoadFromExtensionDataObjectId(data.Transaction, data.Database, ExtensionDictionaryEntries.AreaHatchLinkId);
            if (hId.HasValue && hId.Value != ObjectId.Null)
                toRet.Hatch = data.Transaction.GetObject(hId.Value, OpenMode.ForRead, openErased) as Hatch;
            return toRet;
        }

        public override bool Equals(object obj)
        {
            // Two Area objects loaded separately for the same boundary are equal.
            if (!(obj is Area a))
                return false;
            return a.MainEntity.ObjectId == this.MainEntity.ObjectId;
        }

        public override int GetHashCode()
        {
            // Same ObjectId means same handle, so the hash agrees with Equals.
            return this.MainEntity.ObjectId.Handle.Value.GetHashCode();
        }
    }
}
