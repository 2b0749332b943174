/*
 * Keeps a table of attribute values in the drawing in step with the records stored under the
 * table's dictionary entry. Each table is made of a closed boundary polyline, a header text with a
 * line under it, column header texts with separator lines, one row per attribute, and an optional
 * sum row. The private Check methods create or replace missing entities inside their own committed
 * transaction. Refresh then reopens everything in the outer transaction, fills row values and
 * column sums, and lays all entities out from the header text's location. Instances come only from
 * Create (new id, attributes added, then one Refresh) or Load (existing entry and its stored
 * settings).
 */
using CadPlugin.Common;
using myHelpers;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.LinetypeToolbars.Data.TableDatas;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Vector2d = Autodesk.AutoCAD.Geometry.Vector2d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;

namespace CadPlugin.LinetypeToolbars.Data
{
  //dictionaries and entries...:
  //  Boundary: 4 points polyline
  //  Header Text
  //  Column Headers:
  //    Type: type of the created text(s) for current column header
  //    Text: corresponding column header text
  //  Rows: for each attribute in the table
  //    Length, Area
  //    Prefix
  //  
  [SuppressMessage("ReSharper", "IntroduceOptionalParameters.Global") ]
  class Table
  {
    /// <summary>
    /// Text height given to every MText the Check methods create; layout spacing is taken from the
    /// header text's own height, not from this field.
    /// </summary>
    public static double TextSize = 1;
    
#region private
    #region loaded table entities - buffer to store and handle all data for one loaded table, used to modify its entities 
    /// <summary>
    /// Holds the entities opened ForWrite by one Refresh pass so that layout can move them. Each
    /// Refresh replaces the whole buffer with a new one.
    /// </summary>
    class LoadedTableEntities : IDisposable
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

      /// <summary>
      /// Boundary, Header and HeaderLine are dereferenced without checks, so this needs a buffer
      /// that Refresh has filled.
      /// </summary>
      public void Dispose()
      {
        Boundary.Dispose();
        Header.Dispose();
        HeaderLine.Dispose();
        foreach (Line ent in ColumnLines) ent.Dispose();
        foreach (MText text in ColumnHeaderTexts) text.Dispose();
        foreach (LoadedRow loadedRow in Rows) loadedRow.Dispose();
        Boundary = null;
        Header = null;
        HeaderLine = null;
        ColumnLines = null;
        ColumnHeaderTexts = null;
        Rows = null;
        ColumnLines = null;
        RowSumLine = null;
      }

      /// <summary>
      /// Builds the list in this order: boundary, header, header line, column lines, column header
      /// texts, then each row's line followed by its texts. The sum texts and sum line are added
      /// only when sum texts were loaded, because Refresh fills both together.
      /// </summary>
      public IEnumerable<Entity> GetAll()
      {
        List<Entity> entities = new List<Entity>();
        entities.Add(Boundary);
        entities.Add(Header);
        entities.Add(HeaderLine);
        entities.AddRange(ColumnLines);
        entities.AddRange(ColumnHeaderTexts);
        entities.AddRange(Rows.SelectMany(x => x.GetAllEntities()).ToArray());
        if (RowSumTexts.Count > 0)
        {
          entities.AddRange(RowSumTexts);
          entities.Add(RowSumLine);
        }
        return entities;
      }
    }
    #endregion

    /// <summary>
    /// Maps a column type to a number derived from an attribute's boundary polyline.
    /// </summary>
    class RowData
    {
      /// <summary>
      /// indicate that the value for spezified type is calculable or not
      /// </summary>
      public static bool GetValueFromType(Attribute at, ColumnType type, ref double value)
      {
        // Stays true for Area, Length and any type the switch does not list; for an unlisted type,
        // value keeps what the caller passed in (callers pass 0).
        bool retVal = true;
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
            double height = 0, width = 0;
            // Copies the boundary vertices into the MyUtilities point type the calculator takes;
            // for example, a boundary with 4 vertices gives 4 points.
            List<Point3d> points = new List<Point3d>();
            for (int i = 0; i < at.Area.Boundary.NumberOfVertices; i++)
              points.Add(at.Area.Boundary.GetPoint3dAt(i));
            // One call computes both height and width, and its return value decides whether the
            // value counts as calculable.
            retVal = HoheBreiteCalculator.Calculate(ref height, ref width, points.Select(x => new MyUtilities.Geometry.Point3d(x.X, x.Y, x.Z)).ToArray());
            if (type == ColumnType.Hoehe)
              value = height;
            else
              value = width;
            break;
        }
        return retVal;
      }
    }

    #region handling loaded rows
    /// <summary>
    /// One loaded row: the attribute whose main entity handle is the row id, the row's top line,
    /// and one MText per column. The constructor also writes the prefix and computed values into
    /// the texts.
    /// </summary>
    class LoadedRow : IDisposable
    {
      public Attribute Attribute { get; private set; }
      public Line Line { get; private set; }
      public List<MText> Texts { get; private set; }

      public string Id { get; private set; }

      public LoadedRow(TransactionData data, string id, DBDictionary rowDic, TableSettings settings)
      {
        Id = id;
        Texts = new List<MText>();
        Transaction tr = data.Transaction;

        // The id is a handle string; Value throws InvalidOperationException when the string does
        // not convert.
        Handle handle = id.ConvertToHandle().Value;
        ObjectId attObjId = data.Database.GetObjectId(false, handle, 0);

        Attribute = data.ObjectManager.GetAttribute(attObjId);

        // The RowLine record keeps the line's ObjectId as its first value.
        Xrecord xrecord = (Xrecord)tr.GetObject(rowDic.GetAt(ToolbarNodManager.RowLine), OpenMode.ForWrite);
        TypedValue[] values = xrecord.Data.AsArray();
        ObjectId objId = values[0].GetObjectId(data.Database);
        Line = (Line)tr.GetObject(objId, OpenMode.ForWrite);

        // The RowText record keeps one ObjectId per column, in column order. CheckRows has already
        // made sure it holds at least TotalColumnsCount values.
        for (int i = 0; i < settings.TotalColumnsCount; ++i)
        {
          xrecord = (Xrecord)tr.GetObject(rowDic.GetAt(ToolbarNodManager.RowText), OpenMode.ForWrite);
          values = xrecord.Data.AsArray();
          objId = values[i].GetObjectId(data.Database);
          Texts.Add((MText)tr.GetObject(objId, OpenMode.ForWrite));
        }

        //update content
        Texts[0].Contents = Attribute.Prefix;
        // Text 0 holds the prefix, so value column i writes into Texts[i + 1]. For example, with
        // value columns Area and Length, Texts[1] gets the area and Texts[2] the length.
        for (int i = 0; i < settings.ValueColumnsCount;++i)
        {
          TableColumn column = settings.Columns[i];
          double value = 0;
          bool isCalculable = RowData.GetValueFromType(Attribute, column.Column, ref value);
          // When a value is not calculable, the text keeps whatever content it already had.
          if (!isCalculable) continue; //value isn't calculable for current attribute
          Texts[i + 1].Contents = value.ToStringInvariant(2);
        }
      }

      public void Dispose()
      {
        Line.Dispose();
        foreach (MText text in Texts) text.Dispose();
      }

      public IEnumerable<Entity> GetAllEntities()
      {
        List<Entity> entities = new List<Entity>();
        entities.Add(Line);
        entities.AddRange(Texts);
        return entities;
      }
    }
    #endregion

    /// <summary>
    /// The table's own dictionary, found by Id; every record lookup in this class starts from it.
    /// </summary>
    Autodesk.AutoCAD.DatabaseServices.DBDictionary nodEntry;

    /// <summary>
    /// Lazy: the first access runs Refresh, which also runs the entity checks and may create
    /// entities.
    /// </summary>
    LoadedTableEntities Entities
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
    /// Null only after Delete, which makes the Attributes getter throw from then on.
    /// </summary>
    List<Attribute> __Attributes = null;
    LoadedTableEntities __Entities = null;
