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
    /// The element of a model property in the published layout where it differs from the
    /// property's name: Name is the element ("Gruppe/Element" for the items of a list inside a
    /// grouping element, e.g. "Kanten/Kante"); for a value that is a number or a text, Name takes
    /// the number and Text the text; Format is the text format of a DateTime.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal class IsybauElementAttribute : Attribute {
        public IsybauElementAttribute(string name = null) { Name = name; }
        public string Name { get; }
        public string Text { get; set; }
        public string Format { get; set; }
    }

    /// <summary>
    /// Maps the model to ISYBAU XML (the published layout, in its namespace) and back. An element
    /// carries the name of its property unless IsybauElement names another; the items of a list
    /// carry their class name, and so does the object of a choice property (Auswahlelement),
    /// which is typed as an interface or object. Codes are written as their numbers, yes/no as
    /// 1/0, dates as yyyy-MM-dd. On reading, elements the model does not hold are skipped.
    /// </summary>
    internal static class IsybauXml {
        const string DateFormat = "yyyy-MM-dd";
        internal static readonly XNamespace Ns = "http://www.ofd-hannover.la/Identifikation";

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

        static IsybauElementAttribute Element(PropertyInfo p) => p.GetCustomAttribute<IsybauElementAttribute>();

        static string ElementName(PropertyInfo p) => Element(p)?.Name ?? p.Name;

        /// <summary> Grouping element (if any) and item element of a list. </summary>
        static string[] ListPath(PropertyInfo p) => (Element(p)?.Name ?? ListItemType(p).Name).Split('/');

        /// <summary> Writes obj and its parts; keep (optional) leaves out the parts it refuses. </summary>
        internal static XElement Write(string name, IsybauObject obj, Func<IsybauObject, bool> keep = null) {
            var e = new XElement(Ns + name);
            foreach (var p in DataProperties(obj.GetType())) {
                if (ListItemType(p) != null) {
                    var path = ListPath(p);
                    var items = ((IList)p.GetValue(obj)).Cast<IsybauObject>().Where(item => keep == null || keep(item))
                        .Select(item => Write(path.Last(), item, keep)).ToList();
                    if (items.Count > 0)
                        e.Add(path.Length > 1 ? new XElement(Ns + path[0], items) : (object)items);
                    continue;
                }
                if (!obj.Values.TryGetValue(p.Name, out var v) || v == null)
                    continue;
                if (v is IsybauObject child) {
                    if (keep == null || keep(child))
                        e.Add(Write(IsChoice(p) ? child.GetType().Name : ElementName(p), child, keep));
                }
                else if (p.PropertyType == typeof(object) && Element(p) != null)
                    e.Add(new XElement(Ns + (v is string ? Element(p).Text : Element(p).Name), ToText(v)));
                else if (p.PropertyType == typeof(object))
                    e.Add(new XElement(Ns + p.Name, new XAttribute("type", v.GetType().Name), ToText(v)));
                else
                    e.Add(new XElement(Ns + ElementName(p), ToText(v, Element(p)?.Format)));
            }
            return e;
        }

        internal static void Read(XElement e, IsybauObject obj) {
            var props = DataProperties(obj.GetType());
            foreach (var c in e.Elements()) {
                var name = c.Name.LocalName;
                var p = props.FirstOrDefault(x => ElementName(x) == name && ListItemType(x) == null && !IsChoice(x));
                var typed = props.FirstOrDefault(x => x.Name == name && x.PropertyType == typeof(object));
                var number = props.FirstOrDefault(x => x.PropertyType == typeof(object) && (Element(x)?.Name == name || Element(x)?.Text == name));
                if (number != null) {
                    number.SetValue(obj, Parse(c, Element(number).Text == name ? typeof(string) : typeof(double)));
                    continue;
                }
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
                p = props.FirstOrDefault(x => ListItemType(x) != null && ListPath(x)[0] == name);
                if (p != null) {
                    var path = ListPath(p);
                    foreach (var item in path.Length > 1 ? c.Elements(c.Name.Namespace + path[1]) : new[] { c })
                        ((IList)p.GetValue(obj)).Add(ReadChild(item, ListItemType(p), obj));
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

        static string ToText(object v, string dateFormat = null) {
            switch (v) {
                case bool b: return b ? "1" : "0";
                case DateTime d: return d.ToString(dateFormat ?? DateFormat, CultureInfo.InvariantCulture);
                case Enum en: return Convert.ToInt32(en).ToString(CultureInfo.InvariantCulture);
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
