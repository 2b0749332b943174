using System;
using System.Globalization;
using System.Xml;

namespace Inventory.Model.DWA
{
    /// <summary> Reads the fields (child elements such as HG001) of a DWA-M 150 record. </summary>
    static class DwaNodes
    {
        /// <summary> The trimmed text of the field, null when the record has none or it is empty. </summary>
        public static string Text(XmlNode record, string field, XmlNamespaceManager nsmgr)
        {
            var text = record.SelectSingleNode(field, nsmgr)?.InnerText.Trim();
            return string.IsNullOrEmpty(text) ? null : text;
        }

        public static double? Number(XmlNode record, string field, XmlNamespaceManager nsmgr)
        {
            double d;
            return DoubleHelper.TryParseDoubleInvariant(Text(record, field, nsmgr), out d) ? d : (double?)null;
        }

        /// <summary> A date (yyyy-MM-dd) or a time of day (HH:mm or HH:mm:ss). </summary>
        public static DateTime? Date(XmlNode record, string field, XmlNamespaceManager nsmgr)
        {
            DateTime d;
            return DateTime.TryParseExact(Text(record, field, nsmgr), new[] { "yyyy-MM-dd", "HH:mm", "HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                ? d : (DateTime?)null;
        }

        /// <summary> A quantification: its number, or its text when it is not a number. </summary>
        public static object Quantity(XmlNode record, string field, XmlNamespaceManager nsmgr)
        {
            return (object)Number(record, field, nsmgr) ?? Text(record, field, nsmgr);
        }
    }
}