#endregion

    #region public properties
    /// <summary>
    /// handle of nod entry as string
    /// </summary>
    public string Id { get; private set; }

    /// <summary>
    /// Wrapper for the outer transaction together with its database, document and object manager.
    /// The entities Refresh opens belong to this transaction.
    /// </summary>
    public TransactionData Transaction { get; private set; }
    
    /// <summary>
    /// A collection of added attributes
    /// </summary>
    public IList<Attribute> Attributes
    {
      get
      {
        if (__Attributes == null) throw new InvalidOperationException("Table attributes have not been loaded!");
        return __Attributes;
      }
      set
      {
        // The cast needs a List<Attribute>; any other IList implementation throws
        // InvalidCastException, while null passes through.
        __Attributes = (List<Attribute>) value;
      }
    }

    /// <summary>
    /// Reading this may run Refresh through Entities.
    /// </summary>
    public Autodesk.AutoCAD.DatabaseServices.Polyline Boundary
    {
      get { return Entities.Boundary; }
    }

    /// <summary>
    /// As the code uses it, GetAllColumns and TotalColumnsCount cover every displayed column,
    /// prefix included. Columns and ValueColumnsCount index only the value columns used for row
    /// values and sums.
    /// </summary>
    private TableSettings tableSettings { get; set; }
    
    /// <summary>
    /// Constructor for a new table: it keeps a clone of the settings, lets AssignNewId register a
    /// fresh entry, and throws if that entry cannot then be found.
    /// </summary>
    private Table(TransactionData data, TableSettings tableSettings)
    {
      Transaction = data;
      Attributes = new List<Attribute>();
      this.tableSettings = tableSettings.Clone();
      Id = AssignNewId(data, tableSettings);
      nodEntry = ToolbarNodManager.GetTable(Transaction, Id);
      if (nodEntry == null) throw new ApplicationException("Table doesn't exist in nod!");
    }
    
    /// <summary>
    /// Constructor for an existing table: the settings come from the entry itself. It throws if
    /// either the entry or its settings are missing.
    /// </summary>
    private Table(TransactionData data, string id)
    {
      Id = id;
      Transaction = data;
      Attributes = new List<Attribute>();
      nodEntry = ToolbarNodManager.GetTable(Transaction, Id);
      if (nodEntry == null) throw new ApplicationException("Table doesn't exist in nod!");
      tableSettings = ToolbarNodManager.LoadTableSettings(data, nodEntry);
      if (tableSettings == null) throw new NullReferenceException("TableSettings for existing table not found!");
    }
