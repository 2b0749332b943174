/*
 * Lets the user pick a coordinate text file, shows its raw text, splits it into columns by a
 * fixed-width digit pattern, blank spaces or a custom character, and previews the result before
 * returning a prepared _123ASCIIController through the static LoadFile. LoadFile shows the dialog
 * modally, and its Shown event asks for the file and loads it on the UI thread while a waiting
 * window runs on its own STA thread. Apply validates the divider settings, formats on a worker
 * thread while the shared formattingWaiting window is shown modally, and FormattingFinished fills
 * the preview and closes that window. The static _myASCIIController is the result: a successful OK
 * keeps it, and every other way of closing clears it in FormClosing through the canceled flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.Drawing;
using System.Linq;
using System.IO;


namespace _123ASCII
{
    class FileLoadAndFormatting : Form
    {
        /// <summary>
        /// Starts true, but the constructor calls SetGermanText, which sets it to false, so every
        /// message box in this form picks its German string.
        /// </summary>
        private bool englishText = true;
        /// <summary>
        /// Only a successful OK sets this to false; FormClosing reads it to decide whether the
        /// controller survives the dialog.
        /// </summary>
        private bool canceled = true;

        /// <summary>
        /// Static so LoadFile can still return it after ShowDialog has ended; the Shown handler
        /// replaces it with a new instance each time the dialog opens.
        /// </summary>
        private static _123ASCIIController _myASCIIController = null;
        /// <summary>
        /// Full paths in the same order as the combo box items, so the combo box's SelectedIndex
        /// indexes straight into this list.
        /// </summary>
        private List<String> files;
        /// <summary>
        /// Filled from the selected format file, then replaced by what the decimal point dialog
        /// returns, so the next call to that dialog starts from the last accepted values.
        /// </summary>
        private int[] decimalPlaces;

        /// <summary>
        /// Static, so one waiting window is shared by all instances of this dialog;
        /// performColumnDivision shows it and FormattingFinished closes it.
        /// </summary>
        private static Waiting formattingWaiting = new Waiting();

        private System.ComponentModel.IContainer components = null;

        private TextBox textBoxSourceFile;
        private Button buttonPreview;
        private TextBox textBoxComment;
        private Label labelComment;
        private GroupBox groupBoxDividers;
        private RadioButton radioButtonFormat;
        private TextBox textBoxCustom;
        private RadioButton radioButtonCustom;
        private RadioButton radioButtonBlank;
        private TextBox textBoxFormat;
        private Label labelOriginalFile;
        private Label labelFormattedFile;
        private DataGridView dataGridViewIndexes;
        private Button buttonOk;
        private Button buttonCancel;
        private SplitContainer splitContainer1;
        private RichTextBox richTextBoxColumnsSeparated;
        private Button buttonInsertDecimalPoints;
        private CheckBox checkBoxCreatePointNumbers;
        private TextBox textBoxStartPointNumber;
        private Label labelFormat;
        private ComboBox comboBoxFormatFiles;
        private Label labelStartValue;
        private Panel panel1;


        /// <summary>
        /// ShowDialog blocks until the dialog closes; the result is null when the user cancels, the
        /// load fails or the file is empty, because FormClosing clears the field in those cases.
        /// </summary>
        public static _123ASCIIController LoadFile()
        {
            FileLoadAndFormatting fileLoad = new FileLoadAndFormatting();
            fileLoad.ShowDialog();
            return _myASCIIController;
        }

        public FileLoadAndFormatting()
        {
            InitializeComponent();
            SetGermanText();

            //Look for format files and fill the comboBox
            files = FileHandler.Instance.GetFormatFiles();
            // With no format files, the combo box is disabled and the divider fields keep their
            // designer defaults.
            if (files.Count < 1)
                comboBoxFormatFiles.Enabled = false;
            // Only the part after the last directory separator is shown, e.g. "a/b/c.fmt" appears
            // as "c.fmt".
            foreach (string file in files)
                comboBoxFormatFiles.Items.Add(file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar) + 1));
        }

        private void comboBoxFormatFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = comboBoxFormatFiles.SelectedIndex;
            // SelectedIndex is -1 when nothing is selected, and there is no file to read then.
            if (index < 0) return;

            string comment;
            int divider;
            string parameter;
            FileHandler.Instance.GetFormatFileData(this.files[index], out comment, out divider, out parameter, out decimalPlaces);

            textBoxComment.Text = comment;
            // Code 0 selects the fixed-width format, 1 blank space and 2 a custom character; the
            // parameter is used only for 0 and 2, and any other code leaves the radio buttons
            // unchanged.
            switch (divider)
            {
                case 0:
                    radioButtonFormat.Checked = true;
                    textBoxFormat.Text = parameter;
                    break;
                case 1:
                    radioButtonBlank.Checked = true;
                    break;
                case 2:
                    radioButtonCustom.Checked = true;
                    textBoxCustom.Text = parameter;
                    break;
            }
        }


        /// <summary>
        /// Besides the captions, this sets englishText to false, which switches every later message
        /// to German; SuspendLayout and ResumeLayout make the caption changes lay out as one batch.
        /// </summary>
        private void SetGermanText()
        {
            this.SuspendLayout();
            englishText = false;

            // Labels
            this.Text = "123ASCII Datei Einlesen - Schritt 1";
            this.labelOriginalFile.Text = " Gewählte Datei:";
            this.labelFormattedFile.Text = "Formatierte Datei:";
            this.labelComment.Text = "Kommentarzeichen:";
            this.groupBoxDividers.Text = "Trennzeichen";
            this.radioButtonFormat.Text = "Formatiert:";
            this.radioButtonBlank.Text = "Leerzeichen";
            this.radioButtonCustom.Text = "Benutzerdefiniert (, ; -) :";
            this.buttonPreview.Text = "Zuweisen";
            this.checkBoxCreatePointNumbers.Text = "Punktnummer Generieren";
            this.labelStartValue.Text = "Start-Wert";
            this.buttonOk.Text = "OK";
            this.buttonCancel.Text = "Abbruch";
            this.buttonInsertDecimalPoints.Text = "Dezimal-Punkte Einfügen";

            this.ResumeLayout(false);
            this.PerformLayout();
        }


        /// <summary>
        /// Despite its name this handler is wired to Shown, not Load, so the file dialog opens over
        /// the already visible form.
        /// </summary>
        private void FileLoadAndFormatting_Load(object sender, EventArgs e)
        {
            _myASCIIController = new _123ASCIIController();

            try
            {
                //Datei auswählen
                string file = SelectCoordinateFile();
                string fileText = null;

                // A null path means the file dialog was cancelled; the empty-text check below then
                // closes this dialog as canceled.
                if (file != null)
                {
                    //Datei einlesen
                    Waiting loadingWaiting = new Waiting();
                    loadingWaiting.StartPosition = FormStartPosition.CenterScreen;
                    // The waiting window runs its own message loop on a separate thread, so it
                    // keeps painting while the file is read on this blocked UI thread.
                    Thread t = new Thread(() => 
                    {
                        loadingWaiting.ShowDialog();

                    });
                    // set once the form is up and in its message loop (Shown), where Close is heard
                    ManualResetEvent shown = new ManualResetEvent(false);
                    loadingWaiting.Shown += (o, e1) => shown.Set();
                    // WinForms windows need a single-threaded apartment, and the state must be set
                    // before Start.
                    t.SetApartmentState(ApartmentState.STA);
                    t.Start();

                    try
                    {
                        // Any exception here still runs the finally block that closes the waiting
                        // window, then reaches the outer catch.
                        fileText = _myASCIIController.LoadNewSourceFile(@file);

                        //Zeige einge. Text an
                        textBoxSourceFile.Text = fileText;
                        textBoxSourceFile.Select(0, 0);

                        SetIndexGuide();
                    }
                    finally
                    {
                        // The waiting form belongs to the other thread, so it is closed through
                        // Invoke. This happens only after the text and the index guide are filled,
                        // and once the form is up (a small file is read before that, and the form
                        // shown after the close would stay open); also when that failed, before
                        // the error message (left open, it kept this dialog from closing).
                        shown.WaitOne();
                        loadingWaiting.Invoke(new EventHandler((o,e1) => loadingWaiting.Close()));
                    }
                }

                // An empty file counts like a cancelled selection and closes the dialog with no
                // result.
                if (String.IsNullOrEmpty(fileText))
                { canceled = true; this.Close(); }
            }
            catch (Exception)
            {
                // Any failure while selecting or reading the file ends the dialog with an error
                // and no controller.
                String msg = englishText ? "Error occured with opening the file." : "Probleme beim Öffnen der Datei.";
                MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                canceled = true;
                this.Close();
            }
        }

        private void buttonPreview_Click(object sender, EventArgs e)
        {
            // False means a validation message was shown and nothing was formatted; true returns
            // only after the formatting wait has closed.
            bool success = performColumnDivision();

            if (_myASCIIController != null & success)
            {
                buttonInsertDecimalPoints.Enabled = true;
                SetIndexGuide();
            }
            else
            {
                buttonInsertDecimalPoints.Enabled = false;
                dataGridViewIndexes.Rows.Clear();
            }
        }

        /// <summary>
        /// Builds a two-row grid from the first row that is not a comment: the characters, one
        /// 20-pixel column each, and below them their zero-based positions, so the user can read
        /// off widths for the fixed format. For "12 ab" that gives columns 0 to 4. If no such row
        /// exists, the grid holds one column with a message instead.
        /// </summary>
        private void SetIndexGuide()
        {
            if (_myASCIIController != null)
            {
                dataGridViewIndexes.Rows.Clear();
                dataGridViewIndexes.Columns.Clear();

                // The comment characters are passed trimmed, so this must run again whenever they
                // change, as the Leave handler does.
                string firstValidRow = _myASCIIController.FindFirstValidRow(textBoxComment.Text.Trim());

                if (String.IsNullOrEmpty(firstValidRow))
                {
                    dataGridViewIndexes.Columns.Add(new DataGridViewColumn(new DataGridViewTextBoxCell()));
                    string msg = englishText ? "No valid lines in file!" : "Keine Linien in Datei vorhanden.";
                    dataGridViewIndexes.Rows.Add(msg);
                }
                else
                {
                    for (int i = 0; i < firstValidRow.Length; i++)
                    {
                        DataGridViewTextBoxColumn textColumn = new DataGridViewTextBoxColumn();
                        textColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                        textColumn.Width = 20;
                        dataGridViewIndexes.Columns.Add(textColumn);
                    }

                    List<string> chars = new List<string>();
                    List<string> indexes = new List<string>();

                    for (int i = 0; i < firstValidRow.Length; i++)
                    {
                        chars.Add(firstValidRow.Substring(i, 1));
                        indexes.Add(i.ToString());
                    }

                    dataGridViewIndexes.Rows.Add(chars.ToArray());
                    dataGridViewIndexes.Rows.Add(indexes.ToArray());
                }
            }
            else
                dataGridViewIndexes.Rows.Clear();
        }

        /// <summary>
        /// Trennt Spalten anhand angegebenem Kommentarzeichen
        /// </summary>
        private bool performColumnDivision()
        {
            //Angaben holen
            string divider = "";
            // Stays BlankSpace with an empty divider when neither the Format nor the Custom option
            // is checked.
            ColumnDivider columnDivider = ColumnDivider.BlankSpace;

            if (radioButtonFormat.Checked)
            {
                divider = textBoxFormat.Text.Trim();
                //Format auf nummern prüfen
                foreach (char c in divider)
                    if (c != ' ' && (c < '0' || c > '9'))
                    {
                        String msg = englishText ? "Only numbers are allowed for format!" : "Nur Zahlen im Format erlaubt!";
                        MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                            

                columnDivider = ColumnDivider.CustomFormat;
                if (divider == "")
                {
                    string msg = englishText ? "Please enter format of columns." : "Bitte Spalten definieren.";
                    MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            else if (radioButtonCustom.Checked)
            {
                columnDivider = ColumnDivider.CustomCharacter;
                divider = textBoxCustom.Text.Trim();
                // The custom divider is trimmed first, so a single space becomes empty and is
                // rejected; longer input is not limited to one character here.
                if (divider == "")
                {
                    string msg = englishText ? "Please enter one character." : "Bitte ein Zeichen ändern.";
                    MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

            }

            // Let the heavy work of formatting run in another thread and wait until thread is done
            PatternColumnFormat format = new PatternColumnFormat(columnDivider, divider, textBoxComment.Text.Trim(), false);
            // Formatting runs on a worker thread while formattingWaiting.ShowDialog blocks this thread modally.
            // FormattingFinished closes formattingWaiting to release it.
            Thread t = new Thread(() => 
            {
                _myASCIIController.FormatSourceFile(format);
            });
            // Removing before adding keeps exactly one subscription however often Apply is
            // pressed, so FormattingFinished runs once per formatting.
            _myASCIIController.FormattingFinishedEvent -= this.FormattingFinished;
            _myASCIIController.FormattingFinishedEvent += this.FormattingFinished;
            t.Start();
            // Blocks here until FormattingFinished closes the window, so the method returns only
            // after formatting ends.
            formattingWaiting.ShowDialog();


            return true;
        }

        
        /// <summary>
        /// Zeigt Dialog zur Auswahl einer Datei an.
        /// </summary>
        /// <returns>Der Dateipfad</returns>
        private string SelectCoordinateFile()
        {
            // The last used input file is preselected, and its folder is used as the starting
            // directory.
            string fileName = FileHandler.Instance.GetLastUsedInputFile();
            OpenFileDialog open = new OpenFileDialog();
            open.CheckFileExists = true;
            if (!String.IsNullOrWhiteSpace(fileName))
            {
                open.FileName = fileName;
                open.InitialDirectory = Path.GetDirectoryName(fileName);
            }


            // Returns null when the user cancels the dialog.
            if (open.ShowDialog() == DialogResult.OK)
                return open.FileName;
            else
                return null;
        }

        /// <summary>
        /// Sollte aufgerufen werden, wenn die Thread zur Formatierung beendet ist. Modifiziert die GUI entsprechend.
        /// </summary>
        public void FormattingFinished()
        {
            // Display Result on richTextBox
            // The close below is skipped while formattingWaiting has no handle yet, so this pause gives ShowDialog
            // time to create it.
            Thread.Sleep(200); //wait for a while, or the form is not closed

            // The preview is shown before the waiting window closes: once it is closed, the user
            // can press OK, and a dialog closed before this Invoke has no handle left. It is
            // written on the dialog's thread (text boxes filled on a second thread crash Mono's
            // drawing library now and then).
            richTextBoxColumnsSeparated.Invoke(new EventHandler((o,e) => DisplayFormattedColumns((RichTextBox)o)), richTextBoxColumnsSeparated, null);

            // Created is checked before Invoke, which needs a handle, and again on the UI thread
            // in case the window closed in between.
            if (formattingWaiting.Created)
                formattingWaiting.Invoke(new EventHandler((o, e) => { if(formattingWaiting.Created) formattingWaiting.Close(); }));
        }

        /// <summary>
        /// Formatting Methode, die dieser Form dient.
        /// Zeigt die formatierte Datei an.
        /// </summary>
        public void DisplayFormattedColumns(RichTextBox textBox)
        {
                // position tracks the end of the text so that an empty selection placed there sets
                // the colour the next AppendText uses.
                textBox.Text = "";
                int position = 0;
                //Text anzeigen
                List<List <String>> table = _myASCIIController.GetTable();
                // At most 500 rows are shown; a table of 1200 rows shows rows 0 to 499 followed by
                // "...".
                int end = table.Count > 500 ? 500 : table.Count;
                for (int i = 0; i < end; i++)
                {
                    StringBuilder tmpBuilder = new StringBuilder();
                    // The comment mask runs parallel to the table rows; comment rows are drawn in
                    // green with no separators.
                    bool isComment = _myASCIIController.GetCommentMask()[i];
                    // Each cell of a data row is followed by the separator, e.g. ["1", "2.5"]
                    // becomes "1   |   2.5   |   ".
                    foreach (var s in table[i])
                        tmpBuilder.Append(s + (!isComment ? "   |   " : ""));

                    textBox.SelectionStart = position;
                    textBox.SelectionLength = 0;

                    Console.Write(i + 32);

                    if (isComment)
                    {
                        if (textBox.SelectionColor != Color.Green)
                            textBox.SelectionColor = Color.Green;
                    }
                    else if (textBox.SelectionColor != Color.Black)
                        textBox.SelectionColor = Color.Black;

                    string temp = tmpBuilder.ToString() + "\n";
                    // The length includes the newline, so position stays at the start of the next
                    // row.
                    position += temp.Length;
                    textBox.AppendText(temp);

                    // The ellipsis is added after the last shown row, and only when rows were cut
                    // off.
                    if (i + 1 == end && end < table.Count)
                        textBox.AppendText("...");
                }
        }

        /// <summary>
        /// The start number is checked first, so a bad value blocks OK even if the columns are
        /// already split; numbering is added only when closing succeeds.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (checkBoxCreatePointNumbers.Checked)
            {
                int x;
                if (!int.TryParse(this.textBoxStartPointNumber.Text, out x))
                {
                    String msg = englishText ? "Start point number is invalid!" : "Fehler beim Startpunkt";
                    MessageBox.Show(msg);
                    return;
                }
            }

            // Stays false until Apply has formatted the file, so OK cannot finish with unsplit
            // data.
            if (!_myASCIIController.FileFormatted)
            {
                String msg = englishText ? "Columns are not separated yet!" : "Bitte zunächst Spalten \"Zuweisen\"!";
                MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                if (checkBoxCreatePointNumbers.Checked)
                    _myASCIIController.AddRowNumbering(int.Parse(textBoxStartPointNumber.Text));
                canceled = false;
                Close();
            }
        }

        private void buttonInsertDecimalPoints_Click(object sender, EventArgs e)
        {
            // Columns not separated yet -> nothing to do
            if (!_myASCIIController.FileFormatted)
                return;

            // A null result leaves the stored places, the table and the preview unchanged.
            int[] decimalPoints = DecimalPointInsertion.InsertDecimalPoints(_myASCIIController, decimalPlaces);

            if (decimalPoints != null)
            {
                this.decimalPlaces = decimalPoints;

                // The controller changes the table here, and the preview is redrawn from it right
                // after.
                _myASCIIController.InsertDecimalPoints(decimalPoints);

                // Refresh richTextBox
                DisplayFormattedColumns(richTextBoxColumnsSeparated);
            }
        }

        /// <summary>
        /// Any close other than a successful OK, including the title bar button, leaves canceled
        /// true, so LoadFile returns null.
        /// </summary>
        private void FileLoadAndFormatting_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (canceled)
                _myASCIIController = null;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void splitContainer1_Panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void textBoxComment_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Leaving the comment field rebuilds the index guide, because which row counts as the
        /// first valid one depends on these characters.
        /// </summary>
        private void textBoxComment_Leave(object sender, EventArgs e)
        {
            SetIndexGuide();
        }

        private void checkBoxCreatePointNumbers_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxCreatePointNumbers.Checked)
                textBoxStartPointNumber.Focus();
        }

        /// <summary>
        /// Clicking the format field selects its option, so typing a pattern is enough to use it.
        /// </summary>
        private void textBoxFormat_Click(object sender, EventArgs e)
        {
            radioButtonFormat.Checked = true;
        }

        /// <summary>
        /// Entering the custom field selects the custom option in the same way.
        /// </summary>
        private void textBoxCustom_Enter(object sender, EventArgs e)
        {
            radioButtonCustom.Checked = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Blank space is the preset divider, the decimal point button stays disabled until Apply
        /// succeeds, and the Shown event is wired to FileLoadAndFormatting_Load.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileLoadAndFormatting));
            this.textBoxSourceFile = new TextBox();
            this.buttonPreview = new Button();
            this.textBoxComment = new TextBox();
            this.labelComment = new Label();
            this.groupBoxDividers = new GroupBox();
            this.panel1 = new Panel();
            this.textBoxFormat = new TextBox();
            this.radioButtonFormat = new RadioButton();
            this.radioButtonBlank = new RadioButton();
            this.textBoxCustom = new TextBox();
            this.radioButtonCustom = new RadioButton();
            this.labelOriginalFile = new Label();
            this.labelFormattedFile = new Label();
            this.dataGridViewIndexes = new DataGridView();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.splitContainer1 = new SplitContainer();
            this.labelFormat = new Label();
            this.comboBoxFormatFiles = new ComboBox();
            this.buttonInsertDecimalPoints = new Button();
            this.richTextBoxColumnsSeparated = new RichTextBox();
            this.checkBoxCreatePointNumbers = new CheckBox();
            this.textBoxStartPointNumber = new TextBox();
            this.labelStartValue = new Label();
            this.groupBoxDividers.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewIndexes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxSourceFile
            // 
            this.textBoxSourceFile.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxSourceFile.BackColor = Color.WhiteSmoke;
            this.textBoxSourceFile.Location = new Point(16, 32);
            this.textBoxSourceFile.Multiline = true;
            this.textBoxSourceFile.Name = "textBoxSourceFile";
            this.textBoxSourceFile.ReadOnly = true;
            this.textBoxSourceFile.ScrollBars = ScrollBars.Both;
            this.textBoxSourceFile.Size = new Size(745, 65);
            this.textBoxSourceFile.TabIndex = 0;
            this.textBoxSourceFile.TabStop = false;
            this.textBoxSourceFile.WordWrap = false;
            // 
            // buttonPreview
            // 
            this.buttonPreview.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonPreview.Font = new Font("Microsoft Sans Serif", 10F);
            this.buttonPreview.Location = new Point(391, 165);
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.Size = new Size(112, 48);
            this.buttonPreview.TabIndex = 3;
            this.buttonPreview.Text = "Apply";
            this.buttonPreview.UseVisualStyleBackColor = true;
            this.buttonPreview.Click += new EventHandler(this.buttonPreview_Click);
            // 
            // textBoxComment
            // 
            this.textBoxComment.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.textBoxComment.Location = new Point(231, 132);
            this.textBoxComment.Multiline = true;
            this.textBoxComment.Name = "textBoxComment";
            this.textBoxComment.Size = new Size(59, 20);
            this.textBoxComment.TabIndex = 4;
            this.textBoxComment.TextChanged += new EventHandler(this.textBoxComment_TextChanged);
            this.textBoxComment.Leave += new EventHandler(this.textBoxComment_Leave);
            // 
            // labelComment
            // 
            this.labelComment.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelComment.AutoSize = true;
            this.labelComment.Location = new Point(17, 135);
            this.labelComment.Name = "labelComment";
            this.labelComment.Size = new Size(208, 13);
            this.labelComment.TabIndex = 5;
            this.labelComment.Text = "Comment characters (separate with space)";
            // 
            // groupBoxDividers
            // 
            this.groupBoxDividers.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.groupBoxDividers.BackColor = Color.Transparent;
            this.groupBoxDividers.Controls.Add(this.panel1);
            this.groupBoxDividers.Location = new Point(14, 169);
            this.groupBoxDividers.Name = "groupBoxDividers";
            this.groupBoxDividers.Size = new Size(371, 95);
            this.groupBoxDividers.TabIndex = 6;
            this.groupBoxDividers.TabStop = false;
            this.groupBoxDividers.Text = "Column dividers";
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.WhiteSmoke;
            this.panel1.Controls.Add(this.textBoxFormat);
            this.panel1.Controls.Add(this.radioButtonFormat);
            this.panel1.Controls.Add(this.radioButtonBlank);
            this.panel1.Controls.Add(this.textBoxCustom);
            this.panel1.Controls.Add(this.radioButtonCustom);
            this.panel1.Location = new Point(6, 13);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(359, 76);
            this.panel1.TabIndex = 20;
            // 
            // textBoxFormat
            // 
            this.textBoxFormat.Location = new Point(194, 7);
            this.textBoxFormat.Name = "textBoxFormat";
            this.textBoxFormat.Size = new Size(145, 20);
            this.textBoxFormat.TabIndex = 4;
            this.textBoxFormat.Click += new EventHandler(this.textBoxFormat_Click);
            // 
            // radioButtonFormat
            // 
            this.radioButtonFormat.AutoSize = true;
            this.radioButtonFormat.Location = new Point(8, 6);
            this.radioButtonFormat.Name = "radioButtonFormat";
            this.radioButtonFormat.Size = new Size(57, 17);
            this.radioButtonFormat.TabIndex = 3;
            this.radioButtonFormat.Text = "Format";
            this.radioButtonFormat.UseVisualStyleBackColor = true;
            // 
            // radioButtonBlank
            // 
            this.radioButtonBlank.AutoSize = true;
            this.radioButtonBlank.Checked = true;
            this.radioButtonBlank.Location = new Point(8, 29);
            this.radioButtonBlank.Name = "radioButtonBlank";
            this.radioButtonBlank.Size = new Size(84, 17);
            this.radioButtonBlank.TabIndex = 0;
            this.radioButtonBlank.TabStop = true;
            this.radioButtonBlank.Text = "Blank space";
            this.radioButtonBlank.UseVisualStyleBackColor = true;
            // 
            // textBoxCustom
            // 
            this.textBoxCustom.Location = new Point(194, 51);
            this.textBoxCustom.Name = "textBoxCustom";
            this.textBoxCustom.Size = new Size(36, 20);
            this.textBoxCustom.TabIndex = 2;
            this.textBoxCustom.Text = ",";
            this.textBoxCustom.Enter += new EventHandler(this.textBoxCustom_Enter);
            // 
            // radioButtonCustom
            // 
            this.radioButtonCustom.AutoSize = true;
            this.radioButtonCustom.Location = new Point(8, 52);
            this.radioButtonCustom.Name = "radioButtonCustom";
            this.radioButtonCustom.Size = new Size(108, 17);
            this.radioButtonCustom.TabIndex = 1;
            this.radioButtonCustom.Text = "Custom character";
            this.radioButtonCustom.UseVisualStyleBackColor = true;
            // 
            // labelOriginalFile
            // 
            this.labelOriginalFile.AutoSize = true;
            this.labelOriginalFile.Location = new Point(13, 14);
            this.labelOriginalFile.Name = "labelOriginalFile";
            this.labelOriginalFile.Size = new Size(58, 13);
            this.labelOriginalFile.TabIndex = 7;
            this.labelOriginalFile.Text = "Original file";
            // 
            // labelFormattedFile
            // 
            this.labelFormattedFile.AutoSize = true;
            this.labelFormattedFile.Location = new Point(13, 6);
            this.labelFormattedFile.Name = "labelFormattedFile";
            this.labelFormattedFile.Size = new Size(67, 13);
            this.labelFormattedFile.TabIndex = 8;
            this.labelFormattedFile.Text = "Formated file";
            // 
            // dataGridViewIndexes
            // 
            this.dataGridViewIndexes.AllowUserToAddRows = false;
            this.dataGridViewIndexes.AllowUserToDeleteRows = false;
            this.dataGridViewIndexes.AllowUserToOrderColumns = true;
            this.dataGridViewIndexes.AllowUserToResizeColumns = false;
            this.dataGridViewIndexes.AllowUserToResizeRows = false;
            this.dataGridViewIndexes.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridViewIndexes.BackgroundColor = Color.WhiteSmoke;
            columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeaderStyle.BackColor = SystemColors.Control;
            columnHeaderStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            columnHeaderStyle.ForeColor = SystemColors.WindowText;
            columnHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dataGridViewIndexes.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            this.dataGridViewIndexes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewIndexes.ColumnHeadersVisible = false;
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = SystemColors.Window;
            cellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            cellStyle.ForeColor = SystemColors.ControlText;
            cellStyle.SelectionBackColor = SystemColors.Highlight;
            cellStyle.SelectionForeColor = SystemColors.HighlightText;
            cellStyle.WrapMode = DataGridViewTriState.False;
            this.dataGridViewIndexes.DefaultCellStyle = cellStyle;
            this.dataGridViewIndexes.Location = new Point(12, 287);
            this.dataGridViewIndexes.MultiSelect = false;
            this.dataGridViewIndexes.Name = "dataGridViewIndexes";
            this.dataGridViewIndexes.ReadOnly = true;
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = SystemColors.Control;
            rowHeaderStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dataGridViewIndexes.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.dataGridViewIndexes.RowHeadersVisible = false;
            this.dataGridViewIndexes.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewIndexes.ScrollBars = ScrollBars.Horizontal;
            this.dataGridViewIndexes.SelectionMode = DataGridViewSelectionMode.FullColumnSelect;
            this.dataGridViewIndexes.Size = new Size(745, 61);
            this.dataGridViewIndexes.TabIndex = 9;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.Location = new Point(601, 503);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 10;
            this.buttonOk.Text = "Ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.Location = new Point(682, 503);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 11;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.splitContainer1.BackColor = Color.LightGray;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = SystemColors.ControlLightLight;
            this.splitContainer1.Panel1.Controls.Add(this.labelOriginalFile);
            this.splitContainer1.Panel1.Controls.Add(this.textBoxSourceFile);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = SystemColors.ControlLightLight;
            this.splitContainer1.Panel2.Controls.Add(this.labelFormat);
            this.splitContainer1.Panel2.Controls.Add(this.comboBoxFormatFiles);
            this.splitContainer1.Panel2.Controls.Add(this.buttonInsertDecimalPoints);
            this.splitContainer1.Panel2.Controls.Add(this.richTextBoxColumnsSeparated);
            this.splitContainer1.Panel2.Controls.Add(this.labelFormattedFile);
            this.splitContainer1.Panel2.Controls.Add(this.buttonPreview);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxComment);
            this.splitContainer1.Panel2.Controls.Add(this.dataGridViewIndexes);
            this.splitContainer1.Panel2.Controls.Add(this.labelComment);
            this.splitContainer1.Panel2.Controls.Add(this.groupBoxDividers);
            this.splitContainer1.Panel2.Paint += new PaintEventHandler(this.splitContainer1_Panel2_Paint);
            this.splitContainer1.Size = new Size(771, 502);
            this.splitContainer1.SplitterDistance = 100;
            this.splitContainer1.SplitterWidth = 8;
            this.splitContainer1.TabIndex = 14;
            // 
            // labelFormat
            // 
            this.labelFormat.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelFormat.AutoSize = true;
            this.labelFormat.Location = new Point(343, 135);
            this.labelFormat.Name = "labelFormat";
            this.labelFormat.Size = new Size(42, 13);
            this.labelFormat.TabIndex = 17;
            this.labelFormat.Text = "Format:";
            // 
            // comboBoxFormatFiles
            // 
            this.comboBoxFormatFiles.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.comboBoxFormatFiles.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFormatFiles.FormattingEnabled = true;
            this.comboBoxFormatFiles.Location = new Point(391, 132);
            this.comboBoxFormatFiles.Name = "comboBoxFormatFiles";
            this.comboBoxFormatFiles.Size = new Size(112, 21);
            this.comboBoxFormatFiles.TabIndex = 16;
            this.comboBoxFormatFiles.SelectedIndexChanged += new EventHandler(this.comboBoxFormatFiles_SelectedIndexChanged);
            // 
            // buttonInsertDecimalPoints
            // 
            this.buttonInsertDecimalPoints.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonInsertDecimalPoints.Enabled = false;
            this.buttonInsertDecimalPoints.Location = new Point(391, 233);
            this.buttonInsertDecimalPoints.Name = "buttonInsertDecimalPoints";
            this.buttonInsertDecimalPoints.Size = new Size(112, 31);
            this.buttonInsertDecimalPoints.TabIndex = 14;
            this.buttonInsertDecimalPoints.Text = "Insert decimal points";
            this.buttonInsertDecimalPoints.UseVisualStyleBackColor = true;
            this.buttonInsertDecimalPoints.Click += new EventHandler(this.buttonInsertDecimalPoints_Click);
            // 
            // richTextBoxColumnsSeparated
            // 
            this.richTextBoxColumnsSeparated.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.richTextBoxColumnsSeparated.BackColor = Color.WhiteSmoke;
            this.richTextBoxColumnsSeparated.DetectUrls = false;
            this.richTextBoxColumnsSeparated.Location = new Point(16, 23);
            this.richTextBoxColumnsSeparated.Name = "richTextBoxColumnsSeparated";
            this.richTextBoxColumnsSeparated.ReadOnly = true;
            this.richTextBoxColumnsSeparated.Size = new Size(745, 101);
            this.richTextBoxColumnsSeparated.TabIndex = 13;
            this.richTextBoxColumnsSeparated.Text = "";
            // 
            // checkBoxCreatePointNumbers
            // 
            this.checkBoxCreatePointNumbers.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.checkBoxCreatePointNumbers.AutoSize = true;
            this.checkBoxCreatePointNumbers.Location = new Point(286, 508);
            this.checkBoxCreatePointNumbers.Name = "checkBoxCreatePointNumbers";
            this.checkBoxCreatePointNumbers.Size = new Size(127, 17);
            this.checkBoxCreatePointNumbers.TabIndex = 16;
            this.checkBoxCreatePointNumbers.Text = "Create Point numbers";
            this.checkBoxCreatePointNumbers.UseVisualStyleBackColor = true;
            this.checkBoxCreatePointNumbers.CheckedChanged += new EventHandler(this.checkBoxCreatePointNumbers_CheckedChanged);
            // 
            // textBoxStartPointNumber
            // 
            this.textBoxStartPointNumber.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.textBoxStartPointNumber.Location = new Point(497, 506);
            this.textBoxStartPointNumber.Name = "textBoxStartPointNumber";
            this.textBoxStartPointNumber.Size = new Size(42, 20);
            this.textBoxStartPointNumber.TabIndex = 17;
            this.textBoxStartPointNumber.Text = "1";
            // 
            // labelStartValue
            // 
            this.labelStartValue.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.labelStartValue.AutoSize = true;
            this.labelStartValue.Location = new Point(433, 509);
            this.labelStartValue.Name = "labelStartValue";
            this.labelStartValue.Size = new Size(58, 13);
            this.labelStartValue.TabIndex = 18;
            this.labelStartValue.Text = "Start value";
            // 
            // FileLoadAndFormatting
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ControlLightLight;
            this.ClientSize = new Size(769, 535);
            this.Controls.Add(this.labelStartValue);
            this.Controls.Add(this.textBoxStartPointNumber);
            this.Controls.Add(this.checkBoxCreatePointNumbers);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new Size(774, 463);
            this.Name = "FileLoadAndFormatting";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "123ASCII - File selection and formatting";
            this.FormClosing += new FormClosingEventHandler(this.FileLoadAndFormatting_FormClosing);
            this.Shown += new EventHandler(this.FileLoadAndFormatting_Load);
            this.groupBoxDividers.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewIndexes)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
