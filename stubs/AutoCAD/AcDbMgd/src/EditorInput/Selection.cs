// Part of the stand-in for the CAD host's .NET API (replaces the host's selection types):
// selection sets, and a selection filter evaluated against the entities of the drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class SelectedObject
    {
        internal SelectedObject(ObjectId id) { ObjectId = id; }
        public ObjectId ObjectId { get; }
    }

    public class SelectionSet : IEnumerable
    {
        internal readonly List<ObjectId> Ids;

        internal SelectionSet(IEnumerable<ObjectId> ids) { Ids = ids.ToList(); }

        public int Count => Ids.Count;
        public SelectedObject this[int index] => new SelectedObject(Ids[index]);
        public ObjectId[] GetObjectIds() => Ids.ToArray();
        public static SelectionSet FromObjectIds(ObjectId[] ids) => new SelectionSet(ids);
        public IEnumerator GetEnumerator() => Ids.Select(id => new SelectedObject(id)).ToList().GetEnumerator();
    }

    public class PromptSelectionOptions
    {
        public bool AllowDuplicates { get; set; }
        public string MessageForAdding { get; set; } = "Select objects:";
    }

    public class SelectionAddedEventArgs : EventArgs
    {
        internal SelectionAddedEventArgs(SelectionSet added) { AddedObjects = added; }
        public SelectionSet AddedObjects { get; }
        /// <summary>Takes the object at this index out of what is being added.</summary>
        public void Remove(int index) => AddedObjects.Ids.RemoveAt(index);
    }

    /// <summary>Filter by DXF group codes: 0 entity type, 8 layer, 70 polyline flags; -4 operators
    /// &lt;or or&gt;, &lt;and and&gt;, &lt;not not&gt;. Names take wildcards (* ? # @, comma lists, ~ negates).</summary>
    public class SelectionFilter
    {
        readonly TypedValue[] values;

        public SelectionFilter(TypedValue[] value) { values = value ?? new TypedValue[0]; }

        internal bool Matches(Entity entity)
        {
            int i = 0;
            return Operands(entity, ref i, null).All(r => r);
        }

        // The results of the operands from i up to the closing operator 'end' (null: the end of the list).
        List<bool> Operands(Entity e, ref int i, string end)
        {
            var results = new List<bool>();
            while (i < values.Length)
            {
                var tv = values[i++];
                if (tv.TypeCode != -4)
                {
                    results.Add(MatchValue(e, tv));
                    continue;
                }
                string op = Convert.ToString(tv.Value).Trim().ToLowerInvariant();
                if (op == end)
                    return results;
                // The host also accepts relational operators such as "=" or ">" under -4. Here
                // they throw.
                if (!op.StartsWith("<"))
                    throw new ArgumentException("Unbalanced selection filter operator " + op);
                string name = op.Substring(1);
                var inner = Operands(e, ref i, name + ">");
                switch (name)
                {
                    case "or": results.Add(inner.Any(r => r)); break;
                    case "and": results.Add(inner.All(r => r)); break;
                    case "not": results.Add(!inner.All(r => r)); break;
                    case "xor": results.Add(inner.Count(r => r) == 1); break;
                    default: throw new NotSupportedException("Selection filter operator " + op);
                }
            }
            if (end != null)
                throw new ArgumentException("Selection filter operator not closed: " + end);
            return results;
        }

        static bool MatchValue(Entity e, TypedValue tv)
        {
            switch (tv.TypeCode)
            {
                case 0: return Wildcard(Convert.ToString(tv.Value), DxfName(e));
                case 8: return Wildcard(Convert.ToString(tv.Value), e.Layer);
                case 70: return Convert.ToInt32(tv.Value) == PolylineFlags(e);
                // Any other group code throws here. The host also filters on codes such as 62
                // (color).
                default: throw new NotSupportedException("Selection filter group code " + tv.TypeCode);
            }
        }

        static int PolylineFlags(Entity e)
        {
            if (e is Polyline p) return p.Closed ? 1 : 0;
            if (e is Polyline3d p3) return 8 | (p3.Closed ? 1 : 0);
            if (e is Polyline2d p2) return p2.Closed ? 1 : 0;
            return 0;
        }

        /// <summary>The DXF name of an entity's type, as filters and listings name it.</summary>
        internal static string DxfName(Entity e)
        {
            string name = e.GetType().Name;
            switch (name)
            {
                case "Polyline": return "LWPOLYLINE";
                case "Polyline2d": case "Polyline3d": case "PolyFaceMesh": return "POLYLINE";
                case "DBPoint": return "POINT";
                case "DBText": return "TEXT";
                case "BlockReference": return "INSERT";
                case "AttributeDefinition": return "ATTDEF";
                case "AttributeReference": return "ATTRIB";
                case "Face": return "3DFACE";
                case "Solid3d": return "3DSOLID";
                case "RasterImage": return "IMAGE";
                case "SubDMesh": return "MESH";
                default: return name.ToUpperInvariant();
            }
        }

        static bool Wildcard(string patterns, string value)
        {
            value = value ?? "";
            foreach (string raw in (patterns ?? "").Split(','))
            {
                string p = raw.Trim();
                bool negate = p.StartsWith("~");
                if (negate) p = p.Substring(1);
                // Only * ? # @ act as wildcards here. The host also reads [...] as a character set
                // and ` as an escape; here both match literally.
                string regex = "^" + Regex.Escape(p).Replace("\\*", ".*").Replace("\\?", ".").Replace("\\#", "[0-9]").Replace("@", "[A-Za-z]") + "$";
                bool match = Regex.IsMatch(value, regex, RegexOptions.IgnoreCase);
                if (match != negate)
                    return true;
            }
            return false;
        }
    }
}
