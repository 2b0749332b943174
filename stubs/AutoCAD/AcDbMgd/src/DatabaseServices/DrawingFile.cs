// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's drawing files (Database.SaveAs / ReadDwgFile) with a plain text format of its own,
// and copies blocks between databases (Database.Insert).
//
// Drawing file format (UTF-8 text, one item per line):
//   CADSTANDIN-DRAWING 1
//   HEADER <name> <value>          database settings: handseed, the table/dictionary ids, clayer, measurement
//   OBJECT <handle hex> <type>     one database object (type = class name in DatabaseServices), followed by
//   <field> <value>                its stored fields (the fields of its class, by name), and
//   END                            the end of the object.
// Values: ~ null; T/F booleans; numbers in invariant notation (enums as their number); "text" with \\ \" \n \r
// escapes; #<hex> an ObjectId by handle (#0 = null); @<hex> a reference to another object in the file;
// (x y z) Point3d/Vector3d/Scale3d, (x y) Point2d/Vector2d; C<method> <index> <r> <g> <b> a colour;
// A<method> <alpha> a transparency; [v v ...] lists and arrays; {code tag value} a TypedValue, where the
// tag gives the value's type (s string, d double, i int, n short, l long, b bool, p Point3d, q Point2d,
// v Vector3d, o ObjectId, h Handle, x bytes as hex, ~ null); {v v ...} a plain record of the stand-in
// (polyline vertex, dictionary entry, linetype dash, hatch loop), its fields in declaration order.
// Erased objects are not written. A drawing saved and read again keeps entities, tables, layers,
// dictionaries, Xrecords, XData and extension dictionaries under the same handles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    internal static class DrawingFile
    {
        private const string Magic = "CADSTANDIN-DRAWING 1";
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal static void Write(Database db, string path)
        {
            var sb = new StringBuilder();
            sb.Append(Magic).Append('\n');
            void H(string name, string value) => sb.Append("HEADER ").Append(name).Append(' ').Append(value).Append('\n');
            H("handseed", db.NextHandle.ToString("X"));
            H("blocktable", Id(db.blockTableId)); H("layertable", Id(db.layerTableId)); H("linetypetable", Id(db.linetypeTableId));
            H("textstyletable", Id(db.textStyleTableId)); H("regapptable", Id(db.regAppTableId)); H("viewporttable", Id(db.viewportTableId));
            H("nod", Id(db.namedObjectsDictionaryId)); H("clayer", Id(db.clayer)); H("measurement", ((int)db.Measurement).ToString(Inv));
            foreach (DbSlot s in db.Slots.Values.Where(s => !s.Removed && s.Obj != null && !s.Obj.IsErased).OrderBy(s => s.Handle))
            {
                sb.Append("OBJECT ").Append(s.Handle.ToString("X")).Append(' ').Append(s.Obj.GetType().Name).Append('\n');
                foreach (FieldInfo f in ObjectState.Fields(s.Obj.GetType()))
                {
                    sb.Append(f.Name).Append(' ');
                    Encode(sb, f.GetValue(s.Obj), f.FieldType);
                    sb.Append('\n');
                }
                sb.Append("END\n");
            }
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }

        private static string Id(ObjectId id) => "#" + (id.IsNull ? "0" : id.Handle.Value.ToString("X"));

        private static string D(double d) => d.ToString("R", Inv);

        private static void Encode(StringBuilder sb, object v, Type t)
        {
            if (v == null) { sb.Append('~'); return; }
            switch (v)
            {
                case bool b: sb.Append(b ? 'T' : 'F'); return;
                case string s:
                    sb.Append('"').Append(s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r")).Append('"');
                    return;
                case double d: sb.Append(D(d)); return;
                case Enum e: sb.Append(Convert.ToInt64(e).ToString(Inv)); return;
                case int _: case short _: case long _: case byte _: case float _:
                    sb.Append(Convert.ToString(v, Inv)); return;
                case ObjectId id: sb.Append(Id(id)); return;
                case Handle h: sb.Append('h').Append(h.Value.ToString("X")); return;
                case Point3d p: sb.Append('(').Append(D(p.X)).Append(' ').Append(D(p.Y)).Append(' ').Append(D(p.Z)).Append(')'); return;
                case Vector3d p: sb.Append('(').Append(D(p.X)).Append(' ').Append(D(p.Y)).Append(' ').Append(D(p.Z)).Append(')'); return;
                case Scale3d p: sb.Append('(').Append(D(p.X)).Append(' ').Append(D(p.Y)).Append(' ').Append(D(p.Z)).Append(')'); return;
                case Point2d p: sb.Append('(').Append(D(p.X)).Append(' ').Append(D(p.Y)).Append(')'); return;
                case Vector2d p: sb.Append('(').Append(D(p.X)).Append(' ').Append(D(p.Y)).Append(')'); return;
                case Color c: sb.Append('C').Append((int)c.ColorMethod).Append(' ').Append(c.IsByColor ? -1 : c.ColorIndex).Append(' ').Append(c.Red).Append(' ').Append(c.Green).Append(' ').Append(c.Blue); return;
                case Transparency tr: sb.Append('A').Append((int)tr.Method).Append(' ').Append(tr.Alpha); return;
                case DBObject o: sb.Append('@').Append(o.Slot == null ? "0" : o.Slot.Handle.ToString("X")); return;
                case TypedValue tv:
                    sb.Append('{').Append(tv.TypeCode).Append(' ');
                    EncodeTagged(sb, tv.Value);
                    sb.Append('}');
                    return;
                case IList list:
                    Type et = ElementType(v.GetType());
                    sb.Append('[');
                    bool first = true;
                    foreach (object item in list)
                    {
                        if (!first) sb.Append(' ');
                        first = false;
                        Encode(sb, item, et);
                    }
                    sb.Append(']');
                    return;
            }
            // a plain record of the stand-in
            sb.Append('{');
            bool firstF = true;
            foreach (FieldInfo f in RecordFields(v.GetType()))
            {
                if (!firstF) sb.Append(' ');
                firstF = false;
                Encode(sb, f.GetValue(v), f.FieldType);
            }
            sb.Append('}');
        }

        private static void EncodeTagged(StringBuilder sb, object v)
        {
            switch (v)
            {
                case null: sb.Append('~'); return;
                case string _: sb.Append('s'); break;
                case double _: sb.Append('d'); break;
                case int _: sb.Append('i'); break;
                case short _: sb.Append('n'); break;
                case long _: sb.Append('l'); break;
                case bool _: sb.Append('b'); break;
                case Point3d _: sb.Append('p'); break;
                case Point2d _: sb.Append('q'); break;
                case Vector3d _: sb.Append('v'); break;
                case ObjectId _: sb.Append('o'); break;
                case Handle h: sb.Append('h').Append(h.Value.ToString("X")); return;
                case byte[] bytes: sb.Append('x').Append(BitConverter.ToString(bytes).Replace("-", "")); return;
                default: sb.Append('s'); Encode(sb, Convert.ToString(v, Inv), typeof(string)); return;
            }
            Encode(sb, v, v.GetType());
        }

        private static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        private static FieldInfo[] RecordFields(Type t) =>
            t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(f => f.MetadataToken).ToArray();

        internal static void Read(Database db, string path)
        {
            if (!File.Exists(path)) throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, path);
            string[] lines = File.ReadAllLines(path, Encoding.UTF8);
            if (lines.Length == 0 || lines[0].Trim() != Magic) throw new Runtime.Exception(Runtime.ErrorStatus.FilerError, path + " is not a drawing of this host");
            db.Slots.Clear();
            // pass 1: the objects, uninitialised, under their handles
            var objects = new List<Tuple<DBObject, int>>();
            for (int i = 1; i < lines.Length; i++)
            {
                if (!lines[i].StartsWith("OBJECT ")) continue;
                string[] p = lines[i].Split(' ');
                Type t = typeof(DBObject).Assembly.GetType("Autodesk.AutoCAD.DatabaseServices." + p[2])
                    ?? throw new Runtime.Exception(Runtime.ErrorStatus.FilerError, "unknown object type " + p[2]);
                var obj = (DBObject)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
                var slot = new DbSlot { Db = db, Handle = long.Parse(p[1], NumberStyles.HexNumber), Obj = obj };
                obj.Slot = slot;
                db.Slots[slot.Handle] = slot;
                objects.Add(Tuple.Create(obj, i));
            }
            // pass 2: header and fields
            foreach (string l in lines.Where(l => l.StartsWith("HEADER ")))
            {
                string[] p = l.Split(' ');
                string v = p[2];
                switch (p[1])
                {
                    case "handseed": db.NextHandle = long.Parse(v, NumberStyles.HexNumber); break;
                    case "blocktable": db.blockTableId = ReadId(db, v); break;
                    case "layertable": db.layerTableId = ReadId(db, v); break;
                    case "linetypetable": db.linetypeTableId = ReadId(db, v); break;
                    case "textstyletable": db.textStyleTableId = ReadId(db, v); break;
                    case "regapptable": db.regAppTableId = ReadId(db, v); break;
                    case "viewporttable": db.viewportTableId = ReadId(db, v); break;
                    case "nod": db.namedObjectsDictionaryId = ReadId(db, v); break;
                    case "clayer": db.clayer = ReadId(db, v); break;
                    case "measurement": db.Measurement = (MeasurementValue)int.Parse(v, Inv); break;
                }
            }
            foreach (var o in objects)
            {
                Dictionary<string, FieldInfo> fields = ObjectState.Fields(o.Item1.GetType()).ToDictionary(f => f.Name);
                for (int i = o.Item2 + 1; i < lines.Length && lines[i] != "END"; i++)
                {
                    int sp = lines[i].IndexOf(' ');
                    if (sp < 0 || !fields.TryGetValue(lines[i].Substring(0, sp), out FieldInfo f)) continue;
                    var r = new Reader(db, lines[i], sp + 1);
                    f.SetValue(o.Item1, r.Value(f.FieldType));
                }
            }
        }

        private static ObjectId ReadId(Database db, string v)
        {
            long h = long.Parse(v.Substring(1), NumberStyles.HexNumber);
            return h == 0 ? ObjectId.Null : db.GetObjectId(true, new Handle(h), 0);
        }

        private sealed class Reader
        {
            private readonly Database db;
            private readonly string s;
            private int pos;

            internal Reader(Database db, string s, int pos) { this.db = db; this.s = s; this.pos = pos; }

            private void Skip() { while (pos < s.Length && s[pos] == ' ') pos++; }
            private char Peek() { Skip(); return pos < s.Length ? s[pos] : '\0'; }

            private string Word()
            {
                Skip();
                int start = pos;
                while (pos < s.Length && " )]}".IndexOf(s[pos]) < 0) pos++;
                return s.Substring(start, pos - start);
            }

            private double Num() => double.Parse(Word(), NumberStyles.Float, Inv);
            private void Expect(char c) { Skip(); if (pos >= s.Length || s[pos] != c) throw new Runtime.Exception(Runtime.ErrorStatus.FilerError, "expected '" + c + "' in: " + s); pos++; }

            private double[] Tuple()
            {
                Expect('(');
                var v = new List<double>();
                while (Peek() != ')') v.Add(Num());
                pos++;
                return v.ToArray();
            }

            internal object Value(Type t)
            {
                if (Peek() == '~') { pos++; return null; }
                if (t == typeof(bool)) return Word() == "T";
                if (t == typeof(string)) return Str();
                if (t.IsEnum) return Enum.ToObject(t, long.Parse(Word(), Inv));
                if (t == typeof(double)) return Num();
                if (t == typeof(int) || t == typeof(short) || t == typeof(long) || t == typeof(byte) || t == typeof(float))
                    return Convert.ChangeType(double.Parse(Word(), NumberStyles.Float, Inv), t, Inv);
                if (t == typeof(ObjectId)) { Skip(); return ReadId(db, Word()); }
                if (t == typeof(Handle)) { Skip(); return new Handle(long.Parse(Word().Substring(1), NumberStyles.HexNumber)); }
                if (t == typeof(Point3d)) { var v = Tuple(); return new Point3d(v[0], v[1], v[2]); }
                if (t == typeof(Vector3d)) { var v = Tuple(); return new Vector3d(v[0], v[1], v[2]); }
                if (t == typeof(Scale3d)) { var v = Tuple(); return new Scale3d(v[0], v[1], v[2]); }
                if (t == typeof(Point2d)) { var v = Tuple(); return new Point2d(v[0], v[1]); }
                if (t == typeof(Vector2d)) { var v = Tuple(); return new Vector2d(v[0], v[1]); }
                if (t == typeof(Color))
                {
                    Expect('C');
                    var m = (ColorMethod)int.Parse(Word(), Inv);
                    short idx = short.Parse(Word(), Inv);
                    byte r = byte.Parse(Word(), Inv), g = byte.Parse(Word(), Inv), b = byte.Parse(Word(), Inv);
                    return m == ColorMethod.ByColor ? Color.FromRgb(r, g, b) : Color.FromColorIndex(m, idx);
                }
                if (t == typeof(Transparency))
                {
                    Expect('A');
                    var m = (TransparencyMethod)int.Parse(Word(), Inv);
                    byte a = byte.Parse(Word(), Inv);
                    return m == TransparencyMethod.ByAlpha ? new Transparency(a) : new Transparency(m);
                }
                if (typeof(DBObject).IsAssignableFrom(t))
                {
                    Expect('@');
                    long h = long.Parse(Word(), NumberStyles.HexNumber);
                    return db.Slots.TryGetValue(h, out DbSlot sl) ? sl.Obj : null;
                }
                if (t == typeof(TypedValue))
                {
                    Expect('{');
                    short code = short.Parse(Word(), Inv);
                    object val = Tagged();
                    Expect('}');
                    return new TypedValue(code, val);
                }
                if (t.IsArray || typeof(IList).IsAssignableFrom(t))
                {
                    Type et = ElementType(t);
                    Expect('[');
                    var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                    while (Peek() != ']') items.Add(Value(et));
                    pos++;
                    if (!t.IsArray) return items;
                    Array arr = Array.CreateInstance(et, items.Count);
                    items.CopyTo(arr, 0);
                    return arr;
                }
                Expect('{');
                object rec = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
                foreach (FieldInfo f in RecordFields(t)) f.SetValue(rec, Value(f.FieldType));
                Expect('}');
                return rec;
            }

            private object Tagged()
            {
                char tag = Peek();
                pos++;
                switch (tag)
                {
                    case '~': return null;
                    case 's': return Value(typeof(string));
                    case 'd': return Value(typeof(double));
                    case 'i': return Value(typeof(int));
                    case 'n': return Value(typeof(short));
                    case 'l': return Value(typeof(long));
                    case 'b': return Value(typeof(bool));
                    case 'p': return Value(typeof(Point3d));
                    case 'q': return Value(typeof(Point2d));
                    case 'v': return Value(typeof(Vector3d));
                    case 'o': return Value(typeof(ObjectId));
                    case 'h': return new Handle(long.Parse(Word(), NumberStyles.HexNumber));
                    case 'x':
                        string hex = Word();
                        return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
                    default: throw new Runtime.Exception(Runtime.ErrorStatus.FilerError, "unknown value tag " + tag);
                }
            }

            private string Str()
            {
                Expect('"');
                var sb = new StringBuilder();
                while (pos < s.Length && s[pos] != '"')
                {
                    char c = s[pos++];
                    if (c == '\\' && pos < s.Length)
                    {
                        char e = s[pos++];
                        sb.Append(e == 'n' ? '\n' : e == 'r' ? '\r' : e);
                    }
                    else sb.Append(c);
                }
                pos++;
                return sb.ToString();
            }
        }
    }

    /// <summary>Copies blocks from one database into another (Database.Insert).</summary>
    internal sealed class DbCopier
    {
        private readonly Database src, dst;
        private readonly Dictionary<ObjectId, ObjectId> blocks = new Dictionary<ObjectId, ObjectId>();

        internal DbCopier(Database src, Database dst) { this.src = src; this.dst = dst; }

        internal ObjectId CopyModelSpaceAsBlock(string blockName)
        {
            var srcBt = (BlockTable)src.BlockTableId.Object;
            return CopyBlock((BlockTableRecord)srcBt[BlockTableRecord.ModelSpace].Object, blockName, true);
        }

        private ObjectId CopyBlock(BlockTableRecord from, string name, bool redefine)
        {
            if (blocks.TryGetValue(from.ObjectId, out ObjectId done)) return done;
            var bt = (BlockTable)dst.BlockTableId.Object;
            BlockTableRecord to;
            if (bt.Has(name))
            {
                to = (BlockTableRecord)bt[name].Object;
                blocks[from.ObjectId] = to.ObjectId;
                if (!redefine) return to.ObjectId;
                foreach (ObjectId id in to.Cast<ObjectId>().ToList()) id.Object.SetErased(true);
            }
            else
            {
                to = new BlockTableRecord { Name = name };
                bt.Add(to);
                blocks[from.ObjectId] = to.ObjectId;
            }
            to.Origin = name == from.Name ? from.Origin : Point3d.Origin;
            foreach (ObjectId id in from)
            {
                var e = (Entity)((Entity)id.Object).Clone();
                // Only layers are brought into the destination in this stub; the host's Insert
                // also copies the text styles, linetypes and other records the entities refer to.
                CopyLayer(e.Layer);
                foreach (Entity sub in e.SubObjects().OfType<Entity>()) CopyLayer(sub.Layer);
                if (e is BlockReference br && br.blockTableRecord.Object is BlockTableRecord inner)
                    br.blockTableRecord = CopyBlock(inner, inner.Name, false);
                to.AppendEntity(e);
            }
            return to.ObjectId;
        }

        private void CopyLayer(string name)
        {
            var lt = (LayerTable)dst.LayerTableId.Object;
            if (lt.Has(name)) return;
            var srcLt = (LayerTable)src.LayerTableId.Object;
            var rec = srcLt.Has(name) ? (LayerTableRecord)((LayerTableRecord)srcLt[name].Object).Clone() : new LayerTableRecord { Name = name };
            // The copied layer keeps no linetype here, whereas the host's Database.Insert brings
            // the layer's linetype across with it.
            rec.linetypeObjectId = ObjectId.Null;
            lt.Add(rec);
        }
    }
}
