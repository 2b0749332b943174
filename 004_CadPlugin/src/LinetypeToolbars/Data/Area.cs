using CadPlugin.Common;
using myHelpers;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;

namespace CadPlugin.LinetypeToolbars.Data
{
    /// <summary>
    /// A measured line: the polyline (its main entity) drawn in the toolbar entry's linetype, tied
    /// to its label Attribute through extension dictionary entries on the polyline (the twin of
    /// HatchToolbars.Data.Area, without a hatch).
    /// </summary>
    class Area
    {
        /// <summary>
        /// The key under which a label's text stores the link to its polyline; GetMainObject reads
        /// it from the MText.
        /// </summary>
        public static readonly string ExtensionId = ExtensionDictionaryEntries.AreaPolylineLinkId;

        public TransactionData Transaction { get; private set; }
        public Attribute Attribute { get; private set; }
        public Entity MainEntity { get { return this.Boundary; } }
        public Polyline Boundary { get; private set; }

        private Area()
        {
        }

        /// <summary>
        /// ObjectId.Null means the polyline holds no link to a label.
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
            // A polyline carries at most one label; replacing a label needs DeleteAttribute first.
            if (GetAttributeId() != ObjectId.Null)
                throw new InvalidOperationException("Adding new attribute when there is existing one!");
            Attribute = att;
            // Writing extension data needs the polyline opened for write.
            if (!Boundary.IsWriteEnabled)
                Boundary.UpgradeOpen();
            Boundary.SaveExtensionDataObjectId(Transaction.Transaction, att.MainEntity.ObjectId, Attribute.ExtensionId);
        }

        public void AddExistingAttribute(Attribute att)
        {
            // Only checks that the stored link points at this label; nothing is written.
            if (GetAttributeId() != att.MainEntity.ObjectId)
                throw new ArgumentException("Area provided to Attribute is not the one referenced by the Attribute");
            Attribute = att;
        }

        /// <summary>
        /// Erases the label; the polyline (when not erased itself) stops being measured.
        /// </summary>
        public void DeleteAttribute()
        {
            if (Attribute != null)
                Attribute.Delete();
            // Attribute.ExtensionId below is the Attribute type's static key, as in the static
            // Load, so clearing the property first does not affect it.
            Attribute = null;
            if (!Boundary.IsErased)
            {
                if (!Boundary.IsWriteEnabled)
                    Boundary.UpgradeOpen();
                // Removes both the label link and the group mark, so GetMainObject no longer
                // treats the polyline as measured.
                Boundary.RemoveFromExtensionData(Transaction.Transaction, Attribute.ExtensionId, ExtensionDictionaryEntries.ObjectGroupTypeDescription);
            }
        }

        public IEnumerable<Entity> GetAllEntities()
        {
            var toRet = new List<Entity>();
            toRet.Add(Boundary);
            return toRet;
        }

        public static bool IsAreaObjectType(Entity ent)
        {
            // Checks only the type, not the marks; IsAreaEntity checks the marks.
            return ent is Polyline || ent is MText;
        }

        public static bool IsAreaEntity(TransactionData data, Entity e)
        {
            // Opens erased polylines, so a label whose polyline was erased still counts.
            return GetMainObject(data, e, true) != null;
        }

        /// <summary>
        /// Draws the polyline in the toolbar entry's linetype and marks it.
        /// </summary>
        public static Area Create(TransactionData data, Polyline boundary, SingleLinetypeData linetypeData)
        {
            var toReturn = new Area();
            toReturn.Transaction = data;
            toReturn.Boundary = boundary;
            linetypeData.ApplyPattern(boundary);
            // The polyline must already be in the database, because its own handle is stored. A
            // copy with handle 2B0 of a polyline with handle 2A3 still holds "2A3", which is how
            // Load recognises it.
            boundary.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, boundary.ObjectId.Handle.ConvertToString());
            boundary.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectGroupTypeDescription, ExtensionDictionaryEntries.DescriptionAreaPolyline);
            return toReturn;
        }

        public static Polyline GetMainObject(TransactionData data, Entity ent, bool openErased = false)
        {
            if (ent is Polyline)
            {
                // Only polylines marked by Create count, so a plain polyline is not measured.
                if (ent.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.ObjectGroupTypeDescription) == ExtensionDictionaryEntries.DescriptionAreaPolyline)
                    return ent as Polyline;
            }
            else if (ent is MText)
            {
                // The label text stores a link to the polyline.
                ObjectId? oId = ent.LoadFromExtensionDataObjectId(data.Transaction, data.Database, ExtensionDictionaryEntries.AreaPolylineLinkId, 0);
                // A stored null link counts as no link.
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
                pl.RemoveFromExtensionData(data.Transaction, ExtensionDictionaryEntries.ObjectGroupTypeDescription, Attribute.ExtensionId);
                // A stripped copy is treated like an unmarked polyline.
                return null;
            }
            var toRet = new Area();
            toRet.Transaction = data;
            toRet.Boundary = pl;
            return toRet;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Area a))
                return false;
            // Two Area objects are equal when they wrap the same polyline.
            return a.MainEntity.ObjectId == this.MainEntity.ObjectId;
        }

        public override int GetHashCode()
        {
            // Hashes the handle, which is the same for equal ids, so this stays consistent with
            // Equals.
            return this.MainEntity.ObjectId.Handle.Value.GetHashCode();
        }
    }
}
