/*
 * Writes and reads LandXML surfaces. ConvertToXml writes one Surface per DtmObject, with its
 * vertices as Pnts and its triangles as Faces, turning 0-based vertex keys into 1-based ids.
 * ConvertFromXml subtracts 1 again, so a file written here reads back with the same keys. Point
 * text is written Y X Z, and the reader puts the first value into Point3d.Y, so point coordinates
 * keep their axes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Autodesk.AutoCAD.Geometry;
using System.Windows;

namespace DTM.Save
{
    public class MementoXml
    {
        #region Properties

        /// <summary>
        /// Filled by ConvertFromXml with one entry per Surface; stays empty when loading fails.
        /// </summary>
        public List<MementoXmlData> MementoXmlDataList;

        #endregion

        #region ConvertToXML

        /// <summary>
        /// Builds the document in element order: the LandXML root, the header, then Surfaces with
        /// one Surface per object. FileMode.Create overwrites an existing file.
        /// </summary>
        public void ConvertToXml(string filePath, string documentPath, List<DtmObject> dtmList)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.NewLineOnAttributes = false;
            settings.Indent = true;
            settings.IndentChars = "\t";

            FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
            XmlWriter writer = XmlWriter.Create(stream, settings);

            writer.WriteStartElement("LandXML");

            WriteHeaderXml(writer, documentPath);

            writer.WriteStartElement("Surfaces");

            foreach (DtmObject t in dtmList)
            {
                WriteElementsDataXml(writer, t);
            }

            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.Flush();
            stream.Close();
        }


        private void WriteHeaderXml(XmlWriter writer, string documentPath)
        {
            writer.WriteStartElement("Units");

            writer.WriteStartElement("Metric");
            writer.WriteAttributeString("areaUnit", "squareMeter");
            writer.WriteAttributeString("linearUnit", "meter");
            writer.WriteAttributeString("volumeUnit", "cubicMeter");
            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.WriteStartElement("Project");
            // The project name is the passed document path.
            writer.WriteAttributeString("name", documentPath);
            writer.WriteEndElement();

            writer.WriteStartElement("Application");
            writer.WriteAttributeString("name", "TerrainApp");
            writer.WriteAttributeString("version", "3");
            writer.WriteAttributeString("manufacturerURL", "http://www.vendor.example");
            writer.WriteAttributeString("manufacturer", "TerrainApp");
            writer.WriteAttributeString("timeStamp", DateTime.Today.ToString());
            writer.WriteEndElement();
        }

        private void WriteElementsDataXml(XmlWriter writer, DtmObject dtmObject)
        {
            writer.WriteStartElement("Surface");
            writer.WriteAttributeString("name", dtmObject.Name);
            writer.WriteAttributeString("desc", "");

            // Writes only an empty SourceData element, so no boundary or breakline data is
            // written.
            WriteBoundary(writer);

            writer.WriteStartElement("Definition");
            writer.WriteAttributeString("surfType", "TIN");

            WritePoints(writer, dtmObject);
            WriteFaces(writer, dtmObject);

            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        private void WriteBoundary(XmlWriter writer)
        {
            writer.WriteStartElement("SourceData");
            writer.WriteEndElement();
        }

        private void WritePoints(XmlWriter writer, DtmObject dtmObject)
        {
            writer.WriteStartElement("Pnts");

            // Every coordinate is written with three decimals through
            // DoubleHelper.ToStringInvariant.
            Func<double, string> formatDouble = s => DoubleHelper.ToStringInvariant(s, "0.000");

            foreach (KeyValuePair<int, Point3d> v in dtmObject.Vertices)
            {
                writer.WriteStartElement("P");
                // Ids are 1-based: key 0 is written as id 1, and ConvertFromXml subtracts 1 again.
                writer.WriteAttributeString("id", (v.Key + 1).ToString());
                writer.WriteString(formatDouble(v.Value.Y) + " " + formatDouble(v.Value.X) + " " + formatDouble(v.Value.Z));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void WriteFaces(XmlWriter writer, DtmObject dtmObject)
        {
            writer.WriteStartElement("Faces");

            foreach (KeyValuePair<int, TriangleDtm> t in dtmObject.Triangles)
            {
                writer.WriteStartElement("F");
                writer.WriteAttributeString("i", "0");
                // Corner numbers get the same +1 as the point ids, so they match Pnts only when
                // triangle P0..P2 are vertex keys: corners 0 4 7 are written as 1 5 8.
                writer.WriteString((t.Value.P0 + 1) + " " + (t.Value.P1 + 1) + " " + (t.Value.P2 + 1));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        #region ConvertFromXML

        /// <summary>
        /// Reads every Surface into a MementoXmlData and appends each surface's breaklines, as
        /// point lists, to the caller's list. Results are stored only at the end: any exception
        /// shows a message box and leaves MementoXmlDataList empty, while breaklines appended
        /// before the failure stay in the caller's list.
        /// </summary>
        public void ConvertFromXml(string filePath, ref List<List<Point3d>> breaklines)
        {
            MementoXmlDataList = new List<MementoXmlData>();

            MementoXmlData mementoData;
            List<MementoXmlData> mementoDataListTemp = new List<MementoXmlData>();

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched.
                doc.XmlResolver = null;
                doc.Load(filePath);

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                // Element names are matched in whatever namespace the root element has, through
                // the prefix m.
                nsmgr.AddNamespace("m", doc.DocumentElement.NamespaceURI);

                XmlNodeList surfaceNodes = doc.SelectNodes("/m:LandXML/m:Surfaces/m:Surface", nsmgr);

                foreach (XmlNode node in surfaceNodes)
                {
                    mementoData = new MementoXmlData();
                    mementoData.Vertices = new Dictionary<int, Point3d>();
                    mementoData.Triangles = new Dictionary<int, TriangleDtm>();

                    mementoData.Name = node.Attributes["name"].Value;

                    // Triangle keys are assigned 0, 1, 2, ... in file order for each surface.
                    int key = 0;

                    XmlNodeList nodesP = node.SelectNodes(".//m:Definition/m:Pnts/m:P", nsmgr);

                    foreach (XmlNode nodeP in nodesP)
                    {
                        // 1-based ids become 0-based keys; a duplicate id throws and aborts the
                        // whole load.
                        int id = int.Parse(nodeP.Attributes["id"].Value) - 1;
                        string[] coordsString = nodeP.InnerText.Split(' ');
                        double x = DoubleHelper.ParseInvariantDouble(coordsString[0]);
                        double y = DoubleHelper.ParseInvariantDouble(coordsString[1]);
                        double z = DoubleHelper.ParseInvariantDouble(coordsString[2]);

                        // The first value becomes Point3d.Y and the second X, undoing the Y-first
                        // order of WritePoints.
                        mementoData.Vertices.Add(id, new Point3d(y, x, z));
                    }

                    XmlNodeList nodesF = node.SelectNodes(".//m:Definition/m:Faces/m:F", nsmgr);

                    foreach (XmlNode nodeF in nodesF)
                    {
                        string[] pointIds = nodeF.InnerText.Split(' ');
                        int p0 = int.Parse(pointIds[0]) - 1;
                        int p1 = int.Parse(pointIds[1]) - 1;
                        int p2 = int.Parse(pointIds[2]) - 1;

                        // Faces store corner ids minus 1; the coordinates are filled in by the
                        // second pass below.
                        mementoData.Triangles.Add(key, new TriangleDtm(p0, p1, p2));
                        key++;
                    }

                    XmlNodeList nodesBL = node.SelectNodes(".//m:SourceData/m:Breaklines/m:Breakline", nsmgr);

                    foreach (XmlNode breaklineNode in nodesBL)
                    {
                        XmlNode blPointListNode = breaklineNode.SelectSingleNode("m:PntList3D", nsmgr);
                        string[] coordsString = blPointListNode.InnerText.Trim().Split(' ');

                        List<Point3d> blPoints = new List<Point3d>();

                        // Coordinates are read in triples; a count that is not a multiple of 3
                        // throws and aborts the load.
                        for (int i = 0; i < coordsString.Length; i = i + 3)
                        {
                            double y = DoubleHelper.ParseInvariantDouble(coordsString[i]);
                            double x = DoubleHelper.ParseInvariantDouble(coordsString[i + 1]);
                            double z = DoubleHelper.ParseInvariantDouble(coordsString[i + 2]);

                            Point3d point = new Point3d(x, y, z);
                            blPoints.Add(point);
                        }

                        breaklines.Add(blPoints);
                    }

                    mementoDataListTemp.Add(mementoData);
                }

                // Runs after all surfaces are parsed. A face corner with no matching point throws
                // KeyNotFoundException, which also aborts the load.
                foreach (MementoXmlData mementoData0 in mementoDataListTemp)
                {
                    foreach (KeyValuePair<int, TriangleDtm> tri in mementoData0.Triangles)
                    {
                        tri.Value.Point0 = mementoData0.Vertices[tri.Value.P0];
                        tri.Value.Point1 = mementoData0.Vertices[tri.Value.P1];
                        tri.Value.Point2 = mementoData0.Vertices[tri.Value.P2];
                    }
                }


                MementoXmlDataList.AddRange(mementoDataListTemp);
            }
            catch
            {
                MessageBox.Show("Unable to load LandXML.", "", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion
    }
}