#endregion

    /// <summary>
    /// Get The Text of Table Header
    /// </summary>
    public string GetTableName()
    {
      // Returns the header MText's text; reading Entities may run Refresh first.
      return Entities.Header.Text;
    }

    /// <summary>
    /// to initialize saved attributes
    /// </summary>
    public void InitializeAttributes()
    {
      // Rebuilds the list from the stored row ids. Rows whose attribute the object manager cannot
      // resolve are skipped, so the list can be shorter than the stored rows.
      Attributes = new List<Attribute>();
      List<string> rowIds = ToolbarNodManager.GetAllRowIds(Transaction, nodEntry);
      foreach (string item in rowIds)
      {
        // Value throws if a stored row id does not convert to a handle.
        Handle handle = item.ConvertToHandle().Value;
        ObjectId attObjId = Transaction.Database.GetObjectId(false, handle, 0);
        Attribute at = Transaction.ObjectManager.GetAttribute(attObjId);
        if (at != null) Attributes.Add(at);
      }
    }

    /// <summary>
    /// Reacts to an edited MText. If it is the header text, its new contents go into the header
    /// record. If it is the first text of a linked row, its contents become the attribute's new
    /// prefix. Both branches end with Refresh.
    /// </summary>
    public void TableUpdated(MText text)
    {
      // Header record layout: [0] is the header MText id, [1] is the header text string, as
      // CheckHeader and ChangeName write it.
      Xrecord xrecord = (Xrecord) Transaction.Transaction.GetObject(nodEntry.GetAt(ToolbarNodManager.TableHeader), OpenMode.ForRead);
      TypedValue[] rbResult = xrecord.Data.AsArray();
      var objId = rbResult[0].GetObjectId(Transaction.Database);
      if (objId == text.ObjectId)
      {
        rbResult[1] = new TypedValue((int) LispDataType.Text, text.Contents);
        // The record was opened ForRead, so it must be upgraded before Data can be assigned.
        xrecord.UpgradeOpen();
        xrecord.Data = new ResultBuffer(rbResult);
        Refresh();
        return;
      }

      // Only row texts carry the AttributeTextLinkId entry, which CheckRows sets to the row id.
      // Column header and sum texts return here.
      string rel_id = text.LoadExtensionString(Transaction.Transaction, ExtensionDictionaryEntries.AttributeTextLinkId);
      if (String.IsNullOrEmpty(rel_id)) return;

      DBDictionary rows = (DBDictionary)Transaction.Transaction.GetObject(nodEntry.GetAt(ToolbarNodManager.Rows), OpenMode.ForRead);
      // The as-cast yields null when the entry is not a DBDictionary; that case is only logged.
      DBDictionary row = Transaction.Transaction.GetObject(rows.GetAt(rel_id), OpenMode.ForRead) as DBDictionary;
      if (row == null)
      {
        Debug.WriteLine("Row not found in the table!");
      }
      else
      {
        xrecord = (Xrecord)Transaction.Transaction.GetObject(row.GetAt(ToolbarNodManager.RowText), OpenMode.ForRead);
        rbResult = xrecord.Data.AsArray();
        objId = rbResult[0].GetObjectId(Transaction.Database);
        // Only slot 0, the prefix text, is written back to the attribute. Refresh then rewrites
        // the calculable value texts from the attribute.
        if (objId == text.ObjectId)
        {
          Handle h = rel_id.ConvertToHandle().Value;
          ObjectId atObjId = Transaction.Database.GetObjectId(false, h, 0);
          Attribute at = Transaction.ObjectManager.GetAttribute(atObjId);
          at.SetNewPrefix(text.Contents, true);
        }
        Refresh();
      }
    }

    /// <summary>
    /// Writes the new name into the header MText and its record, then disposes both objects. Layout
    /// is redone only when the name grows past 1.5 times the old length. For example, with an old
    /// name of 10 characters, 16 characters triggers Refresh and 15 does not.
    /// </summary>
    public void ChangeName(string newName)
    {
      Xrecord xrecord = (Xrecord) Transaction.Transaction.GetObject(nodEntry.GetAt(ToolbarNodManager.TableHeader), OpenMode.ForWrite);
      TypedValue[] rbResult = xrecord.Data.AsArray();
      MText text = (MText) Transaction.Transaction.GetObject(rbResult[0].GetObjectId(Transaction.Database), OpenMode.ForWrite);
      string oldText = text.Contents;
      text.Contents = newName;
      // Rewrites the record as exactly two values: the kept text id and the new name.
      xrecord.Data = new ResultBuffer(new TypedValue[] {rbResult[0], new TypedValue((int) LispDataType.Text, newName)});
      xrecord.Dispose();
      text.Dispose();
      if (newName.Length > oldText.Length * 1.5) Refresh();
    }
    
    /// <summary>
    /// A duplicate is ignored through Contains. Otherwise the attribute and the table are linked
    /// both ways and a row keyed by the main entity's handle value is stored. Create passes refresh
    /// false so that a single Refresh handles all attributes at once.
    /// </summary>
    public void AddAttribute(Attribute at, bool refresh = true)
    {
      if (Attributes.Contains(at)) return;
      Attributes.Add(at);
      at.AddTable(this);
      ToolbarNodManager.AddNewRow(Transaction, nodEntry, at.MainEntity.ObjectId.Handle.Value.ToString());
      if (refresh) Refresh();
    }
    
    /// <summary>
    /// Unknown attributes are ignored. Otherwise the method unlinks the attribute, removes its row
    /// by the same handle key and refreshes.
    /// </summary>
    public void RemoveAttribute(Attribute at)
    {
      if (!Attributes.Contains(at)) return;
      Attributes.Remove(at);
      at.RemoveTable(this);
      ToolbarNodManager.RemoveRows(Transaction, nodEntry, new[] {at.MainEntity.ObjectId.Handle.Value.ToString()});
      Refresh();
    }

    /// <summary>
    /// Follows the text's AttributeTextLinkId string to an ObjectId. It returns ObjectId.Null when
    /// the text has no link or the link does not parse as a handle.
    /// </summary>
    public ObjectId GetAttributeId(MText text)
    {
      ObjectId res = ObjectId.Null;
      string str = text.LoadExtensionString(Transaction.Transaction, ExtensionDictionaryEntries.AttributeTextLinkId);
      if (String.IsNullOrEmpty(str)) return res;
      Handle? atHandle = str.ConvertToHandle();
      if (!atHandle.HasValue) return res;
      // createIfNotFound is false, so only a handle that exists in this database maps to a live
      // id.
      res = Transaction.Database.GetObjectId(false, atHandle.Value, 0);
      return res;
    }

    /// <summary>
    /// Unlike InitializeAttributes, this does not resolve attributes; every stored row id yields an
    /// ObjectId.
    /// </summary>
    public IEnumerable<ObjectId> GetAllAttributeIds()
    {
      List<ObjectId> res = new List<ObjectId>();
      List<string> rowIds = ToolbarNodManager.GetAllRowIds(Transaction, nodEntry);

      foreach (string item in rowIds)
      {
        Handle handle = item.ConvertToHandle().Value;
        ObjectId attObjId = Transaction.Database.GetObjectId(false, handle, 0);
        res.Add(attObjId);
      }
      return res;
    }

    /// <summary>
    /// May run Refresh through Entities.
    /// </summary>
    public IEnumerable<Entity> GetAllEntities()
    {
      return Entities.GetAll();
    }

