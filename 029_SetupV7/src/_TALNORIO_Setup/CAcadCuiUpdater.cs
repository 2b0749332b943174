/*
 * Changes a CUI XML file and keeps a backup: Run moves the original to a numbered backup name,
 * loads that backup, adds entries and saves the result under the original name. The partial menu
 * reference goes under CommonItems; for each Workspace, a pull-down goes under WSPopRoot and four
 * toolbars under WSToolbarRoot, each built by the Insert methods and stamped with a Revision
 * child. Any exception copies the backup back over the original name and gives false.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.IO;

namespace _TALNORIO_Setup
    {
    /// <summary>
    /// Adds the TALNORIO partial menu file, one workspace pull-down and four floating toolbars to an
    /// AutoCAD .cui file. Each entry is checked for first, so a second run adds no second copy of
    /// these entries. Each run still leaves another numbered backup.
    /// </summary>
    class CAcadCuiUpdater
    {
        /// <summary>
        /// Stamped as revision 16.2.1 on every WSPop and WSToolbar element this class adds.
        /// </summary>
        private const int DEFAULT_MAJOR_VERSION = 16;
        private const int DEFAULT_MINOR_VERSION = 2;
        private const int DEFAULT_USER_VERSION = 1;

        private XmlDocument _pXml;
        /// <summary>
        /// Full path of the partial menu file in the given support folder; it is written and
        /// compared in lower case.
        /// </summary>
        private string _str123cadCuiPath;

        public CAcadCuiUpdater(string str123cadSupportPath)
        {
            _pXml = new XmlDocument();
            _str123cadCuiPath = str123cadSupportPath + "\\talnorio.cui";
        }

        /// <summary>
        /// Workspaces are numbered by position, so index 0 gets pull-down UID WSPU_1231 and
        /// toolbars WSTU_1231 to WSTU_1234, and index 1 gets WSPU_1232 and WSTU_1235 to WSTU_1238,
        /// keeping the UIDs distinct across workspaces.
        /// </summary>
        public bool Run(string strFilename)
        {
            string strNewFilename = null;
            try
            {
                // The original is moved away before loading, so it exists only as the backup until
                // Save or the catch writes the original name again.
                strNewFilename = RenameOriginalFile(strFilename);

                _pXml.Load(strNewFilename);

                // A file without this path gets no partial menu entry, but its workspaces are
                // still processed.
                XmlNode pRootNode = _pXml.SelectSingleNode("CustSection/Header/CommonConfiguration/CommonItems");

                if (pRootNode != null)
                {
                    InsertPartialMenuFile(pRootNode);
                }

                XmlNodeList pNodeList = _pXml.SelectNodes("CustSection/Header/WorkspaceRoot/Workspace");

                int iWs = 0;

                foreach (XmlNode pNode in pNodeList)
                {
                    XmlNode pPopRoot = pNode.SelectSingleNode("WSPopRoot");
                    if (pPopRoot != null)
                    {
                        InsertWSPop(pPopRoot,
                                    "ID_Mn123cad",
                                    "WSPU_123" + (iWs + 1).ToString());
                    }


                    XmlNode pToolbarRoot = pNode.SelectSingleNode("WSToolbarRoot");
                    if (pToolbarRoot != null)
                    {
                        // The four toolbars float at x 70, stacked 50 apart from y 120 to 270.
                        InsertWSToolbar(pToolbarRoot,
                                        "ID_Tb123general",
                                        "WSTU_123" + (iWs * 4 + 1).ToString(),
                                        70,
                                         120);
                        InsertWSToolbar(pToolbarRoot,
                                        "ID_Tb123site",
                                        "WSTU_123" + (iWs * 4 + 2).ToString(),
                                        70,
                                        170);
                        InsertWSToolbar(pToolbarRoot,
                                        "ID_Tb123axis",
                                        "WSTU_123" + (iWs * 4 + 3).ToString(),
                                        70,
                                        220);
                        InsertWSToolbar(pToolbarRoot,
                                        "ID_Tb123sect",
                                        "WSTU_123" + (iWs * 4 + 4).ToString(),
                                        70,
                                        270);
                    }

                    iWs++;
                }
        
                _pXml.Save(strFilename);
            }
            catch
            {
                // Null when the move itself failed; the original then still sits under its own
                // name, so nothing is restored.
                if (strNewFilename != null)
                {
                    try { File.Copy(strNewFilename, strFilename, true); } catch { }
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Picks the first free name of the form &lt;base&gt;.NNNN&lt;ext&gt;; with acad.0000.CUI
        /// already present, acad.CUI moves to acad.0001.CUI. The "#0000" format pads to four
        /// digits, and numbers above 9999 simply grow longer.
        /// </summary>
        private string RenameOriginalFile(string strFilename)
        {
            int iCount = 0;

            string strBasename = Path.GetDirectoryName(strFilename) + "\\" + Path.GetFileNameWithoutExtension(strFilename);
            string strExtension = Path.GetExtension(strFilename);

            string strNewFilename;
            while (true)
            {
                strNewFilename = strBasename + "." + iCount.ToString("#0000") + strExtension;
                if (!File.Exists(strNewFilename))
                    break;

                iCount++;
            }

            File.Move(strFilename, strNewFilename);

            return strNewFilename;
        }

        private void InsertPartialMenuFile(XmlNode pRootNode)
        {
            // A match needs the exact lower-case text, so an entry that differs only in case does
            // not count as present.
            foreach (XmlNode pExisting in pRootNode.SelectNodes("./PartialMenuFile"))
            {
                if (pExisting.InnerText == _str123cadCuiPath.ToLower())
                    return;
            }

            XmlNode pNode = _pXml.CreateNode(XmlNodeType.Element, "PartialMenuFile", "");
            pNode.InnerText = _str123cadCuiPath.ToLower();

            pRootNode.AppendChild(pNode);
        }

        private void InsertWSPop(XmlNode pRootNode,
                                 string strPUID,
                                 string strUID)
        {
            // Only one TALNORIO pull-down per workspace; this check ignores pUID.
            if (pRootNode.SelectSingleNode("./WSPop[@MenuGroup='TALNORIO']") != null)
                return;

            XmlNode pNode = _pXml.CreateNode(XmlNodeType.Element, "WSPop", "");

            XmlAttribute pAttr = _pXml.CreateAttribute("MenuGroup");
            pAttr.Value = "TALNORIO";
            pNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("pUID");
            pAttr.Value = strPUID;
            pNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("Display");
            pAttr.Value = "1";
            pNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("UID");
            pAttr.Value = strUID;
            pNode.Attributes.Append(pAttr);

            AddRevision(pNode);

            pRootNode.AppendChild(pNode);
        }

        private void InsertWSToolbar(XmlNode pRootNode,
                                     string strPUID,
                                     string strUID,
                                     int iX,
                                     int iY)
        {
            // The check includes pUID, so each of the four toolbars is tested on its own, and one
            // missing toolbar is added without duplicating the others.
            if (pRootNode.SelectSingleNode("./WSToolbar[@MenuGroup='TALNORIO' and @pUID='" + strPUID + "']") != null)
                return;

            XmlNode pNode = _pXml.CreateNode(XmlNodeType.Element, "WSToolbar", "");

            XmlAttribute pAttr = _pXml.CreateAttribute("MenuGroup");
            pAttr.Value = "TALNORIO";
            pNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("pUID");
            pAttr.Value = strPUID;
            pNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("Display");
            pAttr.Value = "1";
            pNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("ToolbarOrient");
            pAttr.Value = "floating";
            pNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("xval");
            pAttr.Value = iX.ToString();
            pNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("yval");
            pAttr.Value = iY.ToString();
            pNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("rows");
            pAttr.Value = "1";
            pNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("dockrow");
            pAttr.Value = "1";
            pNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("dockcolumn");
            pAttr.Value = "1";
            pNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("UID");
            pAttr.Value = strUID;
            pNode.Attributes.Append(pAttr);

            AddRevision(pNode);

            pRootNode.AppendChild(pNode);
        }

        /// <summary>
        /// Appends a Revision child carrying the three version numbers as attributes.
        /// </summary>
        private void AddRevision(XmlNode pNode,
                                 int iMajorVersion,
                                 int iMinorVersion,
                                 int iUserVersion)
        {
            XmlNode pRevNode = _pXml.CreateNode(XmlNodeType.Element, "Revision", "");

            XmlAttribute pAttr = _pXml.CreateAttribute("MajorVersion");
            pAttr.Value = iMajorVersion.ToString();
            pRevNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("MinorVersion");
            pAttr.Value = iMinorVersion.ToString();
            pRevNode.Attributes.Append(pAttr);

            pAttr = _pXml.CreateAttribute("UserVersion");
            pAttr.Value = iUserVersion.ToString();
            pRevNode.Attributes.Append(pAttr);

            pNode.AppendChild(pRevNode);
        }

        private void AddRevision(XmlNode pNode)
        {
            AddRevision(pNode, DEFAULT_MAJOR_VERSION, DEFAULT_MINOR_VERSION, DEFAULT_USER_VERSION);
        }
    }

}
