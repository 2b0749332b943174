using System;
using System.Windows.Forms;

namespace Inventory.View.ShaftInspectionStatus
{
    public interface IShaftStatusView
    {
        event Action NextElements;
        event Action Cancel;
        event Action SelectPhoto;
        /// <summary> The shaft shown: name, type and subtype; "done/total". </summary>
        string Name { get; set; }
        string Type { get; set; }
        string Subtype { get; set; }
        string Remaining { get; set; }
        DateTimePicker Date { get; }
        ErrorProvider ErrorProviderDate { get; }
        string Comment { get; set; }
        /// <summary> Keep the comment for the next shaft. </summary>
        bool SaveComment { get; }
        string PhotoFileName { get; set; }
        /// <summary>
        /// Form's own Visible property fulfils this member.
        /// </summary>
        bool Visible { get; set; }
    }

    /// <summary> One shaft after another: date, comment and photo of its inspection status. </summary>
    public class ShaftStatusView : Form, IShaftStatusView
    {
        readonly Label labelName = new Label { AutoSize = true };
        readonly Label labelType = new Label { AutoSize = true };
        readonly Label labelSubtype = new Label { AutoSize = true };
        readonly Label labelRemaining = new Label { AutoSize = true };
        readonly TextBox textComment = new TextBox { Width = 250 };
        readonly CheckBox checkSaveComment = new CheckBox { Text = "Kommentar behalten", AutoSize = true };
        /// <summary>
        /// Read-only, so the photo is set through PhotoFileName, presumably after the Foto button.
        /// </summary>
        readonly TextBox textPhoto = new TextBox { Width = 250, ReadOnly = true };

        public event Action NextElements;
        public event Action Cancel;
        public event Action SelectPhoto;

        public DateTimePicker Date { get; } = new DateTimePicker { Width = 250 };
        public ErrorProvider ErrorProviderDate { get; } = new ErrorProvider();

        /// <summary>
        /// Explicit, because Form already has a Name property. Through the interface, Name is the
        /// label's text, while the form's own Name is left alone.
        /// </summary>
        string IShaftStatusView.Name { get => labelName.Text; set => labelName.Text = value; }
        public string Type { get => labelType.Text; set => labelType.Text = value; }
        public string Subtype { get => labelSubtype.Text; set => labelSubtype.Text = value; }
        public string Remaining { get => labelRemaining.Text; set => labelRemaining.Text = value; }
        public string Comment { get => textComment.Text; set => textComment.Text = value; }
        public bool SaveComment => checkSaveComment.Checked;
        public string PhotoFileName { get => textPhoto.Text; set => textPhoto.Text = value; }

        public ShaftStatusView()
        {
            Text = "Schachtinspektion";
            Width = 420;
            Height = 330;
            // None of the buttons has a DialogResult. They only raise events, and the handlers
            // decide whether the form closes.
            var next = new Button { Text = "Weiter", AutoSize = true };
            var cancel = new Button { Text = "Abbrechen", AutoSize = true };
            var photo = new Button { Text = "Foto...", AutoSize = true };
            next.Click += (_, __) => NextElements?.Invoke();
            cancel.Click += (_, __) => Cancel?.Invoke();
            photo.Click += (_, __) => SelectPhoto?.Invoke();
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            // Each call adds a label and a control, which make one row of the two columns. An
            // empty label text keeps later controls in the second column.
            void row(string text, Control c)
            {
                table.Controls.Add(new Label { Text = text, AutoSize = true });
                table.Controls.Add(c);
            }
            row("Objekt", labelName);
            row("Typ", labelType);
            row("Untertyp", labelSubtype);
            row("Datum", Date);
            row("Kommentar", textComment);
            row("", checkSaveComment);
            row("Foto", textPhoto);
            row("", photo);
            row("", labelRemaining);
            // Next and cancel go as a pair into the last row.
            table.Controls.Add(next);
            table.Controls.Add(cancel);
            Controls.Add(table);
        }
    }
}