#region load & create & delete

    /// <summary>
    /// Delete the table from drawing
    /// </summary>
    public void Delete()
    {
      // Unlinks every attribute, removes their rows and nulls the list, so the Attributes getter
      // throws afterwards. The table entry is deleted last.
      foreach (Attribute at in Attributes)
      {
        at.RemoveTable(this);
      }
      // The row keys are computed from the list, so this has to run before the list is cleared.
      ToolbarNodManager.RemoveRows(Transaction, nodEntry, Attributes.Select(x => x.MainEntity.ObjectId.Handle.ConvertToString()).ToArray());
      Attributes.Clear();
      Attributes = null;

      ToolbarNodManager.DeleteTable(Transaction, Id);
    }
    
    /// <summary>
    /// Accepts only the three entity kinds a table is built from: Line, Polyline and MText.
    /// </summary>
    public static bool IsTableObjectType(Entity ent)
    {
      return ent is Line || ent is Polyline || ent is MText;
    }
    
    /// <summary>
    /// determined if the entity is in the table or not
    /// </summary>
    public static bool IsTableEntity(TransactionData data, Entity ent)
    {
      return ToolbarNodManager.IsTableEntity(data, ent);
    }

    /// <summary>
    /// returns the belong table id for a table entity if there is, returns null if entity isn't belong to any table
    /// </summary>
    public static string GetTableId(TransactionData data, Entity ent)
    {
      // Returns the TableId string saved on the entity. A null or empty value is returned
      // unchanged, and null is returned when the Tables sub-dictionary cannot be opened. The id is
      // not checked against that dictionary.
      string tableId = ent.LoadExtensionString(data.Transaction, ExtensionDictionaryEntries.TableId);
      if (string.IsNullOrEmpty(tableId)) return tableId;
      DBDictionary tablesDic = data.ToolbarEntry.OpenSubDictionary(data.Transaction, ToolbarNodManager.Tables);
      if (tablesDic == null) return null;
      return tableId;
    }
    
    private static string AssignNewId(TransactionData tr, TableSettings tableSetting)
    {
      return ToolbarNodManager.CreateAndInitializeTableId(tr, tableSetting);
    }
    
    /// <summary>
    /// Builds a new entry, adds every attribute without refreshing, then runs one Refresh that
    /// creates and lays out all entities.
    /// </summary>
    public static Table Create(TransactionData data, IEnumerable<Attribute> attributes, TableSettings tableSetting)
    {
      Table res = new Table(data, tableSetting);
      res.tableSettings = tableSetting.Clone();
      foreach (Attribute at in attributes)
        res.AddAttribute(at, false);
      res.Refresh();
      return res;
    }
    
    public static Table Load(TransactionData data, string id, bool openErased = false)
    {
      // Returns null only when the Tables dictionary exists and lacks the id; in every other case
      // the constructor's own checks decide.
      DBDictionary dic = data.ToolbarEntry.OpenSubDictionary(data.Transaction, ToolbarNodManager.Tables);
      if (dic != null && !dic.Contains(id)) return null;
      return new Table(data, id);
    }
#endregion

#region misc
    /// <summary>
    /// Tables are equal when their Ids match, so two instances loaded for the same entry compare
    /// equal; GetHashCode follows the same Id.
    /// </summary>
    public override bool Equals(object obj)
    {
      Table otherTable = obj as Table;
      if (otherTable == null) return false;
      return otherTable.Id == Id;
    }

    public override int GetHashCode()
    {
      return Id.GetHashCode();
    }

    public override string ToString()
    {
      return "Table: " + Id;
    }

