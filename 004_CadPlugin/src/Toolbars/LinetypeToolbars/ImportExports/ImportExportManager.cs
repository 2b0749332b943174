/*
 * Lets the user pick an XML file to export or import linetype data, using a save or open dialog
 * and an ExportImportManager set to the LinetypeToolbar root element and the SingleLinetypeData
 * type. Export writes nothing if the dialog is cancelled. Import returns null when the dialog is
 * cancelled, when the file's root element does not match, or when the file is not valid XML; in
 * that last case it also shows an error message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CadPlugin.LinetypeToolbars;
using CadPlugin.Toolbars.ToolbarExportImportSettings;
using System;

namespace CadPlugin.Toolbars.LinetypeToolbars.ImportExports
{
    internal class ImportExportManager
    {
        private static string XMLGlobalRootName = "LinetypeToolbar";

        public static void Export(List<SingleLinetypeData> data)
        {
            SaveFileDialog fd = new SaveFileDialog();
            fd.OverwritePrompt = true;
            fd.Filter = "XML files (*.xml)|*.xml| All files (*.*)|*.*";
            fd.FileName = "LängentoolbarMaske.xml";

            if (fd.ShowDialog() == DialogResult.OK)
            {
                string rootName = XMLGlobalRootName;
                var exportManager = new ExportImportManager(rootName, new List<Type> { typeof(SingleLinetypeData) });
                exportManager.SaveData(data, fd.FileName);
            }
        }

        public static List<SingleLinetypeData> Import()
        {
            OpenFileDialog fd = new OpenFileDialog();
            fd.CheckFileExists = true;
            fd.Filter = "XML files (*.xml)|*.xml| All files (*.*)|*.*";

            List<SingleLinetypeData> importedData = null;

            if (fd.ShowDialog() == DialogResult.OK)
            {
                string rootName = XMLGlobalRootName;
                var exportManager = new ExportImportManager(rootName, new List<Type> { typeof(SingleLinetypeData) });
                try
                {
                    var newData = exportManager.LoadData(fd.FileName);
                    // An item that no serializer matched comes back as null and stays in the list
                    // as a null entry.
                    if (newData != null) importedData = newData.Select(x => (SingleLinetypeData)x).ToList();
                }
                catch (System.Xml.XmlException e)
                {
                    // Only XmlException is caught here; other failures from LoadData reach the
                    // caller.
                    System.Diagnostics.Debug.WriteLine("Invalid linetype file!" + e.Message);
                    MessageBox.Show("Invalid file format!", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
            }

            return importedData;
        }
    }
}
