using myHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

using CadPlugin.HatchToolbars.Data.TableDatas;

namespace CadPlugin.HatchToolbars.Data
{
    /// <summary>
    /// Verwaltung von den beiden Elementen "Area" und "Attribute" in der ganzen Applikation. Die Elemente können hier geladen werden und es wird dafür gesorgt, 
    /// dass das Element nur einmal in der Ram-Datenbank liegen kann.
    /// </summary>
    class Manager
    {
        private TransactionData Transaction;
        private Dictionary<string, Table> Tables = new Dictionary<string, Table>();
        private Dictionary<ObjectId, Area> Areas = new Dictionary<ObjectId, Area>();
        private Dictionary<ObjectId, Attribute> Attributes = new Dictionary<ObjectId, Attribute>();

        public Manager(TransactionData transaction)
        {
            this.Transaction = transaction;
        }

        #region Get Member
        /// <summary>
        /// Funktion liefert "Attribute" in Instanz, wenn die Attribute über die Hauptobjekte gelesen werden sollen.
        /// </summary>
        public Attribute GetAttribute(ObjectId id)
        {
            // A cache hit returns without opening the object, so a label already loaded is never
            // read again.
            if (this.Attributes.ContainsKey(id))
                return this.Attributes[id];

            // Any id may lead to either a hatch boundary or a label; Load resolves both sides of
            // the pair.
            Entity ent = this.Transaction.Transaction.GetObject(id, OpenMode.ForRead) as Entity;
            if (ent == null)
                return null;

            Area area = this.Load(ent, false);
            if (area == null)
                return null;
            return area.Attribute;
        }

        /// <summary>
        /// Funktion liefert "Area" in Instanz, wenn die Fläche über die Hauptobjekte gelesen werden sollen.
        /// </summary>
        public Area GetArea(ObjectId id)
        {
            if (this.Areas.ContainsKey(id))
                return this.Areas[id];

            Entity ent = this.Transaction.Transaction.GetObject(id, OpenMode.ForRead) as Entity;
            if (ent == null)
                return null;

            Area area = this.Load(ent, false);
            if (area == null)
                return null;
            return area;
        }

        /// <summary>
        /// Funktion liefert "Table" in Instanz.
        /// </summary>
        public Table GetTable(string id)
        {
            // Returns null when no table with this id exists; the lookup itself caches a found
            // table.
            if (this.Tables.ContainsKey(id))
                return this.Tables[id];
            Table table = LoadExistingTable(id);
            if (table == null)
                return null;

            return table;
        }

        #endregion
        #region Create/Load

        /// <summary>
        /// Funktion zur Erzeugung von "Area" und "Attribute" mit den gleich vorgegebenen Werten.
        /// </summary>
        public Area CreateNew(Polyline areaBoundary, SingleHatchData hatchData)
        {
            Area area = Area.Create(this.Transaction, areaBoundary, hatchData);
            Attribute att = Attribute.Create(this.Transaction, hatchData);

            // Both directions of the link are set before tables are initialized, which may rely on
            // the attribute knowing its area.
            area.AddNewAttribute(att);
            att.AddNewArea(area);

            att.InitializeTables();

            // Dictionary.Add throws on a duplicate key, so CreateNew must not be called for a
            // boundary or label already held.
            this.Areas.Add(area.MainEntity.ObjectId, area);
            this.Attributes.Add(att.MainEntity.ObjectId, att);

            return area;
        }

