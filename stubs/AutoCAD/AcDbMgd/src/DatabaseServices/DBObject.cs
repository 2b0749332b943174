// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's DBObject and Entity (identity, ownership, erase, open state, XData, extension
// dictionary, layer/colour/linetype properties, transforms, extents, intersections), and the data
// objects TypedValue, ResultBuffer, Xrecord, DBDictionary and DBDictionaryEntry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class DBObject : GraphicsInterface.Drawable
    {
        [NonSerialized] internal DbSlot Slot;
        [NonSerialized] internal bool writeEnabled;
        internal ObjectId ownerId;
        internal bool erased;
        internal TypedValue[] xdata;
        internal ObjectId extensionDictionary;

        public ObjectId ObjectId => Slot == null || Slot.Removed ? ObjectId.Null : Slot.ToId();
        public ObjectId Id => ObjectId;
        public Handle Handle => new Handle(Slot?.Handle ?? 0);
        public ObjectId OwnerId => ownerId;
        public Database Database => Slot?.Db;
        public bool IsErased => erased;
        public bool IsWriteEnabled => Slot == null || writeEnabled;

        /// <summary>Records a change about to happen (for undo); called by every mutator that matters for Abort.</summary>
        internal void Touch() => Slot?.Db.BeforeWrite(this);

        /// <summary>Objects this one owns that live in the database beside it (vertices, attributes).</summary>
        internal virtual IEnumerable<DBObject> SubObjects() => Enumerable.Empty<DBObject>();

        public void UpgradeOpen()
        {
            if (Slot == null) return;
            Transaction t = Slot.Db.TransactionManager.TopTransaction;
            if (t != null) t.OpenForWrite(this);
            else writeEnabled = true;
        }

        public void DowngradeOpen() { if (Slot != null) writeEnabled = false; }

        public void Erase() => Erase(true);

        public void Erase(bool erasing)
        {
            if (erased == erasing) return;
            if (erasing)
                foreach (var o in Runtime.Overrule.GetOverrules<ObjectOverrule>(this)) { o.Erase(this, true); return; }
            SetErased(erasing);
        }

        internal void ErasePlain(bool erasing) => SetErased(erasing);

        internal void SetErased(bool erasing)
        {
            if (erased == erasing) return;
            Touch();
            erased = erasing;
            foreach (DBObject sub in SubObjects()) sub.SetErased(erasing);
            Slot?.Db.RaiseErased(this, erasing);
        }

        public void Unerase() => Erase(false);

        public ResultBuffer XData
        {
            get => xdata == null || xdata.Length == 0 ? null : new ResultBuffer(xdata);
            set
            {
                // Application names are not checked against the RegApp table here; AutoCAD throws
                // when XData names an application that is not registered in the database.
                Touch();
                // Each application's group (1001 name + values) replaces the one stored; a name alone removes it.
                var groups = XDataGroups(xdata);
                foreach (var g in XDataGroups(value?.AsArray()))
                {
                    int i = groups.FindIndex(x => string.Equals((string)x[0].Value, (string)g[0].Value, StringComparison.OrdinalIgnoreCase));
                    if (i >= 0) groups.RemoveAt(i);
                    if (g.Count > 1) { if (i >= 0) groups.Insert(i, g); else groups.Add(g); }
                }
                xdata = groups.SelectMany(g => g).ToArray();
            }
        }

        /// <summary>The XData group of one application (its 1001 name first), or null.</summary>
        public ResultBuffer GetXDataForApplication(string applicationName)
        {
            var group = XDataGroups(xdata).FirstOrDefault(g => string.Equals((string)g[0].Value, applicationName, StringComparison.OrdinalIgnoreCase));
            return group == null ? null : new ResultBuffer(group.ToArray());
        }

        private static List<List<TypedValue>> XDataGroups(TypedValue[] values)
        {
            var groups = new List<List<TypedValue>>();
            if (values == null) return groups;
            foreach (TypedValue tv in values)
            {
                if (tv.TypeCode == (short)DxfCode.ExtendedDataRegAppName) groups.Add(new List<TypedValue> { new TypedValue(tv.TypeCode, Convert.ToString(tv.Value)) });
                else if (groups.Count == 0) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "XData must begin with a 1001 application name");
                else groups[groups.Count - 1].Add(tv);
            }
            return groups;
        }

        public ObjectId ExtensionDictionary => extensionDictionary.IsValid ? extensionDictionary : ObjectId.Null;

        public void CreateExtensionDictionary()
        {
            if (ExtensionDictionary.IsValid) return;
            if (Slot == null) throw new Runtime.Exception(Runtime.ErrorStatus.NotInDatabase);
            Touch();
            extensionDictionary = Slot.Db.AddObject(new DBDictionary(), ObjectId);
        }

        /// <summary>A copy not in any database (sub-objects copied too, no extension dictionary).</summary>
        public override object Clone()
        {
            DBObject c = ObjectState.Copy(this);
            c.ownerId = ObjectId.Null;
            c.extensionDictionary = ObjectId.Null;
            c.erased = false;
            c.CopySubObjects();
            return c;
        }

        /// <summary>After a Clone: replace the shared sub-object references by copies.</summary>
        internal virtual void CopySubObjects() { }

        /// <summary>Removes the field stored under the key (in the extension dictionary's ACAD_FIELD dictionary).</summary>
        public ObjectId RemoveField(string propertyName)
        {
            if (ExtensionDictionary.Object is DBDictionary ext && ext.Contains("ACAD_FIELD") && ext.GetAt("ACAD_FIELD").Object is DBDictionary fields && fields.Contains(propertyName))
            {
                ObjectId id = fields.Remove(propertyName);
                id.Object?.SetErased(true);
                return id;
            }
            throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, propertyName);
        }

        public void RecordGraphicsModified(bool setModified) { if (setModified) Touch(); }

        public override string ToString() => GetType().Name + (Slot == null ? "" : " " + Handle);
    }

    public abstract class Entity : DBObject
    {
        internal string layer;
        internal Color color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        internal string linetype;
        internal double linetypeScale = 1.0;
        internal LineWeight lineWeight = LineWeight.ByLayer;
        internal Transparency transparency = new Transparency(TransparencyMethod.ByLayer);
        internal bool visible = true;
        [NonSerialized] internal bool highlighted;
        internal List<HyperLink> hyperlinks = new List<HyperLink>();

        public HyperLinkCollection Hyperlinks => new HyperLinkCollection(this);

        public string Layer
        {
            get => layer ?? "0";
            set
            {
                if (string.IsNullOrEmpty(value)) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "empty layer name");
                if (Database != null && !((LayerTable)Database.LayerTableId.Object).Has(value)) throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, value);
                Touch();
                layer = value;
            }
        }

        public ObjectId LayerId
        {
            get => Database == null ? ObjectId.Null : ((LayerTable)Database.LayerTableId.Object).GetId(Layer);
            set
            {
                var rec = value.Object as LayerTableRecord ?? throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "not a layer");
                Touch();
                layer = rec.Name;
            }
        }

        /// <summary>
        /// doSubents is ignored in this stub and only this entity's layer changes, whereas AutoCAD
        /// can apply the layer to the entity's subentities as well.
        /// </summary>
        public void SetLayerId(ObjectId layerId, bool doSubents) => LayerId = layerId;

        public Color Color
        {
            get => color;
            set { Touch(); color = value ?? Color.FromColorIndex(ColorMethod.ByLayer, 256); }
        }

        public int ColorIndex
        {
            get => color.ColorIndex;
            set => Color = Color.FromColorIndex(value == 256 ? ColorMethod.ByLayer : value == 0 ? ColorMethod.ByBlock : ColorMethod.ByAci, (short)value);
        }

        public string Linetype
        {
            get => linetype ?? "ByLayer";
            set { Touch(); linetype = value; }
        }

        public ObjectId LinetypeId
        {
            get => Database == null ? ObjectId.Null : ((LinetypeTable)Database.LinetypeTableId.Object).GetId(Linetype);
            set
            {
                var rec = value.Object as LinetypeTableRecord ?? throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "not a linetype");
                Touch();
                linetype = rec.Name;
            }
        }

        public double LinetypeScale { get => linetypeScale; set { Touch(); linetypeScale = value; } }
        public LineWeight LineWeight { get => lineWeight; set { Touch(); lineWeight = value; } }
        public Transparency Transparency { get => transparency; set { Touch(); transparency = value; } }
        public bool Visible { get => visible; set { Touch(); visible = value; } }
        public ObjectId BlockId => OwnerId;
        public string BlockName => (OwnerId.Object as BlockTableRecord)?.Name ?? "";

        /// <summary>Layer, colour, linetype and weight as a new entity takes them from the database.</summary>
        public void SetDatabaseDefaults() => SetDatabaseDefaults(Database ?? HostApplicationServices.WorkingDatabase);

        public void SetDatabaseDefaults(Database db)
        {
            Touch();
            layer = db?.ClayerName ?? "0";
            // Colour, linetype and lineweight are always reset to ByLayer and the linetype scale
            // to 1 in this stub, whereas AutoCAD takes the database's current colour, linetype,
            // linetype scale and lineweight settings.
            color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
            linetype = "ByLayer";
            linetypeScale = 1.0;
            lineWeight = LineWeight.ByLayer;
        }

        public void Highlight()
        {
            foreach (var o in Runtime.Overrule.GetOverrules<HighlightOverrule>(this)) { o.Highlight(this, default(FullSubentityPath), false); return; }
            HighlightPlain();
        }

        internal void HighlightPlain() => highlighted = true;
        /// <summary>
        /// Unhighlight clears the flag without consulting any HighlightOverrule, unlike Highlight
        /// above; AutoCAD routes Unhighlight through the overrule too.
        /// </summary>
        public void Unhighlight() => highlighted = false;

        /// <summary>Points whose box is the entity's extents.</summary>
        internal virtual IEnumerable<Point3d> ExtentPoints() => Enumerable.Empty<Point3d>();

        public virtual Extents3d GeometricExtents
        {
            get
            {
                var e = new Extents3d();
                foreach (Point3d p in ExtentPoints()) e.AddPoint(p);
                if (!e.IsValid) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidExtents, "the entity has no extents");
                return e;
            }
        }

        public Extents3d? Bounds
        {
            get { try { return GeometricExtents; } catch (Runtime.Exception) { return null; } }
        }

        public void TransformBy(Matrix3d transform)
        {
            foreach (var o in Runtime.Overrule.GetOverrules<TransformOverrule>(this)) { o.TransformBy(this, transform); return; }
            TransformByPlain(transform);
        }

        internal void TransformByPlain(Matrix3d transform)
        {
            Touch();
            DoTransform(transform);
        }

        /// <summary>Moves the entity's own geometry by the transform.</summary>
        internal virtual void DoTransform(Matrix3d m) => throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, GetType().Name + " cannot be transformed");

        public void JoinEntity(Entity secondaryEntity) => JoinEntities(new[] { secondaryEntity });

        public virtual void JoinEntities(Entity[] otherEntities) => throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, GetType().Name + " cannot be joined");

        public void Explode(DBObjectCollection entitySet)
        {
            foreach (var o in Runtime.Overrule.GetOverrules<TransformOverrule>(this)) { o.Explode(this, entitySet); return; }
            ExplodePlain(entitySet);
        }

        internal void ExplodePlain(DBObjectCollection entitySet) => DoExplode(entitySet);

        internal virtual void DoExplode(DBObjectCollection entitySet) => throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, GetType().Name + " cannot be exploded");

        /// <summary>Entity properties handed to the pieces of an explode or split.</summary>
        internal T CopyPropsTo<T>(T e) where T : Entity
        {
            e.layer = layer; e.color = color; e.linetype = linetype; e.linetypeScale = linetypeScale;
            e.lineWeight = lineWeight; e.transparency = transparency; e.visible = visible;
            return e;
        }

        /// <summary>Line and arc pieces for intersections (none for entities that are not curves).</summary>
        internal virtual Seg[] IntersectionSegs() => new Seg[0];

        public void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
            => IntersectWith(entityPointer, intersectType, null, points, thisGraphicSystemMarker, otherGraphicSystemMarker);

        /// <summary>Intersections in the XY projection (the plane's normal is taken as Z); each point lies on this entity.</summary>
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Plane projectionPlane, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            if (entityPointer == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectPointer);
            bool extThis = intersectType == Intersect.ExtendThis || intersectType == Intersect.ExtendBoth;
            bool extOther = intersectType == Intersect.ExtendArgument || intersectType == Intersect.ExtendBoth;
            Seg[] a = IntersectionSegs(), b = entityPointer.IntersectionSegs();
            foreach (Point3d p in Seg.Intersections(a, extThis, b, extOther))
                if (!points.Cast<Point3d>().Any(q => q.DistanceTo(p) < 1e-9)) points.Add(p);
        }

        protected internal override bool SubWorldDraw(GraphicsInterface.WorldDraw wd)
        {
            foreach (Seg s in IntersectionSegs())
            {
                int n = s.IsArc ? Math.Max(2, (int)(Math.Abs(s.Sweep) / (Math.PI / 18)) + 1) : 1;
                for (int i = 0; i < n; i++) wd.Geometry.WorldLine(s.PointAt((double)i / n), s.PointAt((double)(i + 1) / n));
            }
            return true;
        }
    }

    public class HyperLink
    {
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
    }

    /// <summary>The hyperlinks kept on one entity.</summary>
    public class HyperLinkCollection : Runtime.DisposableWrapper, IEnumerable<HyperLink>
    {
        private readonly Entity owner;
        internal HyperLinkCollection(Entity owner) { this.owner = owner; }
        public int Count => owner.hyperlinks.Count;
        public HyperLink this[int index] => owner.hyperlinks[index];
        public void Add(HyperLink link) { owner.Touch(); owner.hyperlinks.Add(link); }
        public void RemoveAt(int index) { owner.Touch(); owner.hyperlinks.RemoveAt(index); }
        public void Clear() { owner.Touch(); owner.hyperlinks.Clear(); }
        public IEnumerator<HyperLink> GetEnumerator() => owner.hyperlinks.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct TypedValue : IEquatable<TypedValue>
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public TypedValue(int typeCode) : this(typeCode, null) { }
        public short TypeCode { get; }
        public object Value { get; }
        public bool Equals(TypedValue o) => o.TypeCode == TypeCode && Equals(o.Value, Value);
        public override bool Equals(object obj) => obj is TypedValue t && Equals(t);
        public override int GetHashCode() => TypeCode ^ (Value?.GetHashCode() ?? 0);
        public static bool operator ==(TypedValue a, TypedValue b) => a.Equals(b);
        public static bool operator !=(TypedValue a, TypedValue b) => !a.Equals(b);
        public override string ToString() => "(" + TypeCode + "," + Value + ")";
    }

    public sealed class ResultBuffer : Runtime.DisposableWrapper, IEnumerable<TypedValue>
    {
        private readonly List<TypedValue> values = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { if (values != null) this.values.AddRange(values); }
        public void Add(TypedValue value) => values.Add(value);
        public void Add(object value) => values.Add((TypedValue)value);
        public TypedValue[] AsArray() => values.ToArray();
        public IEnumerator<TypedValue> GetEnumerator() => values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => values.GetEnumerator();
        public override string ToString() => "(" + string.Join(" ", values) + ")";
        public override bool Equals(object obj) => obj is ResultBuffer r && r.values.SequenceEqual(values);
        public override int GetHashCode() => values.Count;
    }

    public class Xrecord : DBObject
    {
        internal TypedValue[] data;

        public ResultBuffer Data
        {
            get => data == null ? null : new ResultBuffer(data);
            set { Touch(); data = value?.AsArray().Select(Stored).ToArray(); }
        }

        /// <summary>The database keeps a boolean (group codes 290-299) as a 16-bit 0 or 1, and hands it back so.</summary>
        static TypedValue Stored(TypedValue v) =>
            v.TypeCode >= 290 && v.TypeCode <= 299 && v.Value is bool b ? new TypedValue(v.TypeCode, (short)(b ? 1 : 0)) : v;

        public void SetData(ResultBuffer value) => Data = value;
        public void SetData(params TypedValue[] values) => Data = new ResultBuffer(values);
    }

    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
        public string Key { get; }
        public ObjectId Value { get; }
        public ObjectId m_value => Value;
        public override string ToString() => "[" + Key + ", " + Value + "]";
    }

    /// <summary>Named entries (keys compared ignoring case, enumerated in key order) owning their objects.</summary>
    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>, IDictionary
    {
        internal List<DictEntry> entries = new List<DictEntry>();

        internal struct DictEntry
        {
            internal string Key;
            internal ObjectId Id;
        }

        private IEnumerable<DictEntry> Live => entries.Where(e => !e.Id.IsErased);
        private int Find(string key) => entries.FindIndex(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase) && !e.Id.IsErased);

        public int Count => Live.Count();

        public bool Contains(string entryName) => Find(entryName) >= 0;
        public bool Contains(ObjectId objectId) => Live.Any(e => e.Id == objectId);

        public ObjectId GetAt(string entryName)
        {
            int i = Find(entryName);
            if (i < 0) throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, entryName);
            return entries[i].Id;
        }

        public ObjectId this[string key] => GetAt(key);

        /// <summary>Puts the object under the key (adding it to the database if new); an object stored
        /// under the key before is erased.</summary>
        public ObjectId SetAt(string searchKey, DBObject newValue)
        {
            if (string.IsNullOrEmpty(searchKey)) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidKey);
            if (newValue == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectPointer);
            if (Slot == null) throw new Runtime.Exception(Runtime.ErrorStatus.NotInDatabase, "the dictionary is not in a database");
            Touch();
            int i = Find(searchKey);
            ObjectId id;
            if (newValue.Slot == null) id = Slot.Db.AddObject(newValue, ObjectId);
            else
            {
                id = newValue.ObjectId;
                newValue.Touch();
                newValue.ownerId = ObjectId;
            }
            if (i >= 0)
            {
                DBObject old = entries[i].Id.Object;
                entries.RemoveAt(i);
                if (old != null && old != newValue) old.SetErased(true);
            }
            int at = entries.FindIndex(e => string.Compare(e.Key, searchKey, StringComparison.OrdinalIgnoreCase) > 0);
            var entry = new DictEntry { Key = searchKey, Id = id };
            if (at < 0) entries.Add(entry); else entries.Insert(at, entry);
            return id;
        }

        /// <summary>Takes the entry out; the object stays in the database without owner.</summary>
        public ObjectId Remove(string key)
        {
            int i = Find(key);
            if (i < 0) throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, key);
            Touch();
            ObjectId id = entries[i].Id;
            entries.RemoveAt(i);
            return id;
        }

        public void Remove(ObjectId id)
        {
            int i = entries.FindIndex(e => e.Id == id);
            if (i < 0) throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, id.ToString());
            Touch();
            entries.RemoveAt(i);
        }

        public IEnumerator<DBDictionaryEntry> GetEnumerator() => Live.Select(e => new DBDictionaryEntry(e.Key, e.Id)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        // The host's dictionary is also an IDictionary of keys and object ids; read through it here,
        // changed through SetAt and Remove.
        ICollection IDictionary.Keys => Live.Select(e => e.Key).ToList();
        ICollection IDictionary.Values => Live.Select(e => e.Id).ToList();
        object IDictionary.this[object key] { get => GetAt((string)key); set => throw new NotSupportedException("DBDictionary.SetAt"); }
        bool IDictionary.Contains(object key) => key is string k && Contains(k);
        IDictionaryEnumerator IDictionary.GetEnumerator() => Live.ToDictionary(e => (object)e.Key, e => (object)e.Id).GetEnumerator();
        bool IDictionary.IsFixedSize => false;
        bool IDictionary.IsReadOnly => false;
        void IDictionary.Add(object key, object value) => throw new NotSupportedException("DBDictionary.SetAt");
        void IDictionary.Clear() => throw new NotSupportedException("DBDictionary.Remove");
        void IDictionary.Remove(object key) => Remove((string)key);
        void ICollection.CopyTo(Array array, int index) => ((ICollection)Live.Select(e => new DBDictionaryEntry(e.Key, e.Id)).ToArray()).CopyTo(array, index);
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;
    }
}
