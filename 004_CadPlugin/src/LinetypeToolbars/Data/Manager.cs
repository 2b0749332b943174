using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.LinetypeToolbars.Data.TableDatas;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.LinetypeToolbars.Data
{
	internal class Manager
	{
		Dictionary<string, Table> Tables = new Dictionary<string, Table>();
		Dictionary<ObjectId, Area> Areas = new Dictionary<ObjectId, Area>();
		Dictionary<ObjectId, Attribute> Attributes = new Dictionary<ObjectId, Attribute>();
		private TransactionData Transaction;

		public Manager(TransactionData transaction)
		{
			Transaction = transaction;
		}

		/// <summary>
		/// Searches the attribute for a area based on existing dictionaries (for particular objects) or the Rekursive Tags (for Polylines).
		/// </summary>
		/// <param name="id">the id of the polyline or mtext object in the book</param>
		public Attribute GetAttribute(ObjectId id)
		{
			if (Attributes.ContainsKey(id))
			{
				return Attributes[id];
			}
			var ent = Transaction.Transaction.GetObject(id, OpenMode.ForRead) as Entity;
			if (ent == null) return null;

			var Area = Load(ent);
			if (Area == null) return null;
			return Area.Attribute;
		}

		/// <summary>
		/// Searches a area for a polyline based on existing dictionaries (for particular objects) or the Rekursive Tags (for Mtext).
		/// </summary>
		public Area GetArea(ObjectId id)
		{
			if (Areas.ContainsKey(id)) return Areas[id];
			var ent = Transaction.Transaction.GetObject(id, OpenMode.ForRead) as Entity;
			if (ent == null) return null;

			var Area = Load(ent);
			if (Area == null) return null;
			return Area;
		}

		public Table GetTable(string id)
		{
			if (Tables.ContainsKey(id))
				return Tables[id];
			var table = LoadExistingTable(id);
			if (table == null) return null;
			return table;
		}

		/// <param name="areaBoundary">From this Polyline comes the boundary. Not the Polyline in the hatch! </param>
		/// <param name="hatchData">The Hatch that should be used. SingleLinetypeData is created from a Hatch</param>
		public Area CreateNew(Polyline areaBoundary, SingleLinetypeData hatchData)
		{
			var area = Area.Create(Transaction, areaBoundary, hatchData);
			var att = Attribute.Create(Transaction, hatchData);
			area.AddNewAttribute(att);
			att.AddNewArea(area);
			att.InitializeTables();
			Areas.Add(area.MainEntity.ObjectId, area);
			Attributes.Add(att.MainEntity.ObjectId, att);
			return area;
		}

		public Area Load(Entity ent, bool openErased = false)
		{
			if (!IsObjectType(ent)) return null;

			Attribute att = null;
			Area Area = null;
			// Both lookups run before either cache check, so an entity of either kind resolves to
			// its label text and its boundary polyline; a hit on either cache returns the already
			// linked pair.
			MText mText = Attribute.GetMainObject(Transaction, ent, openErased);
			Polyline pl = Area.GetMainObject(Transaction, ent, openErased);

			//Wenn man hier die Attributid abfrage der einzelnen objekte bereits erledigt hat und nur einen wert zurückgegeben will ist man langsamer
			//da man alle objekt eigeschaften abfragen muss und keinen direkten vergleich bekommt. ObjectId ist sehr schnell
			if (mText != null && Attributes.ContainsKey(mText.ObjectId))
			{
				return Attributes[mText.ObjectId].Area;
			}

			if (pl != null && Areas.ContainsKey(pl.ObjectId))
				return Areas[pl.ObjectId];

			// Only one side is loaded here from the given entity; the partner is found through the
			// id it stores, and a missing link (ObjectId.Null) gives null without caching
			// anything.
			if (mText == null)
			{
				pl = Area.GetMainObject(Transaction, ent, openErased);
				if (pl == null) return null;
				Area = Area.Load(Transaction, pl, openErased);
				if (Area == null)
					return null;
				var attId = Area.GetAttributeId();
				if (attId == ObjectId.Null) return null;
				mText = Transaction.Transaction.GetObject(attId, OpenMode.ForRead, openErased) as MText;
			}
			else
			{
				att = Attribute.Load(Transaction, mText, openErased);
				if (att == null) return null;
				var areaId = att.GetAreaId();
				if (areaId == ObjectId.Null) return null;
				pl = Transaction.Transaction.GetObject(areaId, OpenMode.ForRead, openErased) as Polyline;
			}
			if (att == null)
				att = Attribute.Load(Transaction, mText, openErased);
			if (Area == null)
				Area = CadPlugin.LinetypeToolbars.Data.Area.Load(Transaction, pl, openErased);
			// Dictionary.Add throws on a duplicate key, so an area or label must never reach this
			// point when it is already cached; the cache checks above keep that rule.
			Areas.Add(Area.MainEntity.ObjectId, Area);
			Attributes.Add(att.MainEntity.ObjectId, att);
			// The pair is linked both ways before InitializeTables, so the tables see a label that
			// already has its area.
			att.AddExistingArea(Area);
			Area.AddExistingAttribute(att);
			att.InitializeTables();
			return Area;
		}

		public void DeleteAttribute(Entity ent)
		{
			// Passing true lets an erased label or boundary still be opened, so the pair can be
			// unlinked after one side was erased.
			var area = Load(ent, true);
			if (area != null)
			{
				// ToArray takes a copy because RemoveAttribute may change the label's table list
				// while it is being walked.
				foreach (var table in area.Attribute.Tables.ToArray())
					table.RemoveAttribute(area.Attribute);
				// Both cache entries are dropped before the label is deleted, so later lookups
				// load from the drawing again instead of returning the removed pair.
				Areas.Remove(area.MainEntity.ObjectId);
				Attributes.Remove(area.Attribute.MainEntity.ObjectId);
				area.DeleteAttribute();
			}
		}

		public Table CreateNewTable(IEnumerable<Attribute> atts, TableSettings settings)
		{
			var table = Table.Create(Transaction, atts, settings);
			Tables.Add(table.Id, table);
			return table;
		}

		public Table LoadExistingTable(string id)
		{
			if (Tables.ContainsKey(id)) return Tables[id];
			var table = Table.Load(Transaction, id, false);
			if (table != null)
			{
				// The table is cached before InitializeAttributes, so a lookup of the same id made
				// during that step finds this instance.
				Tables.Add(id, table);
				table.InitializeAttributes();
			}
			return table;
		}

		static bool IsObjectType(Entity ent)
		{
			// Entities without an extension dictionary are rejected here, before the area and
			// label type checks run.
			if (ent.ExtensionDictionary == ObjectId.Null) return false;

			if (Area.IsAreaObjectType(ent))
				return true;
			else if (Attribute.IsAttributeObjectType(ent))
				return true;
			return false;
		}
	}
}
