/*
 * Writes a PositionsManager as indented, tab-indented XML, either to a file or to a string. Both
 * entry points build the same writer settings and hand the writer to Save. Save emits the project
 * header fields, then the segment tree through WritePositionsRecursive, then the optional position
 * groups. The nesting is kept balanced by pairing each WriteStartElement with a WriteEndElement in
 * the same method.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using Inventory.Positions;

namespace CadPlugin.PositionMaker.Models
{
    class ExportXml
    {
        public static void SaveFile(PositionsManager mgr, string fileName)
        {
            var xmlSettings = new XmlWriterSettings()
            {
                Encoding = Encoding.GetEncoding("iso-8859-1"),
                Indent = true,
                IndentChars = "\t"
            };
            // FileMode.Create replaces an existing file, and FileShare.None keeps other handles
            // out while writing.
            using (var fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
            using (var writer = XmlWriter.Create(fs, xmlSettings))
            {
                Save(mgr, writer);
            }
        }

        public static string SaveToString(PositionsManager mgr)
        {
            var xmlSettings = new XmlWriterSettings()
            {
                Encoding = Encoding.GetEncoding("iso-8859-1"),
                Indent = true,
                IndentChars = "\t"
            };
            var sb = new StringBuilder();
            // The writer must be disposed before sb is read, so the closing tags are flushed into
            // the builder first.
            using (var writer = XmlWriter.Create(sb, xmlSettings))
            {
                Save(mgr, writer);
            }
            return sb.ToString();
        }

        private static void Save(PositionsManager mgr, XmlWriter writer)
        {

            // The output nests header, Elements and PositionGroups inside a Positions element,
            // which sits inside the root element.
            writer.WriteStartDocument();
            writer.WriteStartElement("welbebex");
            writer.WriteStartElement("Positions");
            writer.WriteElementString("ServiceInfo", mgr.ServiceInfo);
            // The date is written as two-digit day, two-digit month and four-digit year, separated
            // by dots.
            writer.WriteElementString("ProjectDate", mgr.ProjectDate.ToString("dd.MM.yyyy"));
            writer.WriteElementString("ProjectName", mgr.ProjectName);
            writer.WriteElementString("PurchaserName", mgr.PurchaserName);
            writer.WriteElementString("CompanyName", mgr.CompanyName);
            writer.WriteElementString("Currency", mgr.Currency);
            writer.WriteElementString("ProjectDescription", mgr.ProjectDescription);            

            writer.WriteStartElement("Elements");
            // Each top-level segment starts a recursive walk that writes its whole subtree.
            foreach (var segment in mgr.FirstSegmentsCollection)
                WritePositionsRecursive(writer, segment);
            writer.WriteEndElement();

            // Without groups the PositionGroups element is left out entirely.
            if (mgr.Groups.Any())
            {
                writer.WriteStartElement("PositionGroups");
                foreach (var posGroup in mgr.Groups)
                {
                    writer.WriteStartElement("Group");
                    writer.WriteElementString("Name", posGroup.Name);

                    writer.WriteStartElement("Positions");
                    // Ids are ordered as strings, not numbers, so "10" is written before "2".
                    foreach (var posId in posGroup.Positions.OrderBy(x => x))
                    {
                        writer.WriteElementString("id", posId);
                    }
                    writer.WriteEndElement(); // positions
                    writer.WriteEndElement(); // group
                }
                writer.WriteEndElement(); // positionGroups
            }

            writer.WriteEndElement(); // positions
            writer.WriteEndElement(); // Product       
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Writes one Segment element with id, title and description. A SegmentNode gets a Children
        /// element holding its children written by the same method. A SegmentData gets a
        /// PositionData element with its figures instead. A segment that is neither type gets only
        /// the three common fields.
        /// </summary>
        private static void WritePositionsRecursive(XmlWriter writer, Segment seg)
        {
            writer.WriteStartElement("Segment");
            writer.WriteElementString("Id", seg.Id);
            writer.WriteElementString("Title", seg.Title);
            writer.WriteElementString("Description", seg.Description);

            var nodeSeg = seg as SegmentNode;
            var dataSeg = seg as SegmentData;

            if(nodeSeg != null)
            {
                writer.WriteStartElement("Children");
                foreach (var child in nodeSeg.Children)
                    WritePositionsRecursive(writer, child);
                writer.WriteEndElement();
            }
            else if (dataSeg != null)
            {
                writer.WriteStartElement("PositionData");
                var posId = dataSeg.GetPositionId();
                // The attribute must be written right after WriteStartElement, before any child
                // element.
                writer.WriteAttributeString("id", posId);
                writer.WriteElementString("Description", dataSeg.Description);

                // Amounts are passed 5 as the digit count; the VAT percent below is passed 1.
                const int roundDigits = 5;
                writer.WriteElementString("Quantity", dataSeg.Quantity.ToStringInvariant(roundDigits));
                writer.WriteElementString("Unit", dataSeg.UnitOfMeasurement);
                writer.WriteElementString("UnitPrice", dataSeg.UnitPrice.ToStringInvariant(roundDigits));
                // TotalTax carries the percent as an attribute and the tax amount as its text
                // content.
                writer.WriteStartElement("TotalTax");
                writer.WriteAttributeString("percent", dataSeg.VatPercent.ToStringInvariant(1));
                writer.WriteString(dataSeg.TotalTax.ToStringInvariant(roundDigits));
                writer.WriteEndElement();
                writer.WriteElementString("TotalPrice", dataSeg.TotalPrice.ToStringInvariant(roundDigits));

                writer.WriteEndElement();
            }
      
            writer.WriteEndElement();
        }
    }
}
