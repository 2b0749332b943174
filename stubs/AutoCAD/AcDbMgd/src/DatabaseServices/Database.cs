// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's Database, TransactionManager and Transaction: an in-memory drawing whose objects
// live under handles; transactions snapshot each object before its first change and put the
// snapshots back on Abort (or Dispose without Commit), removing the objects they added.
// Events: ObjectAppended at AddNewlyCreatedDBObject, ObjectModified for each object opened for
// write when the outermost transaction commits, ObjectErased at Erase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public sealed class Database : Runtime.RXObject
    {
        internal readonly Dictionary<long, DbSlot> Slots = new Dictionary<long, DbSlot>();
        internal long NextHandle = 1;
        internal ObjectId blockTableId, layerTableId, linetypeTableId, textStyleTableId, regAppTableId,
            viewportTableId, namedObjectsDictionaryId, clayer;
        private readonly TransactionManager transactionManager;

        /// <summary>
        /// The noDocument argument is ignored in this stub. In AutoCAD it marks a database that
        /// belongs to no open document.
        /// </summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            transactionManager = new TransactionManager(this);
            if (buildDefaultDrawing) BuildDefaults();
        }

        public Database() : this(true, true) { }

        /// <summary>The tables, the named object dictionary, layer "0" and the standard records of an empty drawing.</summary>
        internal void BuildDefaults()
        {
            blockTableId = AddObject(new BlockTable(), ObjectId.Null);
            layerTableId = AddObject(new LayerTable(), ObjectId.Null);
            linetypeTableId = AddObject(new LinetypeTable(), ObjectId.Null);
            textStyleTableId = AddObject(new TextStyleTable(), ObjectId.Null);
            regAppTableId = AddObject(new RegAppTable(), ObjectId.Null);
            viewportTableId = AddObject(new ViewportTable(), ObjectId.Null);
            namedObjectsDictionaryId = AddObject(new DBDictionary(), ObjectId.Null);
            var bt = (BlockTable)blockTableId.Object;
            bt.AddRecord(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            bt.AddRecord(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
            var lt = (LinetypeTable)linetypeTableId.Object;
            foreach (string n in new[] { "ByBlock", "ByLayer", "Continuous" })
                lt.AddRecord(new LinetypeTableRecord { Name = n, AsciiDescription = n == "Continuous" ? "Solid line" : "" });
            var layers = (LayerTable)layerTableId.Object;
            clayer = layers.AddRecord(new LayerTableRecord { Name = "0" });
            ((TextStyleTable)textStyleTableId.Object).AddRecord(new TextStyleTableRecord { Name = "Standard", FileName = "txt" });
            ((RegAppTable)regAppTableId.Object).AddRecord(new RegAppTableRecord { Name = "ACAD" });
            ((ViewportTable)viewportTableId.Object).AddRecord(new ViewportTableRecord { Name = "*Active" });
        }

        public TransactionManager TransactionManager => transactionManager;
        public ObjectId BlockTableId => blockTableId;
        public ObjectId LayerTableId => layerTableId;
        public ObjectId LinetypeTableId => linetypeTableId;
        public ObjectId TextStyleTableId => textStyleTableId;
        public ObjectId RegAppTableId => regAppTableId;
        public ObjectId NamedObjectsDictionaryId => namedObjectsDictionaryId;
        public ObjectId CurrentSpaceId => ((BlockTable)blockTableId.Object).GetId(BlockTableRecord.ModelSpace);
        public ObjectId LayerZero => ((LayerTable)layerTableId.Object).GetId("0");
        public ObjectId ContinuousLinetype => ((LinetypeTable)linetypeTableId.Object).GetId("Continuous");
        public MeasurementValue Measurement { get; set; } = MeasurementValue.Metric;
        public string Filename { get; internal set; } = "";

        public ObjectId Clayer
        {
            get => clayer;
            set
            {
                if (!(value.Object is LayerTableRecord)) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "not a layer");
                clayer = value;
            }
        }

        internal string ClayerName => (clayer.Object as LayerTableRecord)?.Name ?? "0";

        public event ObjectEventHandler ObjectAppended;
        public event ObjectEventHandler ObjectModified;
        public event ObjectErasedEventHandler ObjectErased;

        internal void RaiseAppended(DBObject o) => ObjectAppended?.Invoke(this, new ObjectEventArgs(o));
        internal void RaiseModified(DBObject o) => ObjectModified?.Invoke(this, new ObjectEventArgs(o));
        internal void RaiseErased(DBObject o, bool erased) => ObjectErased?.Invoke(this, new ObjectErasedEventArgs(o, erased));

        /// <summary>Gives a new object a handle in this database (and its sub-objects too); the top transaction
        /// notes it so that an Abort takes it out again.</summary>
        internal ObjectId AddObject(DBObject obj, ObjectId owner)
        {
            if (obj.Slot != null)
            {
                if (obj.Slot.Db != this) throw new Runtime.Exception(Runtime.ErrorStatus.WrongDatabase);
                if (!obj.Slot.Removed) throw new Runtime.Exception(Runtime.ErrorStatus.AlreadyInDb);
            }
            var slot = new DbSlot { Db = this, Handle = NextHandle++, Obj = obj };
            Slots[slot.Handle] = slot;
            obj.Slot = slot;
            obj.ownerId = owner;
            transactionManager.TopTransaction?.NoteNew(obj);
            foreach (DBObject sub in obj.SubObjects())
                if (sub.Slot == null) AddObject(sub, slot.ToId());
            return slot.ToId();
        }

        /// <summary>Takes an object (added in an aborted transaction) out of the database again.</summary>
        internal void RemoveObject(DBObject obj)
        {
            if (obj.Slot == null || obj.Slot.Db != this) return;
            obj.Slot.Removed = true;
            Slots.Remove(obj.Slot.Handle);
        }

        internal IEnumerable<DBObject> AllObjects() => Slots.Values.Where(s => !s.Removed && s.Obj != null).Select(s => s.Obj).ToList();

        /// <summary>A change to obj is about to happen: the top transaction keeps its state first.</summary>
        internal void BeforeWrite(DBObject obj) => transactionManager.TopTransaction?.Snapshot(obj);

        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            if (Slots.TryGetValue(objHandle.Value, out DbSlot s)) return s.ToId();
            if (!createIfNotFound) throw new Runtime.Exception(Runtime.ErrorStatus.UnknownHandle, objHandle.ToString());
            var slot = new DbSlot { Db = this, Handle = objHandle.Value };
            Slots[slot.Handle] = slot;
            if (NextHandle <= objHandle.Value) NextHandle = objHandle.Value + 1;
            return slot.ToId();
        }

        public ObjectId GetObjectId(Handle objHandle) => GetObjectId(false, objHandle, 0);

        /// <summary>Reads the stand-in's text drawing file (see DrawingFile.cs) into this database.</summary>
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password)
        {
            // The open mode, code page flag and password are ignored in this stub. AutoCAD applies
            // the share mode and needs the password to open an encrypted drawing.
            DrawingFile.Read(this, fileName);
            Filename = fileName;
        }

        public void ReadDwgFile(string fileName, System.IO.FileShare share, bool allowCPConversion, string password)
            => ReadDwgFile(fileName, FileOpenMode.OpenForReadAndAllShare, allowCPConversion, password);

        /// <summary>
        /// This does nothing in this stub. In AutoCAD it reads every object into memory and then
        /// releases the drawing file.
        /// </summary>
        public void CloseInput(bool closeFile) { }

        public void SaveAs(string fileName, DwgVersion version)
        {
            // The version is ignored in this stub, which always writes its own text format.
            // AutoCAD writes the DWG format of the given version.
            DrawingFile.Write(this, fileName);
            Filename = fileName;
        }

        public void SaveAs(string fileName, bool bBakAndRename, DwgVersion version, object security) => SaveAs(fileName, version);

        public void Save()
        {
            if (string.IsNullOrEmpty(Filename)) throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, "the drawing has no file name yet");
            SaveAs(Filename, DwgVersion.Current);
        }

        /// <summary>Makes a block named blockName in this database out of the model space of source
        /// (its entities copied, with the layers and nested blocks they use); returns the block's id.</summary>
        public ObjectId Insert(string blockName, Database source, bool preserveSourceDatabase)
            => new DbCopier(source, this).CopyModelSpaceAsBlock(blockName);

        /// <summary>Linetype definitions of a .lin file: "*NAME,description" lines followed by
        /// "A,dash,dash,..." lines (complex elements in brackets keep their dash length only).</summary>
        public void LoadLineTypeFile(string ltName, string fileName)
        {
            string path = HostApplicationServices.Current.FindFile(fileName, this, FindFileHint.Default);
            var table = (LinetypeTable)linetypeTableId.Object;
            string[] lines = System.IO.File.ReadAllLines(path);
            bool found = false;
            for (int i = 0; i < lines.Length; i++)
            {
                string l = lines[i].Trim();
                if (!l.StartsWith("*")) continue;
                int comma = l.IndexOf(',');
                string name = (comma < 0 ? l.Substring(1) : l.Substring(1, comma - 1)).Trim();
                if (ltName != "*" && !WildcardMatch(ltName, name)) continue;
                if (table.Has(name)) { found = true; continue; }
                var rec = new LinetypeTableRecord { Name = name, AsciiDescription = comma < 0 ? "" : l.Substring(comma + 1).Trim() };
                string def = i + 1 < lines.Length ? lines[i + 1].Trim() : "";
                var dashes = new List<double>();
                foreach (string part in SplitOutsideBrackets(def).Skip(1))
                {
                    string p = part.Trim();
                    if (p.StartsWith("[")) continue;
                    if (double.TryParse(p, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d)) dashes.Add(d);
                }
                rec.NumDashes = dashes.Count;
                for (int k = 0; k < dashes.Count; k++) rec.SetDashLengthAt(k, dashes[k]);
                rec.PatternLength = dashes.Sum(Math.Abs);
                table.Add(rec);
                found = true;
            }
            if (!found) throw new Runtime.Exception(Runtime.ErrorStatus.UndefinedLineType, ltName);
        }

        private static IEnumerable<string> SplitOutsideBrackets(string s)
        {
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '[') depth++;
                else if (s[i] == ']') depth--;
                else if (s[i] == ',' && depth == 0) { yield return s.Substring(start, i - start); start = i + 1; }
            }
            yield return s.Substring(start);
        }

        internal static bool WildcardMatch(string pattern, string name) =>
            System.Text.RegularExpressions.Regex.IsMatch(name, "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        protected override void Dispose(bool disposing)
        {
            while (transactionManager.TopTransaction != null) transactionManager.TopTransaction.Abort();
            base.Dispose(disposing);
        }
    }

    internal static class SlotExtensions
    {
        internal static ObjectId ToId(this DbSlot s) => new ObjectId(s);
    }

    public class TransactionManager : Runtime.RXObject
    {
        private readonly Database db;
        internal readonly List<Transaction> Stack = new List<Transaction>();
        internal TransactionManager(Database db) { this.db = db; }

        public Database Database => db;
        public Transaction TopTransaction => Stack.Count == 0 ? null : Stack[Stack.Count - 1];

        public Transaction StartTransaction()
        {
            var t = new Transaction(this, TopTransaction);
            Stack.Add(t);
            return t;
        }

        /// <summary>Same as StartTransaction here: objects are opened in memory either way.</summary>
        public Transaction StartOpenCloseTransaction() => StartTransaction();

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            Transaction t = TopTransaction ?? throw new Runtime.Exception(Runtime.ErrorStatus.NoActiveTransactions);
            return t.GetObject(id, mode, openErased);
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add) =>
            (TopTransaction ?? throw new Runtime.Exception(Runtime.ErrorStatus.NoActiveTransactions)).AddNewlyCreatedDBObject(obj, add);
    }

    public class Transaction : Runtime.RXObject
    {
        private readonly TransactionManager manager;
        private Transaction parent;
        private bool ended;
        // live object -> its state before this transaction first changed it
        internal readonly Dictionary<DBObject, DBObject> Snapshots = new Dictionary<DBObject, DBObject>(RefEq.Instance);
        internal readonly List<DBObject> NewObjects = new List<DBObject>();
        internal readonly HashSet<DBObject> NewSet = new HashSet<DBObject>(RefEq.Instance);
        internal readonly HashSet<DBObject> Opened = new HashSet<DBObject>(RefEq.Instance);

        internal Transaction(TransactionManager manager, Transaction parent)
        {
            this.manager = manager;
            this.parent = parent;
        }

        public TransactionManager TransactionManager => manager;

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);
        /// <summary>
        /// In this stub forceOpenOnLockedLayer is ignored and layer locks are never checked.
        /// AutoCAD refuses to open an entity on a locked layer for write unless
        /// forceOpenOnLockedLayer is true.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            CheckActive();
            if (id.IsNull) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId);
            if (id.Database != manager.Database)
                return id.Database.TransactionManager.TopTransaction is Transaction other
                    ? other.GetObject(id, mode, openErased, forceOpenOnLockedLayer)
                    : throw new Runtime.Exception(Runtime.ErrorStatus.WrongDatabase);
            DBObject obj = id.Object ?? throw new Runtime.Exception(Runtime.ErrorStatus.WasErased, "object " + id.Handle + " does not exist");
            if (obj.IsErased && !openErased) throw new Runtime.Exception(Runtime.ErrorStatus.WasErased);
            Opened.Add(obj);
            if (mode == OpenMode.ForWrite) OpenForWrite(obj);
            return obj;
        }

        internal void OpenForWrite(DBObject obj)
        {
            Snapshot(obj);
            obj.writeEnabled = true;
            Opened.Add(obj);
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            CheckActive();
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            if (!add) return;
            if (obj.Slot == null) throw new Runtime.Exception(Runtime.ErrorStatus.NotInDatabase);
            Opened.Add(obj);
            obj.writeEnabled = true;
            obj.Slot.Db.RaiseAppended(obj);
        }

        /// <summary>Keeps the state of obj (once per transaction) so that Abort can restore it.</summary>
        internal void Snapshot(DBObject obj)
        {
            if (obj.Slot == null || Snapshots.ContainsKey(obj) || NewSet.Contains(obj)) return;
            Snapshots[obj] = ObjectState.Copy(obj);
        }

        internal void NoteNew(DBObject obj)
        {
            NewObjects.Add(obj);
            NewSet.Add(obj);
            Opened.Add(obj);
        }

        public void Commit()
        {
            CheckActive();
            AbortNested();
            Pop();
            if (parent != null)
            {
                foreach (var kv in Snapshots)
                    if (!parent.Snapshots.ContainsKey(kv.Key) && !parent.NewSet.Contains(kv.Key))
                        parent.Snapshots[kv.Key] = kv.Value;
                parent.NewObjects.AddRange(NewObjects);
                parent.NewSet.UnionWith(NewObjects);
                foreach (DBObject o in Opened) parent.Opened.Add(o);
                return;
            }
            foreach (DBObject o in Opened) o.writeEnabled = false;
            Database db = manager.Database;
            foreach (DBObject o in Snapshots.Keys.ToList())
                if (!o.IsErased && o.Slot != null && !o.Slot.Removed) db.RaiseModified(o);
        }

        public void Abort()
        {
            if (ended) return;
            AbortNested();
            Pop();
            foreach (var kv in Snapshots) ObjectState.Restore(kv.Key, kv.Value);
            for (int i = NewObjects.Count - 1; i >= 0; i--) NewObjects[i].Slot?.Db.RemoveObject(NewObjects[i]);
            foreach (DBObject o in Opened) o.writeEnabled = parent != null && parent.Opened.Contains(o) && o.writeEnabled;
        }

        private void AbortNested()
        {
            while (manager.TopTransaction != this && manager.TopTransaction != null) manager.TopTransaction.Abort();
        }

        private void Pop()
        {
            ended = true;
            manager.Stack.Remove(this);
        }

        private void CheckActive()
        {
            if (ended) throw new Runtime.Exception(Runtime.ErrorStatus.NotTopTransaction, "the transaction has ended");
        }

        protected override void Dispose(bool disposing)
        {
            if (!ended) Abort();
            base.Dispose(disposing);
        }
    }

    internal sealed class RefEq : IEqualityComparer<DBObject>
    {
        internal static readonly RefEq Instance = new RefEq();
        public bool Equals(DBObject a, DBObject b) => ReferenceEquals(a, b);
        public int GetHashCode(DBObject o) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
    }

    /// <summary>Copies the state (every instance field not marked [NonSerialized]) of database objects:
    /// snapshots for undo, and clones. Lists and arrays are copied; the elements are shared.</summary>
    internal static class ObjectState
    {
        private static readonly Dictionary<Type, FieldInfo[]> Cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type t)
        {
            lock (Cache)
            {
                if (Cache.TryGetValue(t, out FieldInfo[] f)) return f;
                var list = new List<FieldInfo>();
                for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
                    list.AddRange(x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(fi => !fi.IsNotSerialized && typeof(DBObject).IsAssignableFrom(fi.DeclaringType)));
                return Cache[t] = list.ToArray();
            }
        }

        internal static object CopyValue(object v)
        {
            if (v is Array a) return a.Clone();
            if (v is System.Collections.IList l && v.GetType().IsGenericType)
                return Activator.CreateInstance(v.GetType(), l);
            return v;
        }

        /// <summary>A detached object of the same type with the same field values.</summary>
        internal static DBObject Copy(DBObject src)
        {
            var dst = (DBObject)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(src.GetType());
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src)));
            return dst;
        }

        internal static void Restore(DBObject live, DBObject snapshot)
        {
            foreach (FieldInfo f in Fields(live.GetType())) f.SetValue(live, CopyValue(f.GetValue(snapshot)));
        }
    }
}
