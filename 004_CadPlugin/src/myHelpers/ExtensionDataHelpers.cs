using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace myHelpers
{
    /// <summary>
    /// The toolbars' data on entities and in dictionaries: each key of an entity's extension
    /// dictionary is an Xrecord holding the values; an object id is kept as its handle's number
    /// written out in decimal, as the toolbars write their row and attribute keys.
    /// </summary>
    static class ExtensionDataHelpers
    {
        public static TypedValue ToTypedValue(this ObjectId id)
        {
            return new TypedValue((int)DxfCode.Text, id.Handle.Value.ToString(CultureInfo.InvariantCulture));
        }

        public static ObjectId GetObjectId(this TypedValue value, Database db)
        {
            // An id kept as such (e.g. LispDataType.ObjectId).
            if (value.Value is ObjectId)
                return (ObjectId)value.Value;
            Handle? h = (value.Value as string).ConvertToHandle();
            if (!h.HasValue)
                return ObjectId.Null;
            return db.GetObjectId(false, h.Value, 0);
        }

        /// <summary>The handle whose number is the text; null when the text is not one.</summary>
        public static Handle? ConvertToHandle(this string text)
        {
            long value;
            if (string.IsNullOrEmpty(text) || !long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value))
                return null;
            return new Handle(value);
        }

        public static Xrecord CreateXRecord(this Transaction tr, DBDictionary dic, string name)
        {
            var x = new Xrecord();
            dic.SetAt(name, x);
            tr.AddNewlyCreatedDBObject(x, true);
            return x;
        }

        public static DBDictionary CreateDBDictionary(this Transaction tr, DBDictionary parent, string name)
        {
            var d = new DBDictionary();
            parent.SetAt(name, d);
            tr.AddNewlyCreatedDBObject(d, true);
            return d;
        }

        static DBDictionary ExtensionDictionary(DBObject obj, Transaction tr, bool create)
        {
            if (obj.ExtensionDictionary == ObjectId.Null)
            {
                if (!create)
                    return null;
                if (!obj.IsWriteEnabled)
                    obj.UpgradeOpen();
                obj.CreateExtensionDictionary();
            }
            return tr.GetObject(obj.ExtensionDictionary, OpenMode.ForWrite, true) as DBDictionary;
        }

        static Xrecord Record(DBObject obj, Transaction tr, string key, bool create)
        {
            var dic = ExtensionDictionary(obj, tr, create);
            if (dic == null)
                return null;
            if (dic.Contains(key))
                return tr.GetObject(dic.GetAt(key), OpenMode.ForWrite, true) as Xrecord;
            return create ? tr.CreateXRecord(dic, key) : null;
        }

        static TypedValue[] Values(Xrecord x)
        {
            return x?.Data == null ? new TypedValue[0] : x.Data.AsArray();
        }

        /// <summary>Writes the values under the key, replacing what was there.</summary>
        public static void SaveExtensionData(this DBObject obj, Transaction tr, string key, params TypedValue[] values)
        {
            Record(obj, tr, key, true).Data = new ResultBuffer(values);
        }

        public static void SaveExtensionDataString(this DBObject obj, Transaction tr, string key, string value)
        {
            obj.SaveExtensionData(tr, key, new TypedValue((int)DxfCode.Text, value));
        }

        public static void SaveExtensionDataObjectId(this DBObject obj, Transaction tr, ObjectId id, string key)
        {
            obj.SaveExtensionData(tr, key, id.ToTypedValue());
        }

        public static void AppendExtensionDataValue(this DBObject obj, Transaction tr, string key, TypedValue value)
        {
            var x = Record(obj, tr, key, true);
            x.Data = new ResultBuffer(Values(x).Concat(new[] { value }).ToArray());
        }

        public static void RemoveExtensionDataValue(this DBObject obj, Transaction tr, string key, TypedValue value)
        {
            var x = Record(obj, tr, key, false);
            if (x != null)
                x.Data = new ResultBuffer(Values(x).Where(v => !Equals(v.Value, value.Value) || v.TypeCode != value.TypeCode).ToArray());
        }

        /// <summary>The first value under the key as text; null when there is none.</summary>
        public static string LoadExtensionString(this DBObject obj, Transaction tr, string key)
        {
            var values = Values(Record(obj, tr, key, false));
            return values.Length > 0 ? values[0].Value as string : null;
        }

        /// <summary>The first value under the key; null when there is none.</summary>
        public static TypedValue? LoadExtensionDataSingle(this DBObject obj, Transaction tr, string key)
        {
            var values = Values(Record(obj, tr, key, false));
            return values.Length > 0 ? values[0] : (TypedValue?)null;
        }

        /// <summary>The object whose handle is the value at the index under the key; null when there is none.</summary>
        public static ObjectId? LoadFromExtensionDataObjectId(this DBObject obj, Transaction tr, Database db, string key, int index = 0)
        {
            var values = Values(Record(obj, tr, key, false));
            if (values.Length <= index)
                return null;
            return values[index].GetObjectId(db);
        }

        /// <summary>The values under each of the keys that is there (under every key when none is given).</summary>
        public static Dictionary<string, TypedValue[]> LoadExtensionData(this DBObject obj, Transaction tr, params string[] keys)
        {
            var result = new Dictionary<string, TypedValue[]>();
            var dic = ExtensionDictionary(obj, tr, false);
            if (dic == null)
                return result;
            var names = keys.Length > 0 ? keys.Where(dic.Contains) : dic.Cast<DBDictionaryEntry>().Select(e => e.Key).ToList();
            foreach (var name in names)
            {
                var x = tr.GetObject(dic.GetAt(name), OpenMode.ForRead, true) as Xrecord;
                if (x != null)
                    result[name] = Values(x);
            }
            return result;
        }

        public static void RemoveFromExtensionData(this DBObject obj, Transaction tr, params string[] keys)
        {
            var dic = ExtensionDictionary(obj, tr, false);
            if (dic == null)
                return;
            foreach (var key in keys)
            {
                if (!dic.Contains(key))
                    continue;
                // Erasing the record takes it out of its dictionary.
                tr.GetObject(dic.GetAt(key), OpenMode.ForWrite, true).Erase();
                if (dic.Contains(key))
                    dic.Remove(key);
            }
        }
    }
}
