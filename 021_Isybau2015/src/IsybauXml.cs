using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Isybau2015 {
    /// <summary>
    /// Maps the model to ISYBAU XML and back. An element carries the name of its property; the
    /// items of a list carry their class name, and so does the object of a choice property
    /// (Auswahlelement), which is typed as an interface or object.
    /// </summary>
    internal static class IsybauXml {
        const string DateFormat = "yyyy-MM-ddTHH:mm:ss";

        static readonly Dictionary<Type, PropertyInfo[]> properties = new Dictionary<Type, PropertyInfo[]>();

        static readonly Type[] modelTypes = typeof(IsybauXml).Assembly.GetTypes()
            .Where(t => typeof(IsybauObject).IsAssignableFrom(t) && !t.IsAbstract).ToArray();

        /// <summary> Data properties in declaration order: settable values (not the IsSet flags) and lists. </summary>
        internal static PropertyInfo[] DataProperties(Type type) {
            lock (properties) {
                if (!properties.TryGetValue(type, out var props)) {
                    props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.GetIndexParameters().Length == 0 && p.Name != "Parent"
                            && (ListItemType(p) != null || p.GetSetMethod() != null && !p.Name.EndsWith("IsSet")))
                        .OrderBy(p => p.MetadataToken).ToArray();
                    properties[type] = props;
                }
                return props;
            }
        }

        static Type ListItemType(PropertyInfo p) {
            var t = p.PropertyType;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)
                && typeof(IsybauObject).IsAssignableFrom(t.GetGenericArguments()[0]) ? t.GetGenericArguments()[0] : null;
        }

        static bool IsChoice(PropertyInfo p) => p.PropertyType.IsInterface || p.PropertyType == typeof(object);

        /// <summary> Writes obj and its parts; keep (optional) leaves out the parts it refuses. </summary>
        internal static XElement Write(string name, IsybauObject obj, Func<IsybauObject, bool> keep = null) {
            var e = new XElement(name);
            foreach (var p in DataProperties(obj.GetType())) {
                if (ListItemType(p) != null) {
                    foreach (IsybauObject item in (IList)p.GetValue(obj))
                        if (keep == null || keep(item))
                            e.Add(Write(item.GetType().Name, item, keep));
                    continue;
                }
                if (!obj.Values.TryGetValue(p.Name, out var v) || v == null)
                    continue;
                if (v is IsybauObject child) {
                    if (keep == null || keep(child))
                        e.Add(Write(IsChoice(p) ? child.GetType().Name : p.Name, child, keep));
                }
                else if (p.PropertyType == typeof(object))
                    e.Add(new XElement(p.Name, new XAttribute("type", v.GetType().Name), ToText(v)));
                else
                    e.Add(new XElement(p.Name, ToText(v)));
            }
            return e;
        }

        internal static void Read(XElement e, IsybauObject obj) {
            var props = DataProperties(obj.GetType());
            foreach (var c in e.Elements()) {
                var name = c.Name.LocalName;
                var p = props.FirstOrDefault(x => x.Name == name && ListItemType(x) == null && !IsChoice(x));
                var typed = props.FirstOrDefault(x => x.Name == name && x.PropertyType == typeof(object));
                if (typed != null && c.Attribute("type") != null) {
                    var type = new[] { typeof(string), typeof(int), typeof(double), typeof(bool), typeof(DateTime) }
                        .FirstOrDefault(t => t.Name == c.Attribute("type").Value)
                        ?? throw new IsybauFileFormatException($"<{name}> has an unknown type {c.Attribute("type").Value}.");
                    typed.SetValue(obj, Parse(c, type));
                    continue;
                }
                if (p != null) {
                    if (typeof(IsybauObject).IsAssignableFrom(p.PropertyType))
                        p.SetValue(obj, ReadChild(c, p.PropertyType, obj));
                    else
                        p.SetValue(obj, Parse(c, p.PropertyType));
                    continue;
                }
                p = props.FirstOrDefault(x => ListItemType(x)?.Name == name);
                if (p != null) {
                    ((IList)p.GetValue(obj)).Add(ReadChild(c, ListItemType(p), obj));
                    continue;
                }
                foreach (var choice in props.Where(IsChoice)) {
                    var type = modelTypes.FirstOrDefault(t => t.Name == name && choice.PropertyType.IsAssignableFrom(t) && Constructor(t, obj) != null);
                    if (type != null) {
                        p = choice;
                        p.SetValue(obj, ReadChild(c, type, obj));
                        break;
                    }
                }
                if (p == null)
                    throw new IsybauFileFormatException($"Unknown element <{name}> in <{e.Name.LocalName}>.");
            }
        }

        /// <summary> The owner a part is built with: the parent or, for shared parts such as a Punkt of a Kante, the nearest ancestor its constructor takes. </summary>
        static object Owner(Type type, object parent) {
            for (var o = parent; o != null; o = o.GetType().GetProperty("Parent")?.GetValue(o))
                if (Constructor(type, o) != null)
                    return o;
            return null;
        }

        static ConstructorInfo Constructor(Type type, object parent) => type.GetConstructors()
            .FirstOrDefault(k => k.GetParameters().Length == 1 && k.GetParameters()[0].ParameterType.IsInstanceOfType(parent));

        static IsybauObject ReadChild(XElement c, Type type, IsybauObject parent) {
            var owner = Owner(type, parent)
                ?? throw new IsybauFileFormatException($"<{c.Name.LocalName}> can not stand in <{((XElement)c.Parent).Name.LocalName}>.");
            var child = (IsybauObject)Constructor(type, owner).Invoke(new object[] { owner });
            Read(c, child);
            return child;
        }

        static string ToText(object v) {
            switch (v) {
                case bool b: return b ? "true" : "false";
                case DateTime d: return d.ToString(DateFormat, CultureInfo.InvariantCulture);
                case Enum en: return en.ToString();
                case double x: return x.ToString("R", CultureInfo.InvariantCulture);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return v.ToString();
            }
        }

        static object Parse(XElement c, Type type) {
            var text = c.Value.Trim();
            type = Nullable.GetUnderlyingType(type) ?? type;
            try {
                if (type == typeof(string)) return c.Value;
                if (type == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
                if (type == typeof(double)) return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                if (type == typeof(bool)) return text == "1" || XmlConvert.ToBoolean(text);
                if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture);
                if (type.IsEnum) return Enum.Parse(type, text);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException) {
                throw new IsybauFileFormatException($"Value '{text}' of <{c.Name.LocalName}> is not a {type.Name}.", ex);
            }
            throw new IsybauFileFormatException($"<{c.Name.LocalName}> has an unsupported type {type.Name}.");
        }
    }
}
