/*
 * Dialog that converts one LandXML file into D40 files, D21 files or both, as chosen by two check
 * boxes, through the external converter running on a background task. Selecting a file, toggling
 * either check box and finishing a conversion all call checkEnabled. It enables Convert only when
 * the file exists and at least one export type is checked, and it enables each directory button
 * when its path exists. Convert clears the message list and exportFolder, awaits the conversion,
 * and on success records the export directory and lists the created files. The form stays disabled
 * with a wait cursor while the conversion runs.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

using FileConverter;

namespace Klotoida.Axis.Views
{
    public partial class ConvertLandXMLDialog : Form
    {
        /// <summary>
        /// Path picked in the file dialog; it stays null until a file is accepted.
        /// </summary>
        string selectedLandXML;
        /// <summary>
        /// Output directory of the last successful conversion; it is null before the first run and
        /// after a failed one.
        /// </summary>
        string exportFolder;

        public ConvertLandXMLDialog()
        {
            InitializeComponent();
            // All action buttons start disabled; checkEnabled turns them on once the paths they
            // need exist.
            buttonConvertLandXML.Enabled = false;
            buttonOpenExportDir.Enabled = false;
            buttonOpenSourceDir.Enabled = false;
            buttonSelectFile.Text = "Wähle LandXML";
            buttonConvertLandXML.Text = "Convert";
            checkBoxDrawAxes.Text = "Zeichne Achse";
            buttonOpenExportDir.Text = "Export Verzeichnis";
            buttonClose.Text = "Schliessen";
        }

        private void checkEnabled()
        {
            // --- source file must exist
            bool filePathValid = selectedLandXML != null && File.Exists(selectedLandXML);
            // The export button depends only on the folder still existing, not on the result of
            // the last run.
            bool folderPathValid = exportFolder != null && Directory.Exists(exportFolder);

            bool convertEnabled = true;
            if (!filePathValid) convertEnabled = false;
            // With neither format checked there is nothing to produce, so Convert stays off.
            if (!checkBoxExport21.Checked && !checkBoxExport40.Checked)
                convertEnabled = false;

            buttonConvertLandXML.Enabled = convertEnabled;

            // --- Open-Export-Directory: active when the export directory exists
            bool convertResultsAvailable = folderPathValid;
            buttonOpenExportDir.Enabled = convertResultsAvailable;

            // --- Show-in-directory-button of source: active when file exists
            buttonOpenSourceDir.Enabled = filePathValid;
        }

        private void buttonSelectFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "XML format files (*.xml)|*.xml";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {

                selectedLandXML = openFileDialog1.FileName;
                textBoxFilePath.Text = selectedLandXML;
                checkEnabled();
            }
        }

        private async void buttonConvertLandXML_Click(object sender, EventArgs e)
        {

            ConversionParameters parameters = new ConversionParameters();
            parameters.DrawAxisPolyline = checkBoxDrawAxes.Checked;
            // Diagnostics drawing is always off when converting from this dialog.
            parameters.DrawDiagnostics = false;
            parameters.SourceType = FileType.LandXML;
            parameters.FullFilePath = selectedLandXML;
            // ExportTypes is added to directly, so it relies on ConversionParameters creating the
            // list; D40 is added before D21.
            if (checkBoxExport40.Checked)
                parameters.ExportTypes.Add(FileType.DA40);
            if (checkBoxExport21.Checked)
                parameters.ExportTypes.Add(FileType.DA21);


            // Disabling the form prevents a second click or a change of options while the
            // conversion runs.
            this.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                await Convert(parameters);
            }
            finally 
            {
                this.Enabled = true;
                    this.Cursor = Cursors.Default;
            }
            // Runs after the form is re-enabled, so the export button reflects the folder set by
            // Convert, or turns off after a failed run that cleared it.
            checkEnabled();
        }


        private void buttonOpenFolder_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(
              "explorer.exe", "/open,  \"" + exportFolder + "\"");
        }


        private async Task Convert(ConversionParameters parameters)
        {
            listBoxInfo.Items.Clear();
            exportFolder = null;
            Action<string> addMsg = (s) => listBoxInfo.Items.Add(s);
            try
            {
                // The conversion runs on a thread-pool thread; the code after the await updates
                // the list box back on the UI thread.
                var result = await Task.Run(() => (new FileConverter.MyCommands()).Convert(parameters));
                if (result.Success)
                {
                    exportFolder = result.ExportDirectory;
                    addMsg("File '" + Path.GetFileName(parameters.FullFilePath) + "' converted successfully!");
                    addMsg("Export dir: '" + result.ExportDirectory + "'");
                    addMsg("Created files:");
                    foreach (var axis in result.Axes)
                    {
                        foreach (var file in axis.ExportFiles)
                        {
                            addMsg("\t" + Path.GetFileName(file.ExportFilePath));
                        }
                    }

                    MessageBox.Show("Konvertierung erfolgreich", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    addMsg("Not converted!");
                    MessageBox.Show("Conversion not successful", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception e)
            {
                // Exceptions are reported in the list and a message box instead of leaving the
                // async void click handler.
                addMsg("Error while converting!");
                addMsg(e.Message);
                addMsg(e.StackTrace);
                MessageBox.Show("Conversion error!", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Either check box changing can switch Convert on or off.
        /// </summary>
        private void checkBoxExport40_CheckedChanged(object sender, EventArgs e)
        {
            checkEnabled();
        }

        private void checkBoxExport21_CheckedChanged(object sender, EventArgs e)
        {
            checkEnabled();
        }

        private void buttonOpenSourceDir_Click(object sender, EventArgs e)
        {
            // The /select argument opens Explorer with the source file highlighted, whereas /open
            // is used for the export folder.
            System.Diagnostics.Process.Start(
            "explorer.exe", "/select,  \"" + this.selectedLandXML + "\"");
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