#endregion


    /// <summary>
    /// Repairs the stored structure in a nested transaction on the same database, in this order:
    /// boundary, header, column headers, rows, sum row. Committing it means any entity created here
    /// exists before Refresh opens the ids in the outer transaction.
    /// </summary>
    private void CheckAllEntities()
    {
      using (var tr = Transaction.Database.TransactionManager.StartTransaction())
      {
        // The Check methods receive a TransactionData built on the nested transaction, so
        // GetEntity opens objects in that transaction.
        TransactionData data = TransactionData.Create(Transaction.Document, tr);
        
        DBDictionary table = (Autodesk.AutoCAD.DatabaseServices.DBDictionary) tr.GetObject(
          nodEntry.ObjectId, 
          OpenMode.ForWrite);
        if (table == null) Debug.WriteLine("Table checking invoked on non table");

        string tableName = this.Id;

        CheckBoundary(tr, data, table, tableName);

        CheckHeader(tr, data, table, tableName);

        CheckColumnsHeader(tr, data, table, tableName, tableSettings);

        CheckRows(tr, data, table, tableName, tableSettings);

        CheckRowSum(tr, data, table, tableName, tableSettings);

        tr.Commit();
      }
    }

    /// <summary>
    /// Runs only when the entry has a sum row dictionary containing a text record. Every text slot
    /// whose id does not resolve to an entity gets a new MText, and the sum line is checked
    /// afterwards.
    /// </summary>
    private static void CheckRowSum(Transaction tr, TransactionData data,
      DBDictionary table, string tableName, TableSettings tableSettings)
    {
      TypedValue[] rbResult;
      bool doCreate = false;
      bool recalculateIds = false;

      if (!table.Contains(ToolbarNodManager.SumRow)) return;

      //sum row entry
      DBDictionary sumRow = (DBDictionary)tr.GetObject(
       table.GetAt(ToolbarNodManager.SumRow), OpenMode.ForRead);

      if (!sumRow.Contains(ToolbarNodManager.SumRowText)) return;

      //creating texts
      Xrecord xrecord = (Xrecord)tr.GetObject(
        sumRow.GetAt(ToolbarNodManager.SumRowText), OpenMode.ForWrite);
      rbResult = xrecord.Data != null ? xrecord.Data.AsArray() : null;
      // A missing list, or one shorter than the column count, is rebuilt whole. For example, with
      // 3 columns and 2 stored values, all 3 texts are new.
      if (rbResult == null || rbResult.Length < tableSettings.TotalColumnsCount)
      {
        doCreate = true;
        rbResult = new TypedValue[tableSettings.TotalColumnsCount];
      }

      for (int i = 0; i < tableSettings.TotalColumnsCount; ++i)
      {
        recalculateIds = false;
        //check if text exists
        if (!doCreate)
        {
          // A null id means no entity to look up, so the slot gets a new text.
          ObjectId objid = rbResult[i].GetObjectId(data.Database);
          if (objid != ObjectId.Null)
          {
            Entity textEnt = GetEntity(data, rbResult[i]);
            if (textEnt != null) recalculateIds = true;
          }
        }

        //create the text
        if (doCreate || !recalculateIds)
        {
          MText text = tr.CreateEntity<MText>(data.ModelSpace);
          text.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, text.ObjectId.Handle.ConvertToString());
          text.TextHeight = Table.TextSize;
          text.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
          // Σ is only the starting content: Refresh keeps it in column 0 and overwrites the other
          // columns with sums or a dash.
          text.Contents = "Σ";
          rbResult[i] = text.ObjectId.ToTypedValue();
        }
      }
      xrecord.Data = new ResultBuffer(rbResult);

      //creating line

      recalculateIds = false;

      // The line record is opened ForRead and upgraded only when a new line has to be stored.
      xrecord = (Xrecord)tr.GetObject(
        sumRow.GetAt(ToolbarNodManager.SumRowLine), OpenMode.ForRead);
      rbResult = xrecord.Data != null ? xrecord.Data.AsArray() : null;
      if (rbResult == null || rbResult.Length == 0)
      {
        rbResult = new TypedValue[1];
      }
      else
      {
        ObjectId objid = rbResult[0].GetObjectId(data.Database);
        Entity lineEnt = (Entity)tr.GetObject(
          objid, OpenMode.ForRead);
        if (lineEnt != null) recalculateIds = true;
      }
      if (!recalculateIds)
      {
        Line line = tr.CreateEntity<Line>(data.ModelSpace);
        line.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, line.ObjectId.Handle.ConvertToString());
        line.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
        rbResult[0] = line.ObjectId.ToTypedValue();
        xrecord.UpgradeOpen();
        xrecord.Data = new ResultBuffer(rbResult);
      }
    }
    
    /// <summary>
    /// Walks the rows in RowsOrder order. It makes sure each row has TotalColumnsCount MTexts, each
    /// linked to the row id, plus one row line.
    /// </summary>
    private static void CheckRows(Transaction tr, TransactionData data,
      DBDictionary table, string tableName, TableSettings tableSettings)
    {
      TypedValue[] rbResult;
      bool recalculateIds = false;

      DBDictionary rows = (DBDictionary)tr.GetObject(
          table.GetAt(ToolbarNodManager.Rows), OpenMode.ForRead);

      Xrecord xrecord = (Xrecord)tr.GetObject(
        rows.GetAt(ToolbarNodManager.RowsOrder), OpenMode.ForRead);

      // RowsOrder stores the row ids as text values in display order; Refresh reads the same
      // order.
      string[] rowIds = xrecord.Data != null ? xrecord.Data.AsArray().Select(x => (string)x.Value).ToArray() : null;

      if (rowIds != null)
      {
        foreach (string id in rowIds)
        {
          DBDictionary rowDic = (DBDictionary)tr.GetObject(
            rows.GetAt(id), OpenMode.ForRead);
          
          //text
          Xrecord textIds = (Xrecord)tr.GetObject(
            rowDic.GetAt(ToolbarNodManager.RowText), OpenMode.ForWrite);
          rbResult = textIds.Data != null ? textIds.Data.AsArray() : null;
          bool doCreate = false;
          // A missing text list, or one with fewer values than columns, is rebuilt as a whole
          // with new texts.
          if (rbResult == null || rbResult.Length < tableSettings.TotalColumnsCount)
          {
            doCreate = true;
            rbResult = new TypedValue[tableSettings.TotalColumnsCount];
          }
          
          // In a list of full length, only the slots whose id no longer opens as an MText get a
          // new text; valid texts are kept.
          for (int i = 0; i < tableSettings.TotalColumnsCount; ++i)
          {
            recalculateIds = false;
            //check if text exists
            if (!doCreate)
            {
              Entity textEnt = GetEntity(data, rbResult[i]);
              if (textEnt != null && textEnt is MText) recalculateIds = true;
            }
            
            //create the text
            if (doCreate || !recalculateIds)
            {
              MText text = tr.CreateEntity<MText>(data.ModelSpace);
              text.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, text.ObjectId.Handle.ConvertToString());
              text.TextHeight = Table.TextSize;
              text.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
              // This link is what TableUpdated and GetAttributeId follow back to the attribute.
              text.SaveExtensionDataString(tr, ExtensionDictionaryEntries.AttributeTextLinkId, id);
              rbResult[i] = text.ObjectId.ToTypedValue();
            }
          }
          // The text list is written back on every pass, whether or not a slot changed.
          textIds.Data = new ResultBuffer(rbResult);

          //creating line
         Xrecord lineIds = (Xrecord)tr.GetObject(
            rowDic.GetAt(ToolbarNodManager.RowLine), OpenMode.ForRead);

          rbResult = lineIds.Data != null ? lineIds.Data.AsArray() : null;
          recalculateIds = false;
          if (rbResult != null && rbResult.Length != 0)
          {
            // A row line is kept only if the first value opens as a Line; otherwise a new line
            // replaces it.
            Entity lineEnt = GetEntity(data, rbResult[0]);
            if (lineEnt != null && lineEnt is Line) recalculateIds = true;
          }
          if (!recalculateIds)
          {
            Line line = tr.CreateEntity<Line>(data.ModelSpace);
            line.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, line.ObjectId.Handle.ConvertToString());
            line.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
            lineIds.UpgradeOpen();
            lineIds.Data = new ResultBuffer(new[] { line.ObjectId.ToTypedValue() });
          }
        }
      }
    }

    /// <summary>
    /// Per-column record layout: [0] header MText id, [1] column type as Int32, [2] column name,
    /// [3] separator line id. Slot 3 exists only for columns other than the last.
    /// </summary>
    private static void CheckColumnsHeader(Transaction tr, TransactionData data, 
      DBDictionary table, string tableName, TableSettings tableSetting)
    {
      TypedValue[] rbResult;

      bool recalculateIds = false;
      
      DBDictionary columnsDic = (DBDictionary) tr.GetObject(
        table.GetAt(ToolbarNodManager.TableColumns), OpenMode.ForRead);

      IList<TableColumn> columns = tableSetting.GetAllColumns();

      for (int i = 0; i < tableSetting.TotalColumnsCount; ++i)
      {
        recalculateIds = false;
        TableColumn column = columns[i];
        Xrecord xrecord = (Xrecord) tr.GetObject(
          columnsDic.GetAt(column.ColumnId), OpenMode.ForWrite);
        rbResult = xrecord.Data != null ? xrecord.Data.AsArray() : null;
        bool hasUpdate = false;
        bool doCreate = false;
        if (rbResult == null || rbResult.Length == 0)
        {
          doCreate = true;
          // For example, with 3 columns the first two records get 4 slots and the last gets 3.
          rbResult = new TypedValue[i < columns.Count - 1 ? 4 : 3];
        }

        //check if header text exists
        recalculateIds = false;
        if (!doCreate)
        {
          Entity textEnt = GetEntity(data, rbResult[0]);
          if (textEnt != null && textEnt is MText) recalculateIds = true;
        }

        //create the header text
        if (doCreate || !recalculateIds)
        {
          MText text = tr.CreateEntity<MText>(data.ModelSpace);
          text.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, text.ObjectId.Handle.ConvertToString());
          text.TextHeight = Table.TextSize;
          text.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
          text.Contents = column.Name;
          rbResult[0] = text.ObjectId.ToTypedValue();
          hasUpdate = true;
        }
        
        // Type and name are refreshed from the settings on every pass, but they are saved only
        // when hasUpdate is set.
        rbResult[1] = new TypedValue((int)LispDataType.Int32, (int)column.Column);
        rbResult[2] = new TypedValue((int)LispDataType.Text, column.Name);
        
        recalculateIds = false;
        // The last column has no separator on its right; Refresh reads slot 3 under the same
        // condition.
        if (i < columns.Count - 1)
        {
          //check if the separator line exists
          if (!doCreate)
          {
            Entity lineEnt = GetEntity(data, rbResult[3]);
            if (lineEnt != null && lineEnt is Line) recalculateIds = true;
          }
          
          //create the separator line
          if (doCreate || !recalculateIds)
          {
            Line line = tr.CreateEntity<Line>(data.ModelSpace);
            line.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, line.ObjectId.Handle.ConvertToString());
            line.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
            rbResult[3] = line.ObjectId.ToTypedValue();
            hasUpdate = true;
          }
        }
        if (hasUpdate) xrecord.Data = new ResultBuffer(rbResult);
      }

      //separator line between header and rows
      Xrecord lineId = (Xrecord) tr.GetObject(
        columnsDic.GetAt(ToolbarNodManager.HeaderLine), OpenMode.ForRead);
      rbResult = lineId.Data != null ? lineId.Data.AsArray() : null;
      recalculateIds = false;
      if (rbResult != null && rbResult.Length != 0)
      {
        Entity lineEnt = GetEntity(data, rbResult[0]);
        if (lineEnt != null && lineEnt is Line) recalculateIds = true;
      }
      if (!recalculateIds)
      {
        Line line = tr.CreateEntity<Line>(data.ModelSpace);
        line.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, line.ObjectId.Handle.ConvertToString());
        line.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
        lineId.UpgradeOpen();
        lineId.Data = new ResultBuffer(new[] {line.ObjectId.ToTypedValue()});
         lineId.DowngradeOpen();
      }
    }

    /// <summary>
    /// Here doCreate ends true when a valid header MText already exists, and a new text is made
    /// only while it stays false.
    /// </summary>
    private static void CheckHeader(Transaction tr, TransactionData data, 
      DBDictionary table, string tableName)
    {
      bool doCreate = false;

      //check if header text exists
      TypedValue[] rbResult;
      Xrecord xRecord = (Xrecord) tr.GetObject(
        table.GetAt(ToolbarNodManager.TableHeader), OpenMode.ForRead);

      rbResult = xRecord.Data != null ? xRecord.Data.AsArray() : null;
      if (rbResult != null && rbResult.Length != 0)
      {
        Entity textEnt = GetEntity(data, rbResult[0]);
        if (textEnt != null && textEnt is MText) doCreate = true;
      }

      //create the header text
      if (!doCreate)
      {
        MText text = tr.CreateEntity<MText>(data.ModelSpace);
        text.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, text.ObjectId.Handle.ConvertToString());
        text.TextHeight = Table.TextSize;
        // Fixed default header text; ChangeName and TableUpdated replace it later.
        text.Contents = "Längenauszug";
        text.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
        xRecord.UpgradeOpen();
        // Writes the same two-value layout that ChangeName and TableUpdated read: the text id
        // followed by its contents.
        xRecord.Data = new ResultBuffer(new TypedValue((int)LispDataType.ObjectId, text.ObjectId),
          new TypedValue((int)LispDataType.Text, text.Contents));
        xRecord.DowngradeOpen();
      }
    }

    /// <summary>
    /// As in CheckHeader, doCreate ends true when a stored Polyline is found. The boundary, found
    /// or created, is then forced to exactly 4 vertices for Refresh to place.
    /// </summary>
    private static void CheckBoundary(Transaction tr, TransactionData data, 
      DBDictionary table, string tableName)
    {
      bool doCreate = false;

      //check if boundary exists
      TypedValue[] rbResult;
      Xrecord xRecord = (Xrecord) tr.GetObject(
        table.GetAt(ToolbarNodManager.TableBoundary), OpenMode.ForRead);
      Polyline boundary = null;

      rbResult = xRecord.Data != null ? xRecord.Data.AsArray() : null;
      if (rbResult != null && rbResult.Length != 0)
      {
        Entity ent = GetEntity(data, rbResult[0]);
        if (ent != null && ent is Polyline)
        {
          doCreate = true;
          boundary = (Polyline) ent;
        }
      }

      if (!doCreate)
      {
        boundary = tr.CreateEntity<Polyline>(data.ModelSpace);
        boundary.SaveExtensionDataString(data.Transaction, ExtensionDictionaryEntries.ObjectPersonalId, boundary.ObjectId.Handle.ConvertToString());
        boundary.Closed = true;
        boundary.SaveExtensionDataString(tr, ExtensionDictionaryEntries.TableId, tableName);
        xRecord.UpgradeOpen();
        xRecord.Data = new ResultBuffer(boundary.ObjectId.ToTypedValue());
      }

      // The vertex count is adjusted at the front and all points are reset to the origin. For
      // example, 6 vertices lose the first two and 2 vertices gain two, then every point is
      // zeroed. A boundary that already has 4 vertices keeps its points.
      if (boundary.NumberOfVertices != 4)
      {
        while (boundary.NumberOfVertices < 4) boundary.AddVertexAt(0, new Point2d(), 0, 0, 0);
        while (boundary.NumberOfVertices > 4) boundary.RemoveVertexAt(0);
        for (int i = 0; i < 4; ++i)
        {
          boundary.SetPointAt(i, new Point2d());
        }
      }
    }

    /// <summary>
    /// Opens the id ForWrite in the transaction held by data. It returns null when AutoCAD throws,
    /// for instance on an erased or invalid id, and also when the object is not an Entity.
    /// </summary>
    private static Entity GetEntity(TransactionData data, TypedValue val)
    {
      try
      {
        ObjectId objId = val.GetObjectId(data.Database);
        Entity ent = data.Transaction.GetObject(
            objId, OpenMode.ForWrite) as Entity;
        return ent;
      }
      catch (Autodesk.AutoCAD.Runtime.Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// should be done after an attribute change and when project gets loaded
    /// </summary>
    public void Refresh()
    {
      // Repairs first, so every id read below should open. Then a fresh buffer is filled and every
      // entity is positioned.
      CheckAllEntities();
      Transaction tr = Transaction.Transaction;
      // The buffer is assigned before it is filled, so the Entities getter used below does not
      // call Refresh again.
      __Entities = new LoadedTableEntities();

      #region boundary
      Xrecord xrecord = (Xrecord) tr.GetObject(
        nodEntry.GetAt(ToolbarNodManager.TableBoundary), OpenMode.ForRead);
      TypedValue[] rbResult = xrecord.Data.AsArray();
      Entities.Boundary = (Polyline) tr.GetObject(
        rbResult[0].GetObjectId(Transaction.Database), OpenMode.ForWrite);
      #endregion

      #region header
      //xrecord where intended header mtext id is inside 
      xrecord = (Xrecord) tr.GetObject(
        nodEntry.GetAt(ToolbarNodManager.TableHeader), OpenMode.ForRead);
      //xrecord's data content
      rbResult = xrecord.Data.AsArray();
      Entities.Header = (MText) tr.GetObject(
        rbResult[0].GetObjectId(Transaction.Database), OpenMode.ForWrite);
      #endregion
      
      #region column header
      DBDictionary columnsDic = (DBDictionary) tr.GetObject(
        nodEntry.GetAt(ToolbarNodManager.TableColumns), OpenMode.ForRead);
      

      // i counts the columns so that the last one skips its separator line, which it does not
      // have.
      int i = 0;
      IList<TableColumn> columns = tableSettings.GetAllColumns();
      foreach (TableColumn column in columns)
      {
        xrecord = (Xrecord) tr.GetObject(
          columnsDic.GetAt(column.ColumnId), OpenMode.ForRead);
        rbResult = xrecord.Data.AsArray();
        Entities.ColumnHeaderTexts.Add(
          (MText)tr.GetObject(rbResult[0].GetObjectId(Transaction.Database),
          OpenMode.ForWrite));
        if (i + 1 < columns.Count)
          Entities.ColumnLines.Add((Line)tr.GetObject(
            rbResult[3].GetObjectId(Transaction.Database), OpenMode.ForWrite));
        i++;
      }

      xrecord = (Xrecord)tr.GetObject(
        columnsDic.GetAt(ToolbarNodManager.HeaderLine), OpenMode.ForRead);
      rbResult = xrecord.Data.AsArray();
      Entities.HeaderLine = (Line)tr.GetObject(
          rbResult[0].GetObjectId(Transaction.Database), OpenMode.ForWrite);
      #endregion

      #region rows
      DBDictionary rows = (DBDictionary)tr.GetObject(
        nodEntry.GetAt(ToolbarNodManager.Rows), OpenMode.ForRead);

      xrecord = (Xrecord)tr.GetObject(
        rows.GetAt(ToolbarNodManager.RowsOrder), OpenMode.ForRead);

      bool hasRows = false;
      // Uses the same RowsOrder record as CheckRows, so every row loaded here got its entities
      // during the check pass.
      string[] rowIds = xrecord.Data != null ? xrecord.Data.AsArray().Select(x => (string)x.Value).ToArray() : null;
      
      // Sums per value column over all rows; a value that is not calculable adds nothing. For
      // example, two rows with areas 10.5 and 4.25 give 14.75.
      double[] colSizes = new double[tableSettings.Columns.Count];

      if (rowIds != null)
      {
        foreach (string id in rowIds)
        {
          DBDictionary rowDic  = (DBDictionary) tr.GetObject(
            rows.GetAt(id), OpenMode.ForRead);
          LoadedRow row = new LoadedRow(Transaction, id, rowDic, tableSettings);
          Entities.Rows.Add(row);
          for (int j = 0; j < colSizes.Length; ++j)
          {
            double size = 0;

            bool isCalculable = RowData.GetValueFromType(row.Attribute, tableSettings.Columns[j].Column, ref size);
            if (!isCalculable) continue; //value isn't calculable for current attribute

            colSizes[j] += size;
          }
          hasRows = true;
        }
      }

      //sumrow
      if (nodEntry.Contains(ToolbarNodManager.SumRow))
      {
        DBDictionary sumRow = (DBDictionary) tr.GetObject(nodEntry.GetAt(ToolbarNodManager.SumRow), OpenMode.ForRead);
        if (sumRow != null)
        {
          if (sumRow.Contains(ToolbarNodManager.SumRowText))
          {
            Entities.RowSumTexts.Clear();
            xrecord = (Xrecord) tr.GetObject(
              sumRow.GetAt(ToolbarNodManager.SumRowText), OpenMode.ForRead);
            rbResult = xrecord.Data.AsArray();
            // Sum text 0 keeps its Σ, and text i shows colSizes[i - 1], or a dash when there are
            // no rows. For example, with 3 columns, text 1 shows the first value column's sum and
            // text 2 the second's.
            for (i = 0; i < tableSettings.TotalColumnsCount; ++i)
            {
              Entities.RowSumTexts.Add((MText) tr.GetObject(
                rbResult[i].GetObjectId(Transaction.Database), OpenMode.ForWrite));
              if (i == 0) continue;
              string contents = "-";
              if (hasRows) contents = DoubleHelper.ToStringInvariant(colSizes[i - 1], 2);

              Entities.RowSumTexts.Last().Contents = contents;
            }
            
            xrecord = (Xrecord) tr.GetObject(sumRow.GetAt(ToolbarNodManager.SumRowLine), OpenMode.ForRead);
            rbResult = xrecord.Data.AsArray();
            Entities.RowSumLine = (Line) tr.GetObject(
              rbResult[0].GetObjectId(Transaction.Database), OpenMode.ForWrite);
          }
        }
      }

      #endregion

      #region location calculation and placement
      // Each column's width is the widest X extent among its header text and its row texts; sum
      // texts are not measured.
      double[] colWidths = new double[tableSettings.TotalColumnsCount];
      //finding the width of each column
      for (i = 0; i < tableSettings.TotalColumnsCount; ++i)
      {
        //calculating width and height with header row
        Extents3d extents = Entities.ColumnHeaderTexts[i].GeometricExtents;
        double length = extents.MaxPoint.X - extents.MinPoint.X;
        colWidths[i] = length;
      }
      foreach (LoadedRow row in Entities.Rows)
      {
        for (int j = 0; j < tableSettings.TotalColumnsCount; ++j)
        {
          Extents3d extents = row.Texts[j].GeometricExtents;
          double length = extents.MaxPoint.X - extents.MinPoint.X;
          if (colWidths[j] < length) colWidths[j] = length;
        }
      }

      // Margin and padding both equal the header text height; for example, a height of 1 gives 1
      // for each.
      double margin = Entities.Header.TextHeight;//defined using text height
      double padding = Entities.Header.TextHeight;
      Vector2d textMargin = new Vector2d(margin, -padding);
      Vector3d textMargin3d = new Vector3d(margin, -padding, 0);

      // For example, widths 4 and 6 with margin 1 give 10 + 2 * 2 * 1 = 14.
      double entireWidth = colWidths.Sum() //columns widths
        + 2 * tableSettings.TotalColumnsCount * margin; //column text margins

      // The header text's location anchors the whole table, so moving the header and then
      // refreshing moves every other entity with it.
      var curPoint = new Point2d(Entities.Header.Location.X, Entities.Header.Location.Y);
      // The top-left corner sits one padding left of and above the header text.
      var tableTopLeft = curPoint.Add(new Vector2d(-padding, padding));

      //upper left point of boundary
      Entities.Boundary.SetPointAt(0, tableTopLeft);
      //upper right point of boundary
      Entities.Boundary.SetPointAt(1, tableTopLeft.Add(new Vector2d(entireWidth, 0)));

      //move to next line (header line) below header text
      double height = Entities.Header.TextHeight + 2 * padding;

      // The header row is the header text height plus padding above and below; for example, 1 + 2
      // = 3.
      curPoint = tableTopLeft.Add(new Vector2d(0, -height));

      //move to next row
      Entities.HeaderLine.StartPoint = new Point3d(curPoint.X, curPoint.Y, 0);
      // The header line spans the full table width at the bottom of the header row.
      Entities.HeaderLine.EndPoint = Entities.HeaderLine.StartPoint.Add(new Vector3d(entireWidth, 0, 0));


      var cur3dPoint = new Point3d(curPoint.X, curPoint.Y, 0);
      height = 0;
      // Column header texts go left to right, each offset by margin to the right and padding
      // downward from its cell corner. The row height is the tallest text plus twice the padding.
      for (i = 0; i < tableSettings.TotalColumnsCount; ++i)
      {
        double newHeight = Entities.ColumnHeaderTexts[i].TextHeight + 2 * padding;
        if (height < newHeight) height = newHeight;

        Entities.ColumnHeaderTexts[i].Location = cur3dPoint.Add(textMargin3d);
        cur3dPoint = cur3dPoint.Add(new Vector3d(colWidths[i] + 2 * margin, 0, 0));

        // Separators start at the right edge of every column except the last, on the header line.
        // Their end points are set once the bottom is known.
        if (i + 1 < tableSettings.TotalColumnsCount)
          //each column line start at two end of a column, they are separated by a margin width.
          Entities.ColumnLines[i].StartPoint = cur3dPoint;
      }
      // Moves down by the tallest column header cell.
      curPoint = curPoint.Add(new Vector2d(0, -height));

      // Each row gets a line across the full width along its top edge, then its texts are placed
      // with the same cell offsets as the headers.
      foreach (LoadedRow row in Entities.Rows)
      {
        cur3dPoint = new Point3d(curPoint.X, curPoint.Y, 0);
        //move line
        row.Line.StartPoint = cur3dPoint;
        row.Line.EndPoint = cur3dPoint.Add(new Vector3d(entireWidth, 0, 0));

        height = 0;
        for (i = 0; i < tableSettings.TotalColumnsCount; ++i)
        {
          //calculatin heights in each row
          MText text = row.Texts[i];
          double newHeight = text.TextHeight + 2 * padding;
          if (height < newHeight) height = newHeight;

          text.Location = cur3dPoint.Add(textMargin3d);
          cur3dPoint = cur3dPoint.Add(new Vector3d(colWidths[i] + 2 * margin, 0, 0));
        }

        // Moves down by the tallest cell in this row.
        curPoint = curPoint.Add(new Vector2d(0, -height));
      }

      // The sum row comes after all rows and has its own top line, laid out the same way.
      if (Entities.RowSumTexts.Count > 0)
      {
        cur3dPoint = new Point3d(curPoint.X, curPoint.Y, 0);
        Entities.RowSumLine.StartPoint = cur3dPoint;
        Entities.RowSumLine.EndPoint = cur3dPoint.Add(new Vector3d(entireWidth, 0, 0));

        height = 0;
        for (i = 0; i < tableSettings.TotalColumnsCount; ++i)
        {
          MText text = Entities.RowSumTexts[i];
          text.Location = cur3dPoint.Add(textMargin3d);

          double newHeight = text.TextHeight + 2 * padding;
          if (height < newHeight) height = newHeight;

          cur3dPoint = cur3dPoint.Add(new Vector3d(colWidths[i] + 2 * margin, 0, 0));
        }
        curPoint = curPoint.Add(new Vector2d(0, -height));
      }

      // Once curPoint has reached the bottom edge, the two lower boundary corners are set.
      Entities.Boundary.SetPointAt(2, new Point2d(curPoint.X + entireWidth, curPoint.Y)); //lower right point of boundary
      Entities.Boundary.SetPointAt(3, new Point2d(curPoint.X, curPoint.Y));//lower left point of boundary

      //set column lines end points
      cur3dPoint = new Point3d(curPoint.X, curPoint.Y, 0);
      // End points use the same X offsets as the starts, so each separator runs from the header
      // line to the bottom edge. For example, widths 4 and 6 with margin 1 put the first separator
      // 6 units right of the left edge.
      for (i = 0; i < tableSettings.TotalColumnsCount - 1; ++i)
      {
        cur3dPoint = cur3dPoint.Add(new Vector3d(colWidths[i] + 2 * margin, 0, 0));
        Entities.ColumnLines[i].EndPoint = cur3dPoint;
      }
      #endregion
    }
  }
}
