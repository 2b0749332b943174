using Inventory.Positions.Definitions;

using MyLog;
using MyUtilities;

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Inventory.Positions
{
    /// <summary>
    /// Exception thrown when the positions xml is not valid.
    /// </summary>
    public class PositionsXmlException : MyExceptions.Exception
    {
        /// <summary>
        /// No inner exception is passed; callers catch this type to show and log the message.
        /// </summary>
        public PositionsXmlException(string msg) : base(msg, null)
        {
        }
    }

    /// <summary>
    /// Loads positions manager structure and data from an xml.
    /// </summary>
    public class ImportXml
    {
        /// <summary>
        /// Load from file directly.
        /// </summary>
        /// <param name="fileName">Path of file to load</param>
        /// <returns>created manager instance</returns>
        public static PositionsManager LoadFromFile(string fileName)
        {
            // Only XML parse errors and PositionsXmlException are caught and turned into a null
            // result; other exceptions, such as a missing file or a missing required child node,
            // reach the caller.
            MyTraceSource.Information("Loading positions file " + fileName);

            XmlDocument doc = new XmlDocument();
            // On a caught error the user sees a message box and null is returned, so callers must
            // handle null.
            try
            {
                // first load the document
                doc.Load(fileName);
                // execute a popuplation from xml
                PositionsManager manager = LoadXmlData(doc);

                MyTraceSource.Information("Successfully loaded positions from file.");
                return manager;
            }
            catch (Exception ex) when (ex is XmlException || ex is PositionsXmlException)
            {
                // Shows the full exception text, stack trace included, to the user.
                MessageBox.Show(ex.ToString());
                MyTraceSource.Warning("Failed to load Positions xml file <" + fileName + ">. " + ex.Message);
                // we mus tcatch and return null if xml load had any error
                return null;
            }
          
        }

        /// <summary>
        /// Load from xml string directly
        /// </summary>
        /// <param name="xmlData">Xml data.</param>
        /// <returns>created manager instance</returns>
        public static PositionsManager LoadFromString(string xmlData)
        {
            // Same handling as LoadFromFile: parse or structure errors give a message box and a
            // null result.
            MyTraceSource.Information("Loading positions data from xml string");
            XmlDocument doc = new XmlDocument();
            try
            {
                // first load the document
                doc.LoadXml(xmlData);
                // execute a popuplation from xml
                return LoadXmlData(doc);
            }

            catch (Exception ex) when (ex is XmlException || ex is PositionsXmlException)
            {
                MessageBox.Show(ex.ToString());
                MyTraceSource.Warning("Attempted to load Positions xml from string. " + ex.Message);
                // we mus tcatch and return null if xml load had any error
                return null;
            }
        }


        /// <summary>
        /// Verifies thaz it loads the valid xml data. 
        /// </summary>
        /// <param name="doc">Document to be loaded.</param>
        /// <returns></returns>
        public static PositionsManager LoadXmlData(XmlDocument doc)
        {
            // The root must be welbebex and contain Positions; otherwise nothing is read.
            PositionsManager positionsManager = new PositionsManager();
            // verify that the loaded xml is a positions xml
            if ( doc.DocumentElement.Name != "welbebex" ||
                doc.SelectSingleNode("welbebex/Positions") == null
            )
                throw new PositionsXmlException("Not a positions xml file.");

            XmlNode node;
            node = doc.DocumentElement.SelectSingleNode("Positions/ServiceInfo");
            // Optional text fields become an empty string when missing, never null.
            positionsManager.ServiceInfo = node?.InnerText ?? "";

            // The date must match dd.MM.yyyy exactly, for example "05.03.2021"; otherwise it is
            // ignored and ProjectDate keeps its default of the load time.
            node = doc.DocumentElement.SelectSingleNode("Positions/ProjectDate");
            // check if we have a date and assign it in the project properties
            if ( 
                !String.IsNullOrEmpty(node?.InnerText) &&
                DateTime.TryParseExact(
                    node.InnerText,
                    "dd.MM.yyyy",
                    CultureInfo.CurrentCulture,
                    DateTimeStyles.None,
                    out DateTime date
                )
            )
                positionsManager.ProjectDate = date;
                   
            node = doc.DocumentElement.SelectSingleNode("Positions/ProjectName");
            // Currency below becomes empty when missing, replacing the EUR default.
            positionsManager.ProjectName = node?.InnerText ?? "";

            node = doc.DocumentElement.SelectSingleNode("Positions/PurchaserName");
            positionsManager.PurchaserName = node?.InnerText ?? "";

            node = doc.DocumentElement.SelectSingleNode("Positions/CompanyName");
            positionsManager.CompanyName = node?.InnerText ?? "";

            node = doc.DocumentElement.SelectSingleNode("Positions/Currency");
            positionsManager.Currency = node?.InnerText ?? "";

            node = doc.DocumentElement.SelectSingleNode("Positions/ProjectDescription");
            positionsManager.ProjectDescription = node?.InnerText ?? "";

            // Get all not-ordered elements from xml structure
            XmlNodeList nodeSegments = doc.DocumentElement.SelectNodes("Positions/Elements/Segment");
            // iterate thorugh the starting nodes (first level segments)
            foreach (XmlNode segment in nodeSegments)
            {
                // A top-level Segment needs a Children element; a PositionData leaf or an element
                // with neither is rejected here.
                Segment loaded = (ImportXml.ReadRecursive(segment, null));
                if (!(loaded is SegmentNode))
                    throw new NotSupportedException("Start segment can't be position data!");

                // create a start node, and the recursively call the subtree
                // if function returns a node not of system.segmentation.segment, we have a problem ob data!!! otherwise known an ddebugged problem
                positionsManager.AddSegment((SegmentNode)loaded);
            }


            /* GROUPS loading*/


            node = doc.DocumentElement.SelectSingleNode("Positions/PositionGroups");

            // Groups are optional; a group with a missing or empty Name is skipped along with its
            // positions.
            if (node != null)
            {
                // iteratte groups
                XmlNodeList groupNodes = node.SelectNodes("Group");
                if (groupNodes != null)
                {
                    // for earch group
                    foreach (XmlNode groupNode in groupNodes)
                    {
                        // read name of group
                        XmlNode nodeName = groupNode.SelectSingleNode("Name");
                        if (nodeName == null || String.IsNullOrEmpty(nodeName.InnerText))
                            continue;
                        PositionGroup group = new PositionGroup(nodeName.InnerText);

                        // read all positions of group
                        XmlNodeList positionNodes = groupNode.SelectNodes("Positions/id");
                        if (positionNodes != null)
                        {
                            // for earch group
                            foreach (XmlNode positionNode in positionNodes)
                            {
                                // Empty ids are skipped, so a group may end up with no positions
                                // and is still added.
                                if (String.IsNullOrEmpty(positionNode.InnerText))
                                    continue;

                                group.AddPositions(positionNode.InnerText);
                            }
                        }

                        positionsManager.Groups.Add(group);
                    }
                }

            }




            return positionsManager;
        }

        /// <summary>
        /// recursively read positions xml file.
        /// This function works for loading xml data and also subtrees.
        /// </summary>
        /// <param name="node">Current xml node.</param>
        /// <param name="parent">Parent segment - for adding child data</param>
        /// <returns>Created segment instance.</returns>
        public static Segment ReadRecursive(XmlNode node, SegmentNode parent)
        {
            // read the segment common data - Id, Title
            string id = node.SelectSingleNode("Id").InnerText;
            // Id and Title are required; a missing element throws NullReferenceException, which
            // the loaders do not catch.
            string title = node.SelectSingleNode("Title").InnerText;
            string description = node.SelectSingleNode("Description")?.InnerText ?? "";
            

            // Stays null when the element has neither Children nor PositionData.
            Segment result = null;

            // the xml elements divide into 2 types - one has children and other has the position data
            // if we have children (nested subtree) we create a node type 
            XmlNode children = node.SelectSingleNode("Children");
            XmlNode positionData = node.SelectSingleNode("PositionData");
            // Children is checked before PositionData, so an element having both is read as a node
            // and its PositionData is ignored.
            if (children != null)
            {
                // children canot be directly assigned to output variable
                // because compiler will decline conversion to wrong type
                // if data is right it is easy to convert to the base class type (even without cast)
                // so first cast the direct result, and then assign to output
                SegmentNode s = new SegmentNode(id, parent) { Title = title, Description = description };
                // LevelIndex is parent level plus one; top-level nodes get level 0 from
                // AddSegment.
                result = s;
                // level index is correctly set at end recursion (on population of AddSegment method)
                if (parent != null)
                    s.LevelIndex = parent.LevelIndex + 1;

                // we have to do it like this, a explained in node comment
                XmlNodeList nodes = children.SelectNodes("Segment") ;
                foreach (XmlNode segment in nodes)
                {
                    // A child lacking both Children and PositionData comes back null and is still
                    // passed to AddChild.
                    Segment loaded = ReadRecursive(segment, s);
                    s.AddChild(loaded);
                }
            }
            else if (positionData != null)
            {
                // Position data takes its description from PositionData/Description, not the
                // segment-level Description read above.
                SegmentData r = new SegmentData(id, parent) { Title = title };
                r.Parent = parent;
                result = r;
                if (parent != null)
                    result.LevelIndex = parent.LevelIndex + 1;

                r.Description = positionData.SelectSingleNode("Description").InnerText;

                
                // Numbers are parsed with the invariant culture, for example "12.5"; a value that
                // fails to parse leaves the property at its default.
                if (DoubleHelper.TryParseDoubleInvariant(
                    positionData.SelectSingleNode("Quantity").InnerText, out double value
                ))
                    r.Quantity = value;

                // Unit, Description and TotalTax with its percent attribute are required; a
                // missing one throws NullReferenceException.
                r.UnitOfMeasurement = positionData.SelectSingleNode("Unit").InnerText;

                if (DoubleHelper.TryParseDoubleInvariant(
                    positionData.SelectSingleNode("UnitPrice").InnerText, out value
                ))
                    r.UnitPrice = value;

                XmlNode tax = positionData.SelectSingleNode("TotalTax");
                if (DoubleHelper.TryParseDoubleInvariant(tax.Attributes.GetNamedItem("percent").InnerText, out value))
                    r.VatPercent = value;

            }
            
            // return the node
            return result;
        }
    }
}
