/*
 * Keeps a schedule table of Attribute objects, drawn in an AutoCAD drawing, in step with its
 * records in the named object dictionary. The table's dictionary entry is found through
 * ToolbarNodManager and holds Xrecords that point by ObjectId to a boundary polyline, a header
 * MText, column header texts and separator lines, a text set and line for each row keyed by an
 * attribute's handle, and an optional sum row. Create or Load builds a Table, and AddAttribute,
 * RemoveAttribute and TableUpdated change the records. Refresh first recreates any missing or
 * wrong-typed entity in its own transaction, then reads everything back, writes each row's values
 * and lays the table out. Instance methods work within the TransactionData passed at construction.
 */
using CadPlugin.Common;
using myHelpers;
namespace CadPlugin.HatchToolbars.Data
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

	using Autodesk.AutoCAD.DatabaseServices;
	using Autodesk.AutoCAD.Geometry;

	using CadPlugin.HatchToolbars.Data.TableDatas;

	using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;

	/// <summary>
	/// Equality and hash code go by Id alone, so two Table objects loaded separately for the same
	/// dictionary entry count as the same table in collections.
	/// </summary>
	class Table
	{
		/// <summary>
		/// Key of this table's entry in the toolbar tables dictionary; it is also stored as the
		/// TableId extension string on every entity the Check methods create, which GetTableId
		/// reads back.
		/// </summary>
		public string Id { get; private set; }

		/// <summary>
		/// Outer transaction wrapper; records and entities opened by instance methods go through
		/// it, except inside CheckAllEntities, so the cached entities are usable only while it is
		/// open.
		/// </summary>
		public TransactionData Transaction { get; private set; }

		/// <summary>
		/// Load() or Create() is nessesary to initialize attributes
		/// </summary>
		public IList<Attribute> Attributes { get { if (__Attributes == null) throw new InvalidOperationException("Table attributes have not been loaded!"); return __Attributes; } set { __Attributes = (List<Attribute>)value; } }

		/// <summary>
		/// The table's DBDictionary, looked up by Id in both constructors; a constructor throws
		/// rather than leave it null, so the other methods index into it directly.
		/// </summary>
		private DBDictionary nodEntry;

		/// <summary>
		/// Null only after Delete; the Attributes getter throws while it is null, and its setter
		/// casts to List&lt;Attribute&gt;, so assigning any other IList implementation throws
		/// InvalidCastException.
		/// </summary>
		private List<Attribute> __Attributes = null;
		/// <summary>
		/// Open entities of the current layout, rebuilt by each Refresh; null until the first
		/// Refresh.
		/// </summary>
		private LoadedTableEntities __Entities = null;

		/// <summary>
		/// Lazy: the first read runs Refresh. Refresh assigns __Entities before it reads this
		/// property, so the getter does not recurse.
		/// </summary>
		private LoadedTableEntities Entities
		{
			get
			{
				if (__Entities == null)
				{
					Refresh();
				}
				return __Entities;
			}
		}
		
		/// <summary>
		/// Reading this can run a full Refresh, with entity repair and layout, when nothing is
		/// cached yet.
		/// </summary>
		public Polyline Boundary { get { return Entities.Boundary; } }

		/// <summary>
		/// Column definitions that decide how many texts each row gets and which values they show.
		/// </summary>
		private TableSettings tableSettings { get; set; }

		/// <summary>
		/// Makes a new entry: AssignNewId creates and initializes the table's dictionary entry
		/// before GetTable looks it up, so these steps must stay in this order. No entities are
		/// drawn here; Create calls Refresh for that.
		/// </summary>
		private Table(TransactionData data, TableSettings tableSettings)
		{
			this.Transaction = data;
			this.Attributes = new List<Attribute>();
			this.tableSettings = tableSettings.Clone();
			this.Id = AssignNewId(data, tableSettings);
			this.nodEntry = ToolbarNodManager.GetTable(this.Transaction, this.Id);
			if (this.nodEntry == null)
				throw new ApplicationException("Table doesn't exist in nod!");
		}

		/// <summary>
		/// Opens an existing entry and reads its stored settings; throws if either the entry or its
		/// settings are missing.
		/// </summary>
		private Table(TransactionData data, string id)
		{
			this.Id = id;
			this.Transaction = data;
			this.Attributes = new List<Attribute>();
			this.nodEntry = ToolbarNodManager.GetTable(this.Transaction, this.Id);
			if (this.nodEntry == null)
				throw new ApplicationException("Table doesn't exist in nod!");
			this.tableSettings = ToolbarNodManager.LoadTableSettings(data, nodEntry);
			if (this.tableSettings == null)
				throw new NullReferenceException("TableSettings for existing table not found!");
		}

		/// <summary>
		/// Reads the header MText itself, not the copy of its text kept in the header Xrecord.
		/// </summary>
		public string GetTableName()
		{
			return Entities.Header.Text;
		}

		/// <summary>
		/// Rebuilds the list from the row keys stored in the dictionary, turning each key back into
		/// a handle and ObjectId; keys that GetAttribute can't resolve are left out. A key that
		/// ConvertToHandle can't parse throws from .Value. Unlike AddAttribute, this does not call
		/// AddTable on the attributes.
		/// </summary>
		public void InitializeAttributes()
		{
			Attributes = new List<Attribute>();
			var ids = ToolbarNodManager.GetAllRowIds(this.Transaction, nodEntry);

			foreach (var id in ids)
			{
				Handle h = id.ConvertToHandle().Value;
				ObjectId objectId = Transaction.Database.GetObjectId(false, h, 0);

				var att = this.Transaction.ObjectManager.GetAttribute(objectId);
				if (att != null)
				{
					Attributes.Add(att);
				}
			}
		}

		/// <summary>
		/// Called when user changed an attribute text
		/// </summary>
		public void TableUpdated(MText text)
		{
			// The header record holds the header MText's id in slot 0 and its text in slot 1;
			// comparing the edited text with slot 0 tells a header edit from a row edit.
			Xrecord header = Transaction.Transaction.GetObject(this.nodEntry.GetAt(ToolbarNodManager.TableHeader), OpenMode.ForRead) as Xrecord;
			var data = header.Data.AsArray();
			var id = data[0].GetObjectId(Transaction.Database);
			if (id == text.ObjectId)
			{
				// Only slot 1 is replaced; the record was opened ForRead above and is upgraded
				// just before the write.
				data[1] = new TypedValue((int)DxfCode.Text, text.Contents);
				header.UpgradeOpen();
				header.Data = new ResultBuffer(data);

				this.Refresh();
			}
			else
			{
				// Row texts carry the row key, the attribute handle string, under
				// AttributeTextLinkId, set when CheckRows creates them; the same key names the
				// row's dictionary under Rows.
				var attTextId = text.LoadExtensionString(Transaction.Transaction, ExtensionDictionaryEntries.AttributeTextLinkId);
				if (string.IsNullOrEmpty(attTextId)) return;// the modified text is not attribute text

				var nodOfRows = Transaction.Transaction.GetObject(this.nodEntry.GetAt(ToolbarNodManager.Rows), OpenMode.ForRead) as DBDictionary;
				var rowDic = Transaction.Transaction.GetObject(nodOfRows.GetAt(attTextId), OpenMode.ForRead) as DBDictionary;

				if (rowDic == null)
				{
					System.Diagnostics.Debug.WriteLine("Row not found in the table!");
					// modified text is not in the table
					return;
				}

				// Slot 0 of the row's text record is the first column, which LoadedRow fills with
				// the attribute prefix; only an edit to that text changes the attribute, through
				// SetNewPrefix.
				var attTextOnly = Transaction.Transaction.GetObject(rowDic.GetAt(ToolbarNodManager.RowText), OpenMode.ForRead) as Xrecord;
				var data2 = attTextOnly.Data.AsArray();
				var id2 = data2[0].GetObjectId(Transaction.Database);
				if (id2 == text.ObjectId)
				{
					Handle h = attTextId.ConvertToHandle().Value;
					ObjectId oid = Transaction.Database.GetObjectId(false, h, 0);

					var attr = Transaction.ObjectManager.GetAttribute(oid);

					attr.SetNewPrefix(text.Contents, true);
				}

				// Refresh reloads every row and writes the texts again from the attributes, so an
				// edit made in a value column is replaced by the computed value.
				this.Refresh();
			}
		}

		/// <summary>
		/// Updates both the header MText and the text copy in slot 1 of the header record, keeping
		/// slot 0. The objects opened here are disposed directly afterwards.
		/// </summary>
		public void ChangeName(string newName)
		{
			Xrecord header = Transaction.Transaction.GetObject(nodEntry.GetAt(ToolbarNodManager.TableHeader), OpenMode.ForWrite) as Xrecord;
			var data = header.Data.AsArray();
			var entity = Transaction.Transaction.GetObject(data[0].GetObjectId(Transaction.Database), OpenMode.ForWrite) as MText;

			var oldContents = entity.Contents;
			entity.Contents = newName;
			header.Data = new ResultBuffer(data[0], new TypedValue((int)DxfCode.Text, newName));
			header.Dispose();
			entity.Dispose();

			// Layout runs only when the name grows by more than half: with an old name of 10
			// characters, a new one needs 16 or more (16 > 15) to refresh, while 15 does not.
			if (newName.Length > oldContents.Length * 1.5)
				this.Refresh();
		}

		/// <summary>
		/// Duplicates are skipped through Contains, which uses the Attribute's own equality. The
		/// row key is the decimal string of the main entity's handle value. Pass refresh as false
		/// to add several rows and lay out once, as Create does.
		/// </summary>
		public void AddAttribute(Attribute at, bool refresh = true)
		{
			if (Attributes.Contains(at))
				return;
			Attributes.Add(at);
			at.AddTable(this);
			ToolbarNodManager.AddNewRow(Transaction, nodEntry, at.MainEntity.ObjectId.Handle.Value.ToString());
			if (refresh) this.Refresh();
		}

		/// <summary>
		/// Reverses AddAttribute: drops the list entry, the attribute's link back to this table and
		/// the row records under the same handle key, then lays the table out again.
		/// </summary>
		public void RemoveAttribute(Attribute at)
		{
			if (!Attributes.Contains(at))
				return;
			this.Attributes.Remove(at);
			at.RemoveTable(this);
			ToolbarNodManager.RemoveRows(Transaction, nodEntry, at.MainEntity.ObjectId.Handle.Value.ToString());
			this.Refresh();
		}

		/// <summary>
		/// Resolves the attribute linked to a row text through its AttributeTextLinkId string;
		/// returns ObjectId.Null when the text has no link or the string is not a handle. It does
		/// not check that the text belongs to this table.
		/// </summary>
		public ObjectId GetAttributeId(MText text)
		{
			ObjectId result = ObjectId.Null;
			var id = text.LoadExtensionString(Transaction.Transaction, ExtensionDictionaryEntries.AttributeTextLinkId);
			if (string.IsNullOrEmpty(id)) return result;
			Handle? h = id.ConvertToHandle();
			if (!h.HasValue) return result;
			result = Transaction.Database.GetObjectId(false, h.Value, 0);
			return result;
		}

		/// <summary>
		/// Reads the keys from the dictionary rather than from the Attributes list, so it works
		/// without InitializeAttributes; nothing checks what each resulting id points to.
		/// </summary>
		public IEnumerable<ObjectId> GetAllAttributeIds()
		{
			List<ObjectId> ids = new List<ObjectId>();

			var res = ToolbarNodManager.GetAllRowIds(this.Transaction, this.nodEntry);

			foreach (var id in res)
			{
				Handle h = id.ConvertToHandle().Value;
				ObjectId objectId = Transaction.Database.GetObjectId(false, h, 0);
				ids.Add(objectId);
			}
			return ids;
		}

		/// <summary>
		/// On first use this runs Refresh; later calls return the entities cached by the last
		/// Refresh.
		/// </summary>
		public IEnumerable<Entity> GetAllEntities()
		{
			return Entities.GetAll();
		}

		/// <summary>
		/// Unlinks every attribute and removes all rows in one call. It then sets Attributes to
		/// null, so any later read of it throws, and finally removes the table entry by Id.
		/// </summary>
		public void Delete()
		{

			foreach (var at in Attributes)
			{
				at.RemoveTable(this);
			}
			// The handle keys are collected here, before Clear empties the list they are read
			// from.
			ToolbarNodManager.RemoveRows(this.Transaction, this.nodEntry, this.Attributes.Select(x => x.MainEntity.ObjectId.Handle.Value.ToString()).ToArray());
			this.Attributes.Clear();
			this.Attributes = null;

			ToolbarNodManager.DeleteTable(this.Transaction, this.Id);
		}


		/// <summary>
		/// The three entity types a table is drawn with: the boundary polyline, MText cells and
		/// separator lines.
		/// </summary>
		public static bool IsTableObjectType(Entity ent)
		{
			return ent is Line || ent is Polyline || ent is MText;
		}

		public static bool IsTableEntity(TransactionData data, Entity ent)
		{
			return ToolbarNodManager.IsTableEntity(data, ent);
		}

		/// <summary>
		/// Returns the TableId extension string as read, which is null or empty when absent, and
		/// null when the tables dictionary can't be opened. It does not check that the id is a key
		/// in that dictionary.
		/// </summary>
		public static string GetTableId(TransactionData data, Entity ent)
		{
			var id = ent.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.TableId);
			if (string.IsNullOrEmpty(id)) return id;
			var tablesDic = data.ToolbarEntry.OpenSubDictionary(data.Transaction, ToolbarNodManager.Tables);
			if (tablesDic == null) return null;
			return id;
		}

		/// <summary>
		/// Creates autoID for new table in the autocad database
		/// </summary>
		private static string AssignNewId(TransactionData tr, TableSettings tableSetting)
		{
			return ToolbarNodManager.CreateAndInitializeTableId(tr, tableSetting);
		}

		/// <summary>
		/// Each AddAttribute skips its own Refresh, and the single Refresh at the end creates the
		/// missing entities and lays out all rows.
		/// </summary>
		public static Table Create(TransactionData data, IEnumerable<Attribute> attributes, TableSettings tableSetting)
		{
			Table res = new Table(data, tableSetting);
			res.tableSettings = tableSetting.Clone();
			foreach (var att in attributes)
				res.AddAttribute(att, false);
			res.Refresh();
			return res;
		}

		/// <summary>
		/// Returns null when the tables dictionary exists but lacks id. If that dictionary can't be
		/// opened, construction still goes ahead and throws when no entry is found.
		/// </summary>
		public static Table Load(TransactionData data, string id, bool openErased = false)
		{
			var tablesDic = data.ToolbarEntry.OpenSubDictionary(data.Transaction, ToolbarNodManager.Tables);
			if (tablesDic != null && !tablesDic.Contains(id))
				return null;
			return new Table(data, id);
		}

		public override bool Equals(object obj)
		{
			Table table = obj as Table;
			if (table == null)
				return false;
			return table.Id == this.Id;
		}

		public override int GetHashCode()
		{
			return this.Id.GetHashCode();
		}

		public override string ToString()
		{
			return "Table: " + this.Id;
		}

		/// <summary>
		/// Repairs run in a separate transaction, started from the database's TransactionManager
		/// with its own TransactionData, and are committed before Refresh reads the records through
		/// the outer transaction. The checks go from top to bottom: boundary, header, column
		/// headers, rows, sum row.
		/// </summary>
		private void CheckAllEntities()
		{
			using (Transaction tr = Transaction.Database.TransactionManager.StartTransaction())
			{
				var newData = TransactionData.Create(this.Transaction.Document, tr);
				var table = tr.GetObject(this.nodEntry.ObjectId, OpenMode.ForWrite) as DBDictionary;
				if (table == null)
					Debug.WriteLine("Table checking invoked on non table");
				// The table Id is what gets stored as TableId on each new entity.
				string tableName = this.Id;
				CheckBoundary(tr, newData, table, tableName);
				CheckHeader(tr, newData, table, tableName);
				CheckColumnsHeader(tr, newData, table, tableName, tableSettings);
				CheckRows(tr, newData, table, tableName, tableSettings);
				CheckRowSum(tr, newData, table, tableName, tableSettings);
				tr.Commit();
			}
		}

		/// <summary>
		/// Makes sure the sum row has one MText per column and a line. It does nothing when the
		/// SumRow dictionary or its SumRowText record is absent, which is how a table without a sum
		/// row stays without one.
		/// </summary>
		private static void CheckRowSum(Transaction tr, TransactionData data, DBDictionary table, string tableName, TableSettings tableSettings)
		{
			TypedValue[] arrayOfTypedValues;

			bool exists = false;
			bool empty = false;

			if (!table.Contains(ToolbarNodManager.SumRow))
				return;
			var nodOfSum = (tr.GetObject(table.GetAt(ToolbarNodManager.SumRow), OpenMode.ForRead)) as DBDictionary;
			if (!nodOfSum.Contains(ToolbarNodManager.SumRowText))
				return;
			Xrecord sumText = tr.GetObject(nodOfSum.GetAt(ToolbarNodManager.SumRowText), OpenMode.ForWrite) as Xrecord;
			arrayOfTypedValues = sumText.Data != null ? sumText.Data.AsArray() : null;

			// A record shorter than the column count is replaced whole: 2 stored ids with 3
			// columns gives 3 new texts, and the 2 old entities are no longer referenced by it.
			if (arrayOfTypedValues == null || arrayOfTypedValues.Length < tableSettings.TotalColumnsCount)
			{
				empty = true;
				arrayOfTypedValues = new TypedValue[tableSettings.TotalColumnsCount];
			}

			for (int i = 0; i < tableSettings.TotalColumnsCount; i++)
			{
				exists = false;
				if (!empty)
				{
					var objId = (arrayOfTypedValues[i]).GetObjectId(data.Database);
					// Unlike the other checks, this one tests IsErased before opening and accepts
					// any entity type.
					if (objId != ObjectId.Null && !objId.IsErased)
					{
						var entity = tr.GetObject(objId, OpenMode.ForRead) as Entity;
						if (entity != null)
							exists = true;
					}
				}

				if (empty || !exists)
				{
					var sumtext = tr.CreateEntity<MText>(data.ModelSpace);
					sumtext.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, sumtext.ObjectId.Handle.ConvertToString());
					sumtext.TextHeight = TextSize;
					sumtext.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
					// Each new sum text starts as the sigma sign; Refresh keeps that in column 0
					// and overwrites the other columns with sums.
					sumtext.Contents = "Σ";
					arrayOfTypedValues[i] = sumtext.ObjectId.ToTypedValue();
				}
			}

			sumText.Data = new ResultBuffer(arrayOfTypedValues);

			// The line record is opened ForRead and upgraded only when a new line must be written
			// into it.
			exists = false;
			sumText = tr.GetObject(nodOfSum.GetAt(ToolbarNodManager.SumRowLine), OpenMode.ForRead) as Xrecord;
			arrayOfTypedValues = sumText.Data != null ? sumText.Data.AsArray() : null;
			if (arrayOfTypedValues != null && arrayOfTypedValues.Length != 0)
			{
				var objId = (arrayOfTypedValues[0]).GetObjectId(data.Database);
				var entity = tr.GetObject(objId, OpenMode.ForRead) as Entity;
				if (entity != null)
					exists = true;
			}
			else
				arrayOfTypedValues = new TypedValue[1];

			if (!exists)
			{
				var line = tr.CreateEntity<Line>(data.ModelSpace);
				line.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, line.ObjectId.Handle.ConvertToString());
				line.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
				arrayOfTypedValues[0] = line.ObjectId.ToTypedValue();
				sumText.UpgradeOpen();
				sumText.Data = new ResultBuffer(arrayOfTypedValues);
			}
		}

		/// <summary>
		/// Walks the rows in the order stored in RowsOrder, each a dictionary under Rows keyed by
		/// its attribute handle string, and makes sure each has a full set of column MTexts and one
		/// Line. With no RowsOrder data there is nothing to check.
		/// </summary>
		private static void CheckRows(Transaction tr, TransactionData data, DBDictionary table, string tableName, TableSettings tableSettings)
		{
			TypedValue[] result;

			bool exists = false;

			var nodOfRows = tr.GetObject(table.GetAt(ToolbarNodManager.Rows), OpenMode.ForRead) as DBDictionary;
			Xrecord rowsOrder = tr.GetObject(nodOfRows.GetAt(ToolbarNodManager.RowsOrder), OpenMode.ForRead) as Xrecord;
			var ids = rowsOrder.Data != null ? rowsOrder.Data.AsArray().Select(x => (string)x.Value).ToArray() : null;

			if (ids != null)
			{
				foreach (var key in ids)
				{
					DBDictionary rowDic = (tr.GetObject(nodOfRows.GetAt(key), OpenMode.ForRead)) as DBDictionary;

					Xrecord text = tr.GetObject(rowDic.GetAt(ToolbarNodManager.RowText), OpenMode.ForWrite) as Xrecord;
					result = text.Data != null ? text.Data.AsArray() : null;

					bool empty = false;
					// A missing record, or one with fewer values than columns, is rebuilt as a
					// whole with new texts.
					if (result == null || result.Length < tableSettings.TotalColumnsCount)
					{
						empty = true;
						result = new TypedValue[tableSettings.TotalColumnsCount];
					}
					for (int i = 0; i < tableSettings.TotalColumnsCount; i++)
					{
						exists = false;
						if (!empty)
						{
							// GetEntity returns null for ids that can't be opened, so erased or
							// invalid references are rebuilt here as new texts.
							var entity = GetEntity(data, result[i]);
							if (entity != null && entity is MText) exists = true;
						}

						if (empty || !exists)
						{
							var newText = tr.CreateEntity<MText>(data.ModelSpace);
							newText.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, newText.ObjectId.Handle.ConvertToString());
							newText.TextHeight = TextSize;
							newText.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
							// The row key stored here lets TableUpdated and GetAttributeId find
							// the row and its attribute from an edited text.
							newText.SaveExtensionDataString(tr, ExtensionDictionaryEntries.AttributeTextLinkId, key);
							result[i] = newText.ObjectId.ToTypedValue();
						}
					}

					// The record is rewritten on each pass, even when no text was replaced.
					text.Data = new ResultBuffer(result);

					Xrecord line = tr.GetObject(rowDic.GetAt(ToolbarNodManager.RowLine), OpenMode.ForRead) as Xrecord;
					result = line.Data != null ? line.Data.AsArray() : null;
					exists = false;
					if (result != null && result.Length != 0)
					{
						var entity = GetEntity(data, result[0]);
						if (entity != null && entity is Line) exists = true;
					}

					if (!exists)
					{
						var newLine = tr.CreateEntity<Line>(data.ModelSpace);
						newLine.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, newLine.ObjectId.Handle.ConvertToString());
						newLine.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
						line.UpgradeOpen();
						line.Data = new ResultBuffer(newLine.ObjectId.ToTypedValue());
					}
				}
			}
		}

		/// <summary>
		/// Each column's Xrecord, keyed by ColumnId, holds the header MText in slot 0, the column
		/// type in slot 1 and the column name in slot 2. Every column but the last also holds, in
		/// slot 3, the separator line on its right. With 3 columns the records are 4, 4 and 3
		/// values long.
		/// </summary>
		private static void CheckColumnsHeader(Transaction tr, TransactionData data, DBDictionary table, string tableName, TableSettings tableSetting)
		{
			TypedValue[] arrayOfTypedValues;

			// empty true when head texts were empty
			bool empty = false;
			bool exists = false;

			var columnsTable = tr.GetObject(table.GetAt(ToolbarNodManager.TableColumns), OpenMode.ForRead) as DBDictionary;

			IList<TableColumn> columns = tableSetting.GetAllColumns();
			empty = false;
			exists = false;
			for (int i = 0; i < tableSetting.TotalColumnsCount; i++)
			{
				TableColumn column = columns[i];

				var text = tr.GetObject(columnsTable.GetAt(column.ColumnId), OpenMode.ForWrite) as Xrecord;
				arrayOfTypedValues = text.Data != null ? text.Data.AsArray() : null;

				bool upgraded = false;
				empty = false;
				// Only a missing or zero-length record counts as empty; then all of its entities
				// are made new.
				if (arrayOfTypedValues == null || arrayOfTypedValues.Length == 0)
				{
					empty = true;
					arrayOfTypedValues = new TypedValue[i < columns.Count - 1 ? 4 : 3];
				}

				exists = false;
				if (!empty)
				{
					var entity = GetEntity(data, arrayOfTypedValues[0]);
					if (entity != null && entity is MText) exists = true;
				}

				if (empty || !exists)
				{
					var newText = tr.CreateEntity<MText>(data.ModelSpace);
					newText.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, newText.ObjectId.Handle.ConvertToString());
					newText.TextHeight = TextSize;
					newText.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
					newText.Contents = column.Name;
					arrayOfTypedValues[0] = newText.ObjectId.ToTypedValue();
					upgraded = true;
				}

				// Type and name are refilled from the settings on each pass, but they reach the
				// record only when a new text or line has set upgraded.
				arrayOfTypedValues[1] = new TypedValue((int)DxfCode.Int32, (int)column.Column);
				arrayOfTypedValues[2] = new TypedValue((int)DxfCode.Text, column.Name);

				exists = false;
				if (i < columns.Count - 1)
				{
					if (!empty)
					{
						var entity = GetEntity(data, arrayOfTypedValues[3]);
						if (entity != null && entity is Line) exists = true;
					}

					if (empty || !exists)
					{
						var newLine = tr.CreateEntity<Line>(data.ModelSpace);
						newLine.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, newLine.ObjectId.Handle.ConvertToString());
						newLine.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
						arrayOfTypedValues[3] = newLine.ObjectId.ToTypedValue();
						upgraded = true;
					}
				}

				if (upgraded) text.Data = new ResultBuffer(arrayOfTypedValues);
			}

			// HeaderLine is the rule under the table header band, kept in the columns dictionary.
			Xrecord hl = tr.GetObject(columnsTable.GetAt(ToolbarNodManager.HeaderLine), OpenMode.ForRead) as Xrecord;
			arrayOfTypedValues = hl.Data != null ? hl.Data.AsArray() : null;

			exists = false;
			if (arrayOfTypedValues != null && arrayOfTypedValues.Length != 0)
			{
				var entity = GetEntity(data, arrayOfTypedValues[0]);
				if (entity != null && entity is Line) exists = true;
			}

			if (!exists)
			{
				var newLine = tr.CreateEntity<Line>(data.ModelSpace);
				newLine.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, newLine.ObjectId.Handle.ConvertToString());
				newLine.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
				hl.UpgradeOpen();
				hl.Data = new ResultBuffer(newLine.ObjectId.ToTypedValue());
				hl.DowngradeOpen();
			}
		}

		/// <summary>
		/// The header record holds the MText id and a copy of its text; a missing text is recreated
		/// with a fixed default caption, and both slots are rewritten.
		/// </summary>
		private static void CheckHeader(Transaction tr, TransactionData data, DBDictionary table, string tableName)
		{
			TypedValue[] arrayOfTypedValues;
			bool exists = false;

			Xrecord header = tr.GetObject(table.GetAt(ToolbarNodManager.TableHeader), OpenMode.ForRead) as Xrecord;
			arrayOfTypedValues = header.Data != null ? header.Data.AsArray() : null;
			if (arrayOfTypedValues != null && arrayOfTypedValues.Length != 0)
			{
				var entity = GetEntity(data, arrayOfTypedValues[0]);
				if (entity != null && entity is MText) exists = true;
			}

			if (!exists)
			{
				var text = tr.CreateEntity<MText>(data.ModelSpace);
				text.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, text.ObjectId.Handle.ConvertToString());
				text.TextHeight = TextSize;
				text.Contents = "Flächenauszug";
				text.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
				header.UpgradeOpen();
				header.Data = new ResultBuffer(text.ObjectId.ToTypedValue(), new TypedValue((int)DxfCode.Text, text.Contents));
				header.DowngradeOpen();
			}
		}

		/// <summary>
		/// Ensures a closed polyline with exactly four vertices; Refresh sets all four points
		/// afterwards.
		/// </summary>
		private static void CheckBoundary(Transaction tr, TransactionData data, DBDictionary table, string tableName)
		{
			TypedValue[] arrayOfTypedValues;
			bool exists = false;

			Xrecord borderNod = tr.GetObject(table.GetAt(ToolbarNodManager.TableBoundary), OpenMode.ForRead) as Xrecord;
			Polyline border = null;
			arrayOfTypedValues = borderNod.Data != null ? borderNod.Data.AsArray() : null;
			if (arrayOfTypedValues != null && arrayOfTypedValues.Length != 0)
			{
				var entity = GetEntity(data, arrayOfTypedValues[0]);
				if (entity != null && entity is Polyline)
				{
					exists = true;
					border = (Polyline)entity;
				}
			}

			if (!exists)
			{
				border = tr.CreateEntity<Polyline>(data.ModelSpace);
				border.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, border.ObjectId.Handle.ConvertToString());
				border.Closed = true;
				border.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
				borderNod.UpgradeOpen();
				borderNod.Data = new ResultBuffer(border.ObjectId.ToTypedValue());
			}

			// A wrong vertex count is fixed by inserting or removing at the front (6 vertices lose
			// two), and then all four points are set to the origin. A polyline that already has
			// four vertices keeps its points.
			if (border.NumberOfVertices != 4)
			{
				while (border.NumberOfVertices < 4)
					border.AddVertexAt(0, new Point2d(), 0, 0, 0);
				while (border.NumberOfVertices > 4)
					border.RemoveVertexAt(0);
				for (int i = 0; i < 4; i++)
					border.SetPointAt(i, new Point2d());
			}
		}

		/// <summary>
		/// Opens the entity ForWrite and turns an AutoCAD runtime exception, such as one raised
		/// when the id can't be opened, into null; an object that opens but is not an Entity also
		/// gives null.
		/// </summary>
		private static Entity GetEntity(TransactionData data, TypedValue val)
		{
			try
			{
				var objId = val.GetObjectId(data.Database);
				return data.Transaction.GetObject(objId, OpenMode.ForWrite) as Entity;
			}
			catch (Autodesk.AutoCAD.Runtime.Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Repairs missing entities, then reloads them all into a new LoadedTableEntities and lays
		/// the table out from the header text's location. Each record read here is expected to be
		/// filled, which CheckAllEntities has just ensured.
		/// </summary>
		public void Refresh()
		{
			CheckAllEntities();
			var tr = Transaction.Transaction;

			// Assigned before any read of Entities, so the lazy getter does not call Refresh
			// again.
			this.__Entities = new LoadedTableEntities();

			var nod = tr.GetObject(nodEntry.GetAt(ToolbarNodManager.TableBoundary), OpenMode.ForRead) as Xrecord;
			var data = nod.Data.AsArray();
			Entities.Boundary = tr.GetObject(data[0].GetObjectId(Transaction.Database), OpenMode.ForWrite) as Polyline;
			nod = tr.GetObject(nodEntry.GetAt(ToolbarNodManager.TableHeader), OpenMode.ForRead) as Xrecord;
			data = nod.Data.AsArray();
			Entities.Header = tr.GetObject(data[0].GetObjectId(Transaction.Database), OpenMode.ForWrite) as MText;

			var tableColumnsNod = tr.GetObject(nodEntry.GetAt(ToolbarNodManager.TableColumns), OpenMode.ForRead) as DBDictionary;


			int i = 0;
			var columns = this.tableSettings.GetAllColumns();
			foreach (var column in columns)
			{
				nod = tr.GetObject(tableColumnsNod.GetAt(column.ColumnId), OpenMode.ForRead) as Xrecord;
				data = nod.Data.AsArray();
				Entities.ColumnHeaderTexts.Add(tr.GetObject(data[0].GetObjectId(Transaction.Database), OpenMode.ForWrite) as MText);
				// Only columns before the last have a separator line, matching slot 3 written by
				// CheckColumnsHeader.
				if (i + 1 < columns.Count)
					Entities.ColumnLines.Add(tr.GetObject(data[3].GetObjectId(Transaction.Database), OpenMode.ForWrite) as Line);
				i++;
			}

			nod = tr.GetObject(tableColumnsNod.GetAt(ToolbarNodManager.HeaderLine), OpenMode.ForRead) as Xrecord;
			data = nod.Data.AsArray();
			Entities.HeaderLine = tr.GetObject(data[0].GetObjectId(Transaction.Database), OpenMode.ForWrite) as Line;

			var rowsDic = tr.GetObject(nodEntry.GetAt(ToolbarNodManager.Rows), OpenMode.ForRead) as DBDictionary;
			var rowOrder = tr.GetObject(rowsDic.GetAt(ToolbarNodManager.RowsOrder), OpenMode.ForRead) as Xrecord;

			bool sumRow = false;

			var rowsIds = rowOrder.Data != null ? rowOrder.Data.AsArray().Select(x => (string)x.Value).ToArray() : null;
			// One running total per value column, with index k matching tableSettings.Columns[k];
			// a value that GetValueFromType can't compute is left out of the total.
			double[] sum = new double[tableSettings.Columns.Count];
			if (rowsIds != null)
			{
				foreach (var rowId in rowsIds)
				{
					tableColumnsNod = tr.GetObject(rowsDic.GetAt(rowId), OpenMode.ForRead) as DBDictionary;

					var row = new LoadedRow(Transaction, rowId, tableColumnsNod, this.tableSettings);
					Entities.Rows.Add(row);

					for (int k = 0; k < sum.Length; k++)
					{
						double val = 0;
						var found = RowData.GetValueFromType(row.Attribute, tableSettings.Columns[k].Column, out val);
						if (!found) continue;
						sum[k] += val;
					}

					// Set as soon as any row is loaded; with no rows, the sum texts show a dash.
					sumRow = true;
				}
			}

			if (nodEntry.Contains(ToolbarNodManager.SumRow))
			{
				var sumNod = tr.GetObject(nodEntry.GetAt(ToolbarNodManager.SumRow), OpenMode.ForRead) as DBDictionary;

				if (sumNod != null)
				{
					if (sumNod.Contains(ToolbarNodManager.SumRowText))
					{
						Entities.RowSumTexts.Clear();
						nod = tr.GetObject(sumNod.GetAt(ToolbarNodManager.SumRowText), OpenMode.ForRead) as Xrecord;
						data = nod.Data.AsArray();
						for (int k = 0; k < tableSettings.TotalColumnsCount; k++)
						{
							Entities.RowSumTexts.Add(tr.GetObject(data[k].GetObjectId(Transaction.Database), OpenMode.ForWrite) as MText);

							// Column 0 of the sum row is not overwritten and keeps the sigma sign.
							// Column k shows sum[k - 1] formatted by ToStringInvariant(2); for
							// example, areas of 12.5 and 7.25 add up to 19.75.
							if (k == 0)
								continue;
							string value = "-";
							if (sumRow)
								value = sum[k - 1].ToStringInvariant(2);

							Entities.RowSumTexts.Last().Contents = value;
						}

						nod = tr.GetObject(sumNod.GetAt(ToolbarNodManager.SumRowLine), OpenMode.ForRead) as Xrecord;
						data = nod.Data.AsArray();
						Entities.RowSumLine = tr.GetObject(data[0].GetObjectId(Transaction.Database), OpenMode.ForWrite) as Line;
					}
				}
			}


			// Each column's width is the widest of its header text and every row text in it,
			// measured from GeometricExtents.
			double[] widths = new double[tableSettings.TotalColumnsCount];
			for (int l = 0; l < tableSettings.TotalColumnsCount; l++)
			{
				var ex = Entities.ColumnHeaderTexts[l].GeometricExtents;
				double columnWidth = ex.MaxPoint.X - ex.MinPoint.X;
				widths[l] = columnWidth;
			}

			foreach (var row in Entities.Rows)
			{
				for (int k = 0; k < tableSettings.TotalColumnsCount; k++)
				{
					var ex = row.Texts[k].GeometricExtents;
					double width2 = ex.MaxPoint.X - ex.MinPoint.X;
					if (widths[k] < width2)
						widths[k] = width2;
				}
			}

			// The header text height is the unit for all padding, horizontal (height) and vertical
			// (width); both names hold the same value.
			double height = Entities.Header.TextHeight;

			double width = Entities.Header.TextHeight;
			var offset = new Vector2d(height, -width);
			var wh = new Vector3d(height, -width, 0);

			// Total width adds one unit of padding on each side of every column: with unit 1 and
			// widths 4 and 3 it is 4 + 3 + 2 * 2 * 1 = 11.
			var width3 = widths.Sum() + 2 * tableSettings.TotalColumnsCount * height;

			var start = new Point2d(Entities.Header.Location.X, Entities.Header.Location.Y);
			// The top-left corner lies one unit left of and above the header text location;
			// boundary points 0 and 1 form the top edge.
			var ur = start.Add(new Vector2d(-height, width));
			Entities.Boundary.SetPointAt(0, ur);
			Entities.Boundary.SetPointAt(1, ur.Add(new Vector2d(width3, 0)));

			// The header band is its text height plus one unit above and one below, which is 3
			// with unit 1; the header line marks its bottom.
			var heightTotal = Entities.Header.TextHeight + 2 * width;

			var p0 = ur.Add(new Vector2d(0, -heightTotal));
			Entities.HeaderLine.StartPoint = new Point3d(p0.X, p0.Y, 0);
			Entities.HeaderLine.EndPoint = Entities.HeaderLine.StartPoint.Add(new Vector3d(width3, 0, 0));

			var tmp = new Point3d(p0.X, p0.Y, 0);
			heightTotal = 0;
			// Each text is placed one unit right of and below its cell's top-left corner (wh), and
			// the cursor then moves by the column width plus two units. Separator line k starts at
			// the right edge of column k on the header line. The band height is the tallest text
			// plus two units.
			for (int k = 0; k < tableSettings.TotalColumnsCount; k++)
			{
				double height2 = Entities.ColumnHeaderTexts[k].TextHeight + 2 * width;
				if (heightTotal < height2) heightTotal = height2;
				Entities.ColumnHeaderTexts[k].Location = tmp.Add(wh);
				tmp = tmp.Add(new Vector3d(widths[k] + 2 * height, 0, 0));
				if (k + 1 < tableSettings.TotalColumnsCount)
					Entities.ColumnLines[k].StartPoint = tmp;
			}

			p0 = p0.Add(new Vector2d(0, -heightTotal));

			// Each row draws its line along its top edge, lays out its texts like the column
			// headers, and moves down by its own tallest text plus two units.
			foreach (var row in Entities.Rows)
			{
				tmp = new Point3d(p0.X, p0.Y, 0);
				row.Line.StartPoint = tmp;
				row.Line.EndPoint = tmp.Add(new Vector3d(width3, 0, 0));

				heightTotal = 0;
				for (int k = 0; k < tableSettings.TotalColumnsCount; k++)
				{
					var text = row.Texts[k];
					double height2 = text.TextHeight + 2 * width;
					if (heightTotal < height2) heightTotal = height2;
					text.Location = tmp.Add(wh);
					tmp = tmp.Add(new Vector3d(widths[k] + 2 * height, 0, 0));
				}
				p0 = p0.Add(new Vector2d(0, -heightTotal));
			}

			// The sum row is laid out only when its records were found and its texts loaded.
			if (Entities.RowSumTexts.Count > 0)
			{
				tmp = new Point3d(p0.X, p0.Y, 0);
				this.Entities.RowSumLine.StartPoint = tmp;
				this.Entities.RowSumLine.EndPoint = tmp.Add(new Vector3d(width3, 0, 0));

				heightTotal = 0;
				for (int k = 0; k < tableSettings.TotalColumnsCount; k++)
				{
					var text = Entities.RowSumTexts[k];
					text.Location = tmp.Add(wh);
					double height2 = text.TextHeight + 2 * width;
					if (heightTotal < height2) heightTotal = height2;
					tmp = tmp.Add(new Vector3d(widths[k] + 2 * height, 0, 0));
				}
				p0 = p0.Add(new Vector2d(0, -heightTotal));
			}

			// p0 is now the bottom-left corner, so points 2 and 3 close the boundary along the
			// bottom.
			Entities.Boundary.SetPointAt(2, new Point2d(p0.X + width3, p0.Y));
			Entities.Boundary.SetPointAt(3, new Point2d(p0.X, p0.Y));

			// Separator lines end on the bottom edge, at the same x positions as their start
			// points.
			tmp = new Point3d(p0.X, p0.Y, 0);
			for (int k = 0; k < tableSettings.TotalColumnsCount - 1; k++)
			{
				tmp = tmp.Add(new Vector3d(widths[k] + 2 * height, 0, 0));
				this.Entities.ColumnLines[k].EndPoint = tmp;
			}
		}

		/// <summary>
		/// Holds the entities that Refresh opened ForWrite for the current layout; they belong to
		/// the outer transaction.
		/// </summary>
		private class LoadedTableEntities : IDisposable
		{
			public Polyline Boundary { get; set; }
			public MText Header { get; set; }
			public Line HeaderLine { get; set; }
			public List<Line> ColumnLines { get; set; }
			public List<MText> ColumnHeaderTexts { get; set; }
			public List<LoadedRow> Rows { get; set; }
			public List<MText> RowSumTexts { get; set; }
			public Line RowSumLine { get; set; }


			public LoadedTableEntities()
			{
				ColumnLines = new List<Line>();
				ColumnHeaderTexts = new List<MText>();
				Rows = new List<LoadedRow>();
				RowSumTexts = new List<MText>();
			}

			public void Dispose()
			{
				this.Boundary.Dispose();
				this.Header.Dispose();
				this.HeaderLine.Dispose();
				foreach (var cl in this.ColumnLines)
					cl.Dispose();
				foreach (var ch in this.ColumnHeaderTexts)
					ch.Dispose();
				foreach (var row in Rows)
					row.Dispose();
				this.Boundary = null;
				this.Header = null;
				this.HeaderLine = null;
				this.ColumnLines = null;
				this.ColumnHeaderTexts = null;
				this.Rows = null;
				this.ColumnLines = null;
				this.RowSumLine = null;
			}

			/// <summary>
			/// The sum texts and line are listed only when a sum row was loaded, so RowSumLine is
			/// read only after it has been set.
			/// </summary>
			public IEnumerable<Entity> GetAll()
			{
				List<Entity> all = new List<Entity>();
				all.Add(this.Boundary);
				all.Add(this.Header);
				all.Add(this.HeaderLine);
				all.AddRange(this.ColumnLines);
				all.AddRange(this.ColumnHeaderTexts);
				all.AddRange(this.Rows.SelectMany(x => x.GetAllEntities()).ToArray());
				if (RowSumTexts.Count > 0)
				{
					all.AddRange(RowSumTexts);
					all.Add(RowSumLine);
				}
				return all;
			}
		}

		/// <summary>
		/// Computes a column's value from the attribute's Area.Boundary: its area, its length, or
		/// the Hoehe or Breite result of HoheBreiteCalculator over its vertices.
		/// </summary>
		private class RowData
		{
			/// <summary>
			/// Returns false only when HoheBreiteCalculator.Calculate fails; an unhandled column
			/// type gives 0 with true. Callers skip a false result, so the text or the sum is left
			/// as it was.
			/// </summary>
			public static bool GetValueFromType(Attribute at, ColumnType type, out double value)
			{
				bool success = true;
				switch (type)
				{
					case ColumnType.Area:
						value = at.Area.Boundary.Area;
						break;
					case ColumnType.Length:
						value = at.Area.Boundary.Length;
						break;
					case ColumnType.Hoehe:
					case ColumnType.Breite:
						double hoehe = 0;
						double breite = 0;
						List<Point3d> pts = new List<Point3d>();
						for (var j = 0; j < at.Area.Boundary.NumberOfVertices; j++) pts.Add(at.Area.Boundary.GetPoint3dAt(j));
						// Both results come from one call, with the boundary points converted to
						// MyUtilities points; the requested one is picked below.
						success = HoheBreiteCalculator.Calculate(ref hoehe, ref breite, pts.Select(x => new MyUtilities.Geometry.Point3d(x.X, x.Y, x.Z)).ToArray());
						if (type == ColumnType.Hoehe)
							value = hoehe;
						else
							value = breite;
						break;
					default:
						value = 0;
						break;
				}
				return success;
			}
		}

		/// <summary>
		/// One row as loaded by Refresh: the attribute resolved from the row key, its line, and one
		/// MText per column, all opened ForWrite.
		/// </summary>
		private class LoadedRow : IDisposable
		{
			public Attribute Attribute { get; private set; }
			public Line Line { get; private set; }
			public List<MText> Texts { get; private set; }
			public string Id { get; private set; }

			public LoadedRow(TransactionData data, string id, DBDictionary rowDic, TableSettings settings)
			{
				this.Id = id;
				this.Texts = new List<MText>();

				var tr = data.Transaction;
				Handle h = id.ConvertToHandle().Value;
				ObjectId oid = data.Database.GetObjectId(false, h, 0);
				this.Attribute = data.ObjectManager.GetAttribute(oid);

				var line = tr.GetObject(rowDic.GetAt(ToolbarNodManager.RowLine), OpenMode.ForWrite) as Xrecord;
				var dataArr = line.Data.AsArray();
				var lineOid = dataArr[0].GetObjectId(data.Database);
				this.Line = tr.GetObject(lineOid, OpenMode.ForWrite) as Line;

				// Text i is slot i of the RowText record; CheckRows has ensured at least
				// TotalColumnsCount slots.
				for (var i = 0; i < settings.TotalColumnsCount; i++)
				{
					var textX = tr.GetObject(rowDic.GetAt(ToolbarNodManager.RowText), OpenMode.ForWrite) as Xrecord;
					var dataArrX = textX.Data.AsArray();
					var textOid = dataArrX[i].GetObjectId(data.Database);
					this.Texts.Add(tr.GetObject(textOid, OpenMode.ForWrite) as MText);
				}

				// write datas
				this.Texts[0].Contents = this.Attribute.Prefix;
				// Text 0 gets the attribute prefix and value column i is written into text i + 1,
				// so TotalColumnsCount must exceed ValueColumnsCount or the index goes out of
				// range.
				for (int i = 0; i < settings.ValueColumnsCount; i++)
				{
					var col = settings.Columns[i];

					double val = 0;
					var found = RowData.GetValueFromType(this.Attribute, col.Column, out val);
					if (!found) continue;
					this.Texts[i + 1].Contents = val.ToStringInvariant(2);
				}
			}

			public void Dispose()
			{
				this.Line.Dispose();
				foreach (var t in this.Texts)
					t.Dispose();
			}

			public IEnumerable<Entity> GetAllEntities()
			{
				List<Entity> all = new List<Entity>();

				all.Add(this.Line);
				all.AddRange(this.Texts);

				return all;
			}
		}

		/// <summary>
		/// Text height given to each MText the Check methods create; layout then uses the header's
		/// height as its unit, so changing this affects only texts created afterwards.
		/// </summary>
		public static double TextSize = 1;
	}
}
