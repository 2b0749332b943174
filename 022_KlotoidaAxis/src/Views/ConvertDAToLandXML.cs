/*
 * Dialog that converts a pair of D40 and D21 files into LandXML by running the external converter
 * on a background task. The user picks both files through file dialogs, and each pick calls
 * checkEnabled, which enables the directory buttons for paths that exist and sets canExport. The
 * canExport flag gates both the Convert button and its click handler. Convert clears the message
 * list and exportFolder, runs the conversion off the UI thread, and then lists the created files
 * or the error; on success it stores the export directory and calls checkEnabled again. The form
 * is disabled and shows a wait cursor for the whole conversion.
 */
using FileConverter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Klotoida.Axis.Views
{
    public partial class ConvertDAToLandXML : Form
    {
        /// <summary>
        /// Paths chosen in the file dialogs; they stay null until a file is picked and accepted.
        /// </summary>
        string selectedD21;
        string selectedD40;
        /// <summary>
        /// Set only after a successful conversion, and cleared at the start of each conversion.
        /// </summary>
        string exportFolder;
        /// <summary>
        /// Recomputed by checkEnabled, and true only when both source files exist.
        /// </summary>
        bool canExport = false;


        public ConvertDAToLandXML()
        {

            InitializeComponent();
            // Convert and the source directory buttons stay disabled until checkEnabled finds
            // existing files.
            buttonConvertLandXML.Enabled = false;
            buttonOpenD21Dir.Enabled = false;
            buttonOpenD40Dir.Enabled = false;
            // These captions replace the texts set in InitializeComponent, so they must run after
            // it.
            buttonSelectD21.Text = "Wähle D21";
            buttonSelectD40.Text = "Wähle D40";
            buttonOpenD21Dir.Text = "Vezeichnis";
            buttonOpenD40Dir.Text = "Vezeichnis";
            buttonOpenExportDir.Text = "Export Vezeichnis";
            buttonClose.Text = "Schliessen";
          
        }

        private void buttonOpenD40Dir_Click(object sender, EventArgs e) {
            // Opens Explorer on the folder that contains the chosen D40 file; the quotes keep a
            // path with spaces as one argument.
            System.Diagnostics.Process.Start(
            "explorer.exe", "/open,  \"" + Path.GetDirectoryName(selectedD40) + "\"");
        }

        private void buttonOpend21Dir_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(
            "explorer.exe", "/open,  \"" + Path.GetDirectoryName(selectedD21) + "\"");
        }

        private void buttonOpenExportDir_Click(object sender, EventArgs e)
        {
            // Opens the folder reported by the last successful conversion.
            System.Diagnostics.Process.Start(
            "explorer.exe", "/open,  \"" + exportFolder + "\"");
        }



        private async void buttonConvertLandXML_Click(object sender, EventArgs e)
        {
            // Returns without converting unless checkEnabled last found both source files.
            if (!canExport) return;

            // D40 is the main source and D21 is passed as the secondary file; LandXML is the only
            // export type requested.
            ConversionParameters res = new ConversionParameters() {
                SourceType = FileType.DA40,
                ExportTypes = new List<FileType>() { FileType.LandXML },
                DrawAxisPolyline = checkBoxDrawAxes.Checked,
                FullFilePath = selectedD40,
                SecondaryFilePath = selectedD21,
            };

           
           
            try
            {
                // Disabling the whole form blocks a second click or a file change while the
                // awaited conversion runs; finally restores the form even if Convert throws.
                this.Enabled = false;
                this.Cursor = Cursors.WaitCursor;
                await Convert(res);
            }
            finally 
            {
                this.Enabled = true;
                this.Cursor = Cursors.Default;

            }

        }

        private void checkEnabled()
        {

            // A path counts only if it is set and the file still exists on disk at the time of the
            // check.
            bool d21PathValid = selectedD21 != null &&  File.Exists(selectedD21);
            bool d40PathValid = selectedD40 != null && File.Exists(selectedD40);
            bool exportPathValid = exportFolder != null && Directory.Exists(exportFolder);

            buttonOpenD21Dir.Enabled = d21PathValid;
            buttonOpenD40Dir.Enabled = d40PathValid;
            buttonOpenExportDir.Enabled = exportPathValid;



            // Exporting needs both source files; the export folder only controls its own button.
            canExport =  d21PathValid &  d40PathValid ;

            buttonConvertLandXML.Enabled = canExport;
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private async Task Convert(ConversionParameters parameters)
        {
            // Clears the results of any earlier run before starting a new one.
            listBoxInfo.Items.Clear();
            exportFolder = null;
            Action<string> addMsg = (s) => listBoxInfo.Items.Add(s);
            try
            {
                // The converter runs on a thread-pool thread so the UI stays responsive; the code
                // after the await resumes on the UI thread, where the list box can be updated.
                var result = await Task.Run(() => (new FileConverter.MyCommands()).Convert(parameters));
                if (result.Success)
                {
                    exportFolder = result.ExportDirectory;
                    // Refreshes the buttons now that exportFolder points at the new output
                    // directory.
                    checkEnabled();
                    addMsg("File '" + Path.GetFileName(parameters.FullFilePath) + "' converted successfully!");
                    addMsg("Export dir: '" + result.ExportDirectory + "'");
                    addMsg("Created files:");
                    // Lists the file name of each export file of each axis in the result, indented
                    // by a tab.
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
                // Any exception from the converter is written to the list with its message and
                // stack trace instead of escaping the async void handler.
                addMsg("Error while converting!");
                addMsg(e.Message);
                addMsg(e.StackTrace);
                MessageBox.Show("Conversion error!", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonSelectD21_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            // One filter entry accepts the .021, .d21 and .21 extensions.
            openFileDialog1.Filter = "021 format files (*.021)|*.021;*.d21;*.21";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {

                // Cancelling the dialog leaves the earlier selection and the button states
                // unchanged.
                selectedD21 = openFileDialog1.FileName;
                textBoxFileD21Path.Text = selectedD21;
                checkEnabled();
            }
        }

        private void buttonSelectD40_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            // One filter entry accepts the .040, .d40 and .40 extensions.
            openFileDialog1.Filter = "040 format files (*.040)|*.040;*.d40;*.40";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {

                selectedD40 = openFileDialog1.FileName;
                textBoxFileD40Path.Text = selectedD40;
                checkEnabled();
            }
        }
    }
}
