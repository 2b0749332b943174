/*
 * Saves and loads column groups in one XML file, whose path comes from
 * ProjectManager.FileInventaryColumnGroups. The document's first child is the root; it holds
 * Section elements keyed by a Section attribute and an optional Subsection attribute. Each section
 * contains a Selected element naming the current group and Group elements whose Column children
 * carry a Visible attribute and an optional Fixed attribute. Save rewrites only the manager's own
 * section and keeps the rest of the file. Load reads one section into a collection. Both methods
 * log exceptions instead of throwing them.
 */
using System;
using System.Linq;
using System.Xml;


namespace Inventory.Model.ColumnsGroups
{
    /// <summary>
    /// This class loads and saves groups of columns to an XML file.
    /// Section root name is "GroupCollection"
    /// If the file contains invalid XML or does not exist, a new one is created.
    /// </summary>
    class GroupsXML
    {
        public static void Save(ColumnGroupsManager columnsManager)
        {
            try
            {
                var filepath = ProjectManager.FileInventaryColumnGroups;
                // Open the document
                var doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                doc.XmlResolver = null;
                bool ok = true;
                try
                {
                    // A missing file and malformed XML are treated the same way: the document
                    // starts over with a new GroupCollection root.
                    doc.Load(filepath);
                }
                catch
                {
                    ok = false;
                }

                if (!ok)
                {
                    var root = doc.CreateElement("GroupCollection");
                    doc.AppendChild(root);
                }


                // Create the section
                var newSection = doc.CreateElement("Section");
                newSection.SetAttribute("Section", columnsManager.SectionName);
                if (!String.IsNullOrEmpty(columnsManager.SubSectionName))
                    newSection.SetAttribute("Subsection", columnsManager.SubSectionName);
                var elem2 = doc.CreateElement("Selected");
                // Writes an empty string when there is no current group; Load treats an empty
                // Selected as "pick the first group".
                elem2.InnerText = columnsManager.CurrentGroup?.Name ?? "";
                newSection.AppendChild(elem2);

                // Add the Group Elements to the Section
                foreach (var group in columnsManager.ColumnGroups.Groups)
                {
                    var groupElem = CreateSingleGroupXml(group, doc);
                    newSection.AppendChild(groupElem);
                }

                // The Subsection filter is only added when the manager has a subsection, matching
                // the attribute that is only written in that case.
                var subsectionConstraint = (!string.IsNullOrEmpty(columnsManager.SubSectionName)) ? "[@Subsection='" + columnsManager.SubSectionName + "']" : "";
                var oldSection = doc.FirstChild.SelectSingleNode("Section[@Section='" + columnsManager.SectionName + "']" + subsectionConstraint);
                if (oldSection != null) // replace it
                {
                    // Replacing in place keeps the section's position among its siblings.
                    doc.FirstChild.ReplaceChild(newSection, oldSection);
                }
                else // append it
                {
                    doc.FirstChild.AppendChild(newSection);
                }

                //Save and close the document
                doc.Save(filepath);
            }
            catch (Exception ex)
            {
                // Every failure, including a failed write, is only logged, so the caller gets no
                // signal.
                MyLog.MyTraceSource.Error(String.Format("Unable to save groups to xml! {0}", ex));
            }
        }

        private static XmlElement CreateSingleGroupXml(ColumnGroup group, XmlDocument doc)
        {
            //<Group Name="x">
            var node = doc.CreateElement("Group");
            // Example output: <Group Name="x"><Column Visible="True"
            // Fixed="">Col1</Column></Group>.
            node.SetAttribute("Name", group.Name);
            //<Column Visible="false">Column1</Column>
            foreach (var column in group.Columns)
            {
                var colElement = doc.CreateElement("Column");
                // bool.ToString writes "True" or "False", which is why Load compares the value
                // case-insensitively.
                colElement.SetAttribute("Visible", column.Displayed.ToString());
                if (column.IsFixed)
                    colElement.SetAttribute("Fixed", "");
                colElement.InnerText = column.Name;
                node.AppendChild(colElement);
            }

            return node;
        }

        /// <summary>
        /// This method loads ColumnGroups from persistant storage.
        /// </summary>
        public static void Load(ColumnGroupCollection collection, string section, string subsection = null)
        {
            try
            {
                var filepath = ProjectManager.FileInventaryColumnGroups;
                var doc = new XmlDocument();
                // No resolver, as in Save.
                doc.XmlResolver = null;
                bool ok = true;
                try
                {
                    doc.Load(filepath);
                }
                catch
                {
                    ok = false;
                }
                // When the file cannot be loaded, the collection is left untouched and the manager
                // creates its default group.
                if (ok)
                {
                    var subsectionConstraint = (!string.IsNullOrEmpty(subsection)) ? "[@Subsection='" + subsection + "']" : "";
                    var sectionNode = doc.FirstChild.SelectSingleNode("Section[@Section='" + section + "']" + subsectionConstraint);
                    if (sectionNode != null)
                    {
                        var groups = sectionNode.SelectNodes("Group");
                        foreach (XmlNode group in groups)
                        {
                            var newGroup = CreateSingleGroup(group);
                            // Group is already loaded from this point
                            if (collection.IsNameAvailable(newGroup.Name) == false)
                                collection.RemoveGroup(newGroup.Name);
                            // AddGroup throws if InitializeDefaulOrder has not run; the outer
                            // catch logs it.
                            collection.AddGroup(newGroup);
                        }
                        // The saved selection is restored only if it names a loaded group;
                        // otherwise the first group is used. A section with no Group elements
                        // makes First throw, and the collection stays empty.
                        var currentSelected = sectionNode.SelectSingleNode("Selected")?.InnerText;
                        if (!String.IsNullOrEmpty(currentSelected) && collection.IsNameAvailable(currentSelected) == false)
                            collection.SetCurrentGroup(currentSelected);
                        else
                            collection.SetCurrentGroup(collection.Groups.First().Name);
                    }
                }
            }
            catch (Exception ex)
            {
                // Groups added before a failure stay in the collection.
                MyLog.MyTraceSource.Error(String.Format("Unable to load column groups from XML! Using default columns. {0}", ex));
            }
        }

        private static ColumnGroup CreateSingleGroup(XmlNode group)
        {
            var resultGroup = new ColumnGroup();
            // GetNamedItem returns null for a missing attribute, so a Group without a Name, or a
            // Column without a Visible attribute, throws and ends the whole load in the outer
            // catch.
            resultGroup.Name = group.Attributes.GetNamedItem("Name").InnerText;
            var columns = group.SelectNodes("Column");

            var columnsAll = new System.Collections.Generic.List<string>();
            var columnsVisible = new System.Collections.Generic.List<string>();
            var fixedColumns = new System.Collections.Generic.List<string>();
            foreach (XmlNode column in columns)
            {
                columnsAll.Add(column.InnerText);
                // Matches "True" from Save as well as "true"; any other value counts as hidden.
                if (column.Attributes.GetNamedItem("Visible").InnerText.Equals("true", StringComparison.InvariantCultureIgnoreCase) == true)
                    columnsVisible.Add(column.InnerText);
                if (column.Attributes.GetNamedItem("Fixed") != null)
                    fixedColumns.Add(column.InnerText);
            }

            // Initialize keeps the file's column order and marks all columns shown; the next two
            // calls then set the visible and fixed flags from the collected names.
            resultGroup.Initialize(columnsAll);
            resultGroup.SetVisibleColumn(columnsVisible);
            resultGroup.SetFixedColumn(fixedColumns);

            return resultGroup;
        }
    }
}
