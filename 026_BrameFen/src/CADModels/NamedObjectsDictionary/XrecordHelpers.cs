using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.NamedObjectsDictionary
{
    /// <summary>
    /// Reads the values of one Xrecord by position. An object id may be kept as the id itself, as
    /// its handle or as the handle's number written out; all three read back as the id.
    /// </summary>
    public class XrecordReader
    {
        public Xrecord Xrecord { get; }
        private readonly TypedValue[] values;

        public XrecordReader(Xrecord xrecord)
        {
            Xrecord = xrecord;
            values = xrecord.Data?.AsArray() ?? new TypedValue[0];
        }

        public int DataCount => values.Length;

        public ObjectId GetObjectId(int index = 0) => XrecordHelpers.ToObjectId(values[index], Xrecord.Database);
        public string GetString(int index = 0) => (string)values[index].Value;
        public double GetDouble(int index = 0) => Convert.ToDouble(values[index].Value, CultureInfo.InvariantCulture);
        public int GetInt(int index = 0) => Convert.ToInt32(values[index].Value, CultureInfo.InvariantCulture);
        public Point3d GetPoint3d(int index = 0) => (Point3d)values[index].Value;

        public IEnumerable<T> GetAllAs<T>() => values.Select(x => XrecordHelpers.ConvertTo<T>(x, Xrecord.Database)).ToList();
    }

    /// <summary>
    /// The named objects dictionary's data: one Xrecord per key under a dictionary, written and
    /// read whole, and the typed values they hold.
    /// </summary>
    internal static class XrecordHelpers
    {
        public static TypedValue ToTypedValue(this ObjectId id) => new TypedValue((int)DxfCode.SoftPointerId, id);

        public static ObjectId GetObjectId(this TypedValue value, Database db) => ToObjectId(value, db);

        internal static ObjectId ToObjectId(TypedValue value, Database db)
        {
            switch (value.Value)
            {
                case ObjectId id: return id;
                case Handle h: return db.GetObjectId(false, h, 0);
                case string s when long.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out long n):
                    return db.GetObjectId(false, new Handle(n), 0);
                default: return ObjectId.Null;
            }
        }

        /// <summary> A value as the type asked for: enums from their number, bools from 0/1. </summary>
        internal static T ConvertTo<T>(TypedValue value, Database db)
        {
            Type t = typeof(T);
            if (t == typeof(ObjectId))
                return (T)(object)ToObjectId(value, db);
            if (t.IsEnum)
                return (T)Enum.ToObject(t, Convert.ToInt32(value.Value, CultureInfo.InvariantCulture));
            if (value.Value is T same)
                return same;
            return (T)Convert.ChangeType(value.Value, t, CultureInfo.InvariantCulture);
        }

        /// <summary> The group code that matches a value's type (an enum is kept as its number, a text left out as an empty one). </summary>
        internal static TypedValue ToTypedValue(object value)
        {
            switch (value)
            {
                case null: return new TypedValue((int)DxfCode.Text, "");
                case TypedValue tv: return tv;
                case bool b: return new TypedValue((int)DxfCode.Bool, b);
                case Enum e: return new TypedValue((int)DxfCode.Int32, Convert.ToInt32(e, CultureInfo.InvariantCulture));
                case int i: return new TypedValue((int)DxfCode.Int32, i);
                case double d: return new TypedValue((int)DxfCode.Real, d);
                case string s: return new TypedValue((int)DxfCode.Text, s);
                case Point3d p: return new TypedValue((int)DxfCode.XCoordinate, p);
                case ObjectId id: return id.ToTypedValue();
                default: throw new ArgumentException("No group code for " + value?.GetType().Name);
            }
        }

        public static XrecordReader GetReader(this Xrecord xrecord) => new XrecordReader(xrecord);

        /// <summary> The Xrecord under the key, for read; a missing key throws. </summary>
        public static Xrecord OpenXrecord(this DBDictionary dict, Transaction tr, string key)
            => (Xrecord)tr.GetObject(dict.GetAt(key), OpenMode.ForRead);

        public static XrecordReader OpenXrecordReader(this DBDictionary dict, Transaction tr, string key)
            => new XrecordReader(dict.OpenXrecord(tr, key));

        /// <summary> The Xrecord under the key for write, a new empty one when the key is missing. </summary>
        public static Xrecord OpenOrCreateXrecord(this DBDictionary dict, Transaction tr, string key)
        {
            if (dict.Contains(key))
                return (Xrecord)tr.GetObject(dict.GetAt(key), OpenMode.ForWrite);
            if (!dict.IsWriteEnabled)
                dict.UpgradeOpen();
            var xrecord = new Xrecord();
            dict.SetAt(key, xrecord);
            tr.AddNewlyCreatedDBObject(xrecord, true);
            return xrecord;
        }

        /// <summary> Replaces the data of the Xrecord under the key (made when missing). </summary>
        public static void SetXrecordData(this DBDictionary dict, Transaction tr, string key, params TypedValue[] values)
            => dict.OpenOrCreateXrecord(tr, key).Data = new ResultBuffer(values);

        public static void SetXrecordData(this DBDictionary dict, Transaction tr, string key, ResultBuffer data)
            => dict.OpenOrCreateXrecord(tr, key).Data = data;

        public static void SetXrecordData(this DBDictionary dict, Transaction tr, string key, ResultBufferBuilder data)
            => dict.SetXrecordData(tr, key, data.GetResultBuffer());

        /// <summary> Keeps plain values (bool, int, double, string, enum, ObjectId) under the key. </summary>
        public static void SetXrecordValue(this DBDictionary dict, Transaction tr, string key, params object[] values)
            => dict.SetXrecordData(tr, key, values.Select(ToTypedValue).ToArray());

        public static T GetXrecordValue<T>(this DBDictionary dict, Transaction tr, string key, int index = 0)
        {
            Xrecord xrecord = dict.OpenXrecord(tr, key);
            return ConvertTo<T>(xrecord.Data.AsArray()[index], xrecord.Database);
        }

        /// <summary> False (value unchanged) when the key is missing. </summary>
        public static bool TryGetXrecordValue<T>(this DBDictionary dict, Transaction tr, string key, ref T value)
        {
            if (!dict.Contains(key))
                return false;
            value = dict.GetXrecordValue<T>(tr, key);
            return true;
        }

        /// <summary> Erases every entry whose key is not among the given ones. </summary>
        public static void RemoveUnusedEntries(this DBDictionary dict, Transaction tr, IEnumerable<string> usedKeys)
        {
            var used = new HashSet<string>(usedKeys, StringComparer.OrdinalIgnoreCase);
            foreach (DBDictionaryEntry entry in dict.Cast<DBDictionaryEntry>().ToList())
            {
                if (used.Contains(entry.Key))
                    continue;
                if (!dict.IsWriteEnabled)
                    dict.UpgradeOpen();
                dict.Remove(entry.Key);
                tr.GetObject(entry.Value, OpenMode.ForWrite).Erase();
            }
        }

        public static ResultBufferBuilder Add(this ResultBufferBuilder builder, params object[] values)
            => builder.Add(values.Select(ToTypedValue));

        public static ResultBufferBuilder Add(this ResultBufferBuilder builder, ObjectId[] ids)
            => builder.Add(ids.Select(x => x.ToTypedValue()));

        public static ResultBufferBuilder Add(this ResultBufferBuilder builder, int[] values)
            => builder.Add(values.Select(x => ToTypedValue(x)));

        public static ResultBufferBuilder AddObjectIdNull(this ResultBufferBuilder builder, int count = 1)
            => builder.Add(Enumerable.Repeat(ObjectId.Null.ToTypedValue(), count));

        public static void SetData(this Xrecord xrecord, ResultBufferBuilder data) => xrecord.Data = data.GetResultBuffer();
    }
}
