using System.Windows.Forms;
using DTM.DTM.Save;

namespace DTM.DTM
{
    /// <summary>
    /// ASCII point export of a model: the format (CSV or XYZ), whether columns are padded, then
    /// the file (Speichern asks for it) written by ExportASCII.
    /// </summary>
    public class AsciiExportDialog : OptionsForm
    {
        private readonly DtmObject _dtm;
        private readonly CheckBox _csv;
        private readonly CheckBox _pad;

        public AsciiExportDialog(DtmObject dtm) : base("ASCII Export")
        {
            _dtm = dtm;
            _csv = AddCheckBox("CSV (sonst XYZ)", false);
            _pad = AddCheckBox("Spalten auffüllen", true);
            AddOkCancel();
        }

        protected override bool Apply()
        {
            ExportASCIIParams options = new ExportASCIIParams
            {
                Format = _csv.Checked ? ASCIIExportFormat.CSV : ASCIIExportFormat.XYZ,
                PadColumnsRight = _pad.Checked
            };
            // RestoreDirectory sets the process's current directory back after the dialog closes.
            SaveFileDialog fileDialog = new SaveFileDialog
            {
                Filter = _csv.Checked ? "CSV (*.csv)|*.csv" : "XYZ (*.xyz)|*.xyz",
                RestoreDirectory = true
            };
            // Cancelling the file choice ends without export and without a message.
            if (fileDialog.ShowDialog() != DialogResult.OK)
                return false;
            options.FileName = fileDialog.FileName;
            // The export runs only with a confirmed file name; a failed export shows one message
            // and reports false.
            if (!ExportASCII.Export(options, _dtm))
            {
                MessageBox.Show("Export nicht möglich!");
                return false;
            }
            return true;
        }
    }
}
