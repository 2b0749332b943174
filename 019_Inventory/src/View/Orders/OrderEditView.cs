using System.Drawing;
using System.Windows.Forms;

namespace Inventory.View.Orders
{
    /// <summary>
    /// The order editor: the order (Auftrag) and, for its objects, the measure's location data
    /// (Lagedaten) and material values (Materialkennwerte), one text box per facade field.
    /// </summary>
    class OrderEditView : Form
    {
        public Label Objects { get; } = new Label { AutoSize = true };

        /// <summary>
        /// Each box is named after its property.
        /// </summary>
        public TextBox Auftragsbezeichnung { get; } = Box(nameof(Auftragsbezeichnung));
        public TextBox Auftragsnummer { get; } = Box(nameof(Auftragsnummer));
        public TextBox Auftragskennung { get; } = Box(nameof(Auftragskennung));
        public DateTimePicker Auftragsdatum { get; } = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 220 };
        public TextBox Auftragsart { get; } = Box(nameof(Auftragsart));
        public TextBox Auftragnehmer { get; } = Box(nameof(Auftragnehmer));
        public TextBox Bauueberwachung { get; } = Box(nameof(Bauueberwachung));
        public TextBox Qualitaetsueberwachung { get; } = Box(nameof(Qualitaetsueberwachung));
        public TextBox Objektbetreuung { get; } = Box(nameof(Objektbetreuung));

        public TextBox StationierungAnfang { get; } = Box(nameof(StationierungAnfang));
        public TextBox StationierungEnde { get; } = Box(nameof(StationierungEnde));
        public TextBox Dokumentationsrichtung { get; } = Box(nameof(Dokumentationsrichtung));
        public TextBox PositionVon { get; } = Box(nameof(PositionVon));
        public TextBox PositionBis { get; } = Box(nameof(PositionBis));
        public TextBox Kommentar { get; } = Box(nameof(Kommentar));

        public TextBox MaterialPrimaer { get; } = Box(nameof(MaterialPrimaer));
        public TextBox MaterialVerbund1 { get; } = Box(nameof(MaterialVerbund1));
        public TextBox MaterialVerbund2 { get; } = Box(nameof(MaterialVerbund2));

        public OrderEditView()
        {
            Text = "Auftrag";
            Size = new Size(440, 720);
            StartPosition = FormStartPosition.CenterParent;
            // No RowCount is set, so controls fill two per row in the order they are added. Each
            // Row call puts its label and box on one line. Objects, the group headings and the
            // buttons span both columns.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            table.Controls.Add(Objects);
            table.SetColumnSpan(Objects, 2);
            Group(table, "Auftrag");
            Row(table, "Auftragsbezeichnung", Auftragsbezeichnung);
            Row(table, "Auftragsnummer", Auftragsnummer);
            Row(table, "Auftragskennung", Auftragskennung);
            Row(table, "Auftragsdatum", Auftragsdatum);
            Row(table, "Auftragsart", Auftragsart);
            Row(table, "Auftragnehmer", Auftragnehmer);
            Row(table, "Bauüberwachung", Bauueberwachung);
            Row(table, "Qualitätsüberwachung", Qualitaetsueberwachung);
            Row(table, "Objektbetreuung", Objektbetreuung);
            Group(table, "Lagedaten");
            Row(table, "Stationierung Anfang", StationierungAnfang);
            Row(table, "Stationierung Ende", StationierungEnde);
            Row(table, "Dokumentationsrichtung", Dokumentationsrichtung);
            Row(table, "Position von", PositionVon);
            Row(table, "Position bis", PositionBis);
            Row(table, "Kommentar", Kommentar);
            Group(table, "Materialkennwerte");
            Row(table, "Material primär", MaterialPrimaer);
            Row(table, "Material Verbund 1", MaterialVerbund1);
            Row(table, "Material Verbund 2", MaterialVerbund2);

            // OK carries DialogResult.OK, so it closes the form without a handler. The controller
            // reads the boxes after ShowDialog returns.
            var ok = new Button { Text = "OK", AutoSize = true, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Abbrechen", AutoSize = true, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            table.Controls.Add(buttons);
            table.SetColumnSpan(buttons, 2);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        static TextBox Box(string name) => new TextBox { Name = name, Width = 220 };

        static void Group(TableLayoutPanel table, string text)
        {
            // The heading uses a bold variant of the default font.
            var label = new Label { Text = text, AutoSize = true, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
            table.Controls.Add(label);
            table.SetColumnSpan(label, 2);
        }

        static void Row(TableLayoutPanel table, string text, Control box)
        {
            // Anchored only to the left, the label is centred vertically beside its box.
            table.Controls.Add(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(box);
        }
    }
}