        /// <summary>
        /// Funktion liefert die neue Instanz von "Area" nach der Suche der zu erzeugenden Objekte.
        /// </summary>
        public Area Load(Entity ent, bool openErased = false)
        {
            if (!IsObjectType(ent))
                return null;

            Attribute att = null;
            Area area = null;

            // Both main objects are resolved first so a pair already in the cache is returned
            // before anything new is built.
            MText text = Attribute.GetMainObject(this.Transaction, ent, openErased);
            Polyline pl = Area.GetMainObject(this.Transaction, ent, openErased);

            if (text != null && this.Attributes.ContainsKey(text.ObjectId))
                return Attributes[text.ObjectId].Area;

            if (pl != null && this.Areas.ContainsKey(pl.ObjectId))
                return Areas[pl.ObjectId];

            // Without a label, the pair is reached from the boundary, and the linked label is
            // opened by the id it stores; a missing link gives null.
            if (text == null)
            {
                pl = Area.GetMainObject(this.Transaction, ent, openErased);
                if (pl == null)
                    return null;

                area = Area.Load(this.Transaction, pl, openErased);
                if (area == null)
                    return null;

                ObjectId id = area.GetAttributeId();

                if (id == ObjectId.Null)
                    return null;

                // openErased lets deletion reach objects that are already erased.
                text = this.Transaction.Transaction.GetObject(id, OpenMode.ForRead, openErased) as MText;
            }
            else
            {
                att = Attribute.Load(this.Transaction, text, openErased);
                if (att == null)
                    return null;

                ObjectId id = att.GetAreaId();

                if (id == ObjectId.Null)
                {
                    return null;
                }
                pl = this.Transaction.Transaction.GetObject(id, OpenMode.ForRead, openErased) as Polyline;
            }

            // Only the side not loaded above is created here, so neither wrapper is built twice.
            if (att == null)
                att = Attribute.Load(this.Transaction, text, openErased);
            if (area == null)
                area = Area.Load(this.Transaction, pl, openErased);

            // Both entries are added together, keeping the area and attribute caches in step for
            // every loaded pair.
            this.Areas.Add(area.MainEntity.ObjectId, area);
            this.Attributes.Add(att.MainEntity.ObjectId, att);
            att.AddExistingArea(area);
            area.AddExistingAttribute(att);

            // Tables are initialized only after the pair is cached, so lookups made from there
            // find this pair.
            att.InitializeTables();

            return area;
        }
        #endregion
        #region Delete

        /// <summary>
        /// Löschen der Daten einer Fläche.
        /// </summary>
        public void DeleteAttribute(Entity ent)
        {
            // Loads with erased objects allowed, since the entity being removed may already be
            // erased.
            Area area = this.Load(ent, true);
            if (area != null)
            {
                // Iterates over a copy because RemoveAttribute may change the attribute's table
                // list.
                foreach (Table table in area.Attribute.Tables.ToArray())
                    table.RemoveAttribute(area.Attribute);

                // Cache entries are dropped before the objects are deleted so no stale wrapper
                // stays reachable.
                this.Areas.Remove(area.MainEntity.ObjectId);
                this.Attributes.Remove(area.Attribute.MainEntity.ObjectId);
                area.DeleteAttribute();
            }
        }
        #endregion
        #region Table
        /// <summary>
        /// Funktion zur Erzeugung einer Tabelle. Es wird hierbei auch eine neue Tabellennummerierung vergeben.
        /// </summary>
        public Table CreateNewTable(IEnumerable<Attribute> atts, TableSettings settings)
        {
            Table table = Table.Create(this.Transaction, atts, settings);
            Tables.Add(table.Id, table);

            return table;
        }

        /// <summary>
        /// Funktion liefert die Instanz von "Table" zurück.
        /// </summary>
        public Table LoadExistingTable(string id)
        {
            if (this.Tables.ContainsKey(id))
                return this.Tables[id];

            Table table = Table.Load(this.Transaction, id, false);
            if (table != null)
            {
                // The table is cached before its attributes are initialized, so a lookup of this
                // id made from there returns this instance.
                this.Tables.Add(id, table);
                table.InitializeAttributes();
            }
            return table;
        }
        #endregion
        #region Static Function

        /// <summary>
        /// Funktion prüft, ob die Entität die richtige Art besitzt, um als Hatch im Sinne der Anwednung gelten zu können.
        /// </summary>
        private static bool IsObjectType(Entity ent)
        {
            // Entities without an extension dictionary are rejected first, before the type checks.
            if (ent.ExtensionDictionary == ObjectId.Null)
                return false;
            
            if (Area.IsAreaObjectType(ent) || Attribute.IsAttributeObjectType(ent))
                return true;

            return false;
        }
        #endregion
    }
}
