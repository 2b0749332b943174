/*
 * Saves and loads the list of hatch toolbar entries as XML through ExportImportManager, after a
 * file dialog. Both directions use the same root name and a type list containing only
 * SingleHatchData, so a saved file can be read back. Export does nothing when the dialog is
 * cancelled. Import returns null on cancel, when LoadData returns null, or after an XmlException
 * has been shown to the user. Other exceptions reach the caller.
 */
using System.Collections.Generic;
using CadPlugin.HatchToolbars;
using CadPlugin.Toolbars.ToolbarExportImportSettings;

namespace CadPlugin.Toolbars.HatchToolbars.ImportExports
{
    using System.Linq;
    using System.Xml;
    using System.Diagnostics;
    using System.Windows.Forms;

    class ImportExportManager
    {
        /// <summary>
        /// Must stay the same for export and import, since both build their manager with it.
        /// </summary>
        private static string XMLGlobalRootName = "HatchToolbar";


        public static void Export( List<SingleHatchData> data )
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.Filter = "XML files (*.xml)|*.xml| All files (*.*)|*.*";
            saveFileDialog.FileName = "Flächentoolbar" + "Maske.xml";

            if ( saveFileDialog.ShowDialog() == DialogResult.OK )
            {
                string AttributHeaderName = XMLGlobalRootName;
                // The type list tells the manager which class the saved entries are.
                ExportImportManager exportImportManager = new ExportImportManager( AttributHeaderName, new List<System.Type>() { typeof( SingleHatchData ) } );
                exportImportManager.SaveData( data, saveFileDialog.FileName );
            }
        }


        public static List<SingleHatchData> Import()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.Filter = "XML files (*.xml)|*.xml| All files (*.*)|*.*";

            // Remains null when the dialog is cancelled or nothing is loaded.
            List<SingleHatchData> singleLineTypeList = null;

            if ( openFileDialog.ShowDialog() == DialogResult.OK )
            {
                string AttributHeaderName = XMLGlobalRootName;
                ExportImportManager exportImportManager = new ExportImportManager( AttributHeaderName, new List<System.Type>() { typeof( SingleHatchData ) } );
                try
                {
                    List<object> list = exportImportManager.LoadData( openFileDialog.FileName );
                    if ( list != null )
                        singleLineTypeList = list.Select( x => (SingleHatchData)x ).ToList();
                }
                catch ( XmlException ex )
                {
                    Debug.WriteLine( "Invalid linetype file!" );
                    MessageBox.Show( "Invalid file format!" + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                    return null;
                }
            }

            return singleLineTypeList;
        }
    }
}
