// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's symbol tables and their records: blocks (model space, entities, attribute
// definitions, draw order), layers, linetypes, text styles, registered applications, views/viewports.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Records by name (compared ignoring case); enumerates the ids of the records not erased.</summary>
    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        internal List<ObjectId> records = new List<ObjectId>();

        private IEnumerable<ObjectId> Live => records.Where(id => !id.IsErased);

        internal ObjectId GetId(string name) =>
            Live.FirstOrDefault(id => string.Equals(((SymbolTableRecord)id.Object).Name, name, StringComparison.OrdinalIgnoreCase));

        public bool Has(string key) => !GetId(key).IsNull;
        public bool Has(ObjectId id) => Live.Contains(id);

        public ObjectId this[string key]
        {
            get
            {
                ObjectId id = GetId(key);
                if (id.IsNull) throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, key);
                return id;
            }
        }

        public ObjectId Add(SymbolTableRecord value)
        {
            if (value == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectPointer);
            if (Slot == null) throw new Runtime.Exception(Runtime.ErrorStatus.NotInDatabase);
            if (string.IsNullOrEmpty(value.Name)) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "a record needs a name");
            if (Has(value.Name)) throw new Runtime.Exception(Runtime.ErrorStatus.DuplicateRecordName, value.Name);
            Touch();
            ObjectId id = Slot.Db.AddObject(value, ObjectId);
            records.Add(id);
            return id;
        }

        /// <summary>Adds a record while the database is being built (no transaction).</summary>
        internal ObjectId AddRecord(SymbolTableRecord value) => Add(value);

        public IEnumerator<ObjectId> GetEnumerator() => Live.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class SymbolTableRecord : DBObject
    {
        internal string name = "";

        public string Name
        {
            get => name;
            set
            {
                if (Slot != null && OwnerId.Object is SymbolTable t && !string.Equals(name, value, StringComparison.OrdinalIgnoreCase) && t.Has(value))
                    throw new Runtime.Exception(Runtime.ErrorStatus.DuplicateRecordName, value);
                Touch();
                name = value ?? "";
            }
        }
    }

    public sealed class BlockTable : SymbolTable { }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public static readonly string ModelSpace = "*Model_Space";
        public static readonly string PaperSpace = "*Paper_Space";

        internal List<ObjectId> entities = new List<ObjectId>();
        internal Point3d origin;
        internal string comments = "";

        public Point3d Origin { get => origin; set { Touch(); origin = value; } }
        public string Comments { get => comments; set { Touch(); comments = value ?? ""; } }
        public bool IsLayout => string.Equals(Name, ModelSpace, StringComparison.OrdinalIgnoreCase) || Name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase);
        public bool IsAnonymous => Name.StartsWith("*") && !IsLayout;
        public bool IsDynamicBlock => false;
        public ObjectId LayoutId => ObjectId.Null;

        public bool HasAttributeDefinitions => Live.Any(id => id.Object is AttributeDefinition);

        private IEnumerable<ObjectId> Live => entities.Where(id => !id.IsErased);

        /// <summary>Adds the entity to the database as part of this block; a layer never set becomes the current layer.</summary>
        public ObjectId AppendEntity(Entity entity)
        {
            if (entity == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectPointer);
            if (Slot == null) throw new Runtime.Exception(Runtime.ErrorStatus.NotInDatabase, "the block is not in a database");
            if (entity.Slot != null && !entity.Slot.Removed) throw new Runtime.Exception(Runtime.ErrorStatus.AlreadyInDb);
            Touch();
            if (entity.layer == null) entity.layer = Slot.Db.ClayerName;
            ObjectId id = Slot.Db.AddObject(entity, ObjectId);
            entities.Add(id);
            return id;
        }

        /// <summary>The block references (in any block of the database) that show this block.</summary>
        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity)
        {
            var ids = new ObjectIdCollection();
            if (Slot == null) return ids;
            foreach (DBObject o in Slot.Db.AllObjects())
                if (o is BlockReference br && !br.IsErased && br.blockTableRecord == ObjectId && br.OwnerId.Object is BlockTableRecord)
                    ids.Add(br.ObjectId);
            return ids;
        }

        /// <summary>The block's draw order table, made on first use in its extension dictionary.</summary>
        public ObjectId DrawOrderTableId
        {
            get
            {
                if (Slot == null) return ObjectId.Null;
                if (!ExtensionDictionary.IsValid) CreateExtensionDictionary();
                var dict = (DBDictionary)ExtensionDictionary.Object;
                if (dict.Contains("ACAD_SORTENTS")) return dict.GetAt("ACAD_SORTENTS");
                return dict.SetAt("ACAD_SORTENTS", new DrawOrderTable { block = ObjectId });
            }
        }

        public IEnumerator<ObjectId> GetEnumerator() => Live.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The order in which a block's entities are drawn (first = bottom).</summary>
    public class DrawOrderTable : DBObject
    {
        internal ObjectId block;
        internal List<ObjectId> order = new List<ObjectId>();

        public ObjectId BlockId => block;

        public ObjectIdCollection GetFullDrawOrder(byte honorSortentsMask)
        {
            var btr = (BlockTableRecord)block.Object;
            var all = btr.Cast<ObjectId>().ToList();
            var result = order.Where(all.Contains).ToList();
            result.AddRange(all.Where(id => !result.Contains(id)));
            return new ObjectIdCollection(result);
        }

        private List<ObjectId> Current() => GetFullDrawOrder(0).Cast<ObjectId>().ToList();

        private void Place(ObjectIdCollection ids, Func<List<ObjectId>, int> where)
        {
            Touch();
            var list = Current();
            var moved = ids.Cast<ObjectId>().Where(list.Contains).ToList();
            list.RemoveAll(moved.Contains);
            list.InsertRange(Math.Max(0, Math.Min(list.Count, where(list))), moved);
            order = list;
        }

        public void MoveToBottom(ObjectIdCollection objectIds) => Place(objectIds, l => 0);
        public void MoveBelow(ObjectIdCollection objectIds, ObjectId target) => Place(objectIds, l => l.IndexOf(target));
    }

    public sealed class LayerTable : SymbolTable { }

    public class LayerTableRecord : SymbolTableRecord
    {
        internal Color color = Color.FromColorIndex(ColorMethod.ByAci, 7);
        internal bool isFrozen, isOff, isLocked;
        internal ObjectId linetypeObjectId;
        internal LineWeight lineWeight = LineWeight.ByLineWeightDefault;
        internal string description = "";
        internal Transparency transparency = new Transparency((byte)255);

        public Color Color { get => color; set { Touch(); color = value; } }
        public bool IsFrozen { get => isFrozen; set { Touch(); isFrozen = value; } }
        public bool IsOff { get => isOff; set { Touch(); isOff = value; } }
        public bool IsLocked { get => isLocked; set { Touch(); isLocked = value; } }
        public LineWeight LineWeight { get => lineWeight; set { Touch(); lineWeight = value; } }
        public string Description { get => description; set { Touch(); description = value ?? ""; } }
        public Transparency Transparency { get => transparency; set { Touch(); transparency = value; } }

        public ObjectId LinetypeObjectId
        {
            get => linetypeObjectId.IsNull && Database != null ? Database.ContinuousLinetype : linetypeObjectId;
            set { Touch(); linetypeObjectId = value; }
        }
    }

    public sealed class LinetypeTable : SymbolTable { }

    public class LinetypeTableRecord : SymbolTableRecord
    {
        internal string comments = "";
        internal double patternLength;
        internal List<Dash> dashes = new List<Dash>();

        internal struct Dash
        {
            internal double Length, ShapeScale;
            internal string Text;
        }

        public string Comments { get => comments; set { Touch(); comments = value ?? ""; } }
        public string AsciiDescription { get => comments; set => Comments = value; }
        public double PatternLength { get => patternLength; set { Touch(); patternLength = value; } }

        public int NumDashes
        {
            get => dashes.Count;
            set
            {
                Touch();
                while (dashes.Count < value) dashes.Add(new Dash());
                if (dashes.Count > value) dashes.RemoveRange(value, dashes.Count - value);
            }
        }

        private void SetDash(int index, Func<Dash, Dash> change)
        {
            if (index < 0 || index >= dashes.Count) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidIndex);
            Touch();
            dashes[index] = change(dashes[index]);
        }

        public void SetDashLengthAt(int index, double value)
        {
            SetDash(index, d => { d.Length = value; return d; });
            patternLength = dashes.Sum(d => Math.Abs(d.Length));
        }
        public void SetShapeScaleAt(int index, double value) => SetDash(index, d => { d.ShapeScale = value; return d; });
        public void SetTextAt(int index, string value) => SetDash(index, d => { d.Text = value; return d; });
    }

    public sealed class TextStyleTable : SymbolTable { }

    public class TextStyleTableRecord : SymbolTableRecord
    {
        internal string fileName = "", bigFontFileName = "";
        internal double textSize, obliquingAngle;
        internal double xScale = 1.0;

        public string FileName { get => fileName; set { Touch(); fileName = value ?? ""; } }
        public string BigFontFileName { get => bigFontFileName; set { Touch(); bigFontFileName = value ?? ""; } }
        public double TextSize { get => textSize; set { Touch(); textSize = value; } }
        public double XScale { get => xScale; set { Touch(); xScale = value; } }
        public double ObliquingAngle { get => obliquingAngle; set { Touch(); obliquingAngle = value; } }
    }

    public sealed class RegAppTable : SymbolTable { }
    public class RegAppTableRecord : SymbolTableRecord { }

    public abstract class AbstractViewTableRecord : SymbolTableRecord
    {
        internal Point2d centerPoint;
        internal double height = 1, width = 1;
        internal Vector3d viewDirection = new Vector3d(0, 0, 1);
        internal Point3d target;

        public Point2d CenterPoint { get => centerPoint; set { Touch(); centerPoint = value; } }
        public double Height { get => height; set { Touch(); height = value; } }
        public double Width { get => width; set { Touch(); width = value; } }
        public Vector3d ViewDirection { get => viewDirection; set { Touch(); viewDirection = value; } }
        public Point3d Target { get => target; set { Touch(); target = value; } }
    }

    public sealed class ViewportTable : SymbolTable { }
    public class ViewportTableRecord : AbstractViewTableRecord { }
    public class ViewTableRecord : AbstractViewTableRecord { }
}
