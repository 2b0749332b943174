/*
 * Extension methods on XmlWrapper that read and write LandXML points and attributes, converting
 * numbers with invariant-culture helpers.
 */
using FileConverter.Services.LandXML;
using System;
using System.Linq;
using System.Xml.Linq;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Services.Formats
{
    internal static class XmlHelper
    {
        /// <summary>
        /// Only the first matching child is read. A missing child gives null, otherwise its trimmed
        /// text goes to LoadPointInvariant.
        /// </summary>
        public static Point3d? LoadPointYXZ(this XmlWrapper xml, XElement parent, string name)
        {
            var pointEl = xml.GetFirstChildren(parent, name).FirstOrDefault();
            if (pointEl == null) return null;

            var parts = pointEl.Value.Trim();
            return LandXML.Helper.LoadPointInvariant(parts);
        }

        public static XElement AddChildPointYXZ(this XmlWrapper xml, XElement parent, string name, Point3d p)
        {
            var partsStr = LandXML.Helper.PointToString(p);
            return xml.AddChild(parent, name, partsStr);
        }

        public static string GetAttribute(this XmlWrapper xml, XElement element, string attribute)
        {
            // A missing attribute makes Attribute return null, and reading Value then throws
            // NullReferenceException.
            return element.Attribute(attribute).Value;
        }

        public static double GetAttributeAsDouble(this XmlWrapper xml, XElement element, string attribute)
        {
            var str = GetAttribute(xml, element, attribute);
            return LandXML.Helper.ParseDoubleInvariant(str);
        }

        public static void AddAttribute(this XmlWrapper xml, XElement el, string attribute, double value)
        {
            // The double is turned into text with ToStringInvariant(9) and stored through the
            // string overload.
            var str = value.ToStringInvariant(9);
            AddAttribute(xml, el, attribute, str);
        }

        public static void AddAttribute(this XmlWrapper xml, XElement el, string attribute, string value)
        {
            // SetAttributeValue replaces any existing attribute with the same name instead of
            // adding a second one.
            el.SetAttributeValue(attribute, value);
        }
    }
}
