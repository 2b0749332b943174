using System;
using System.Linq;
using System.Windows.Forms;
using CadPlugin.Inventories.DataDrawers.Drawers;

namespace CadPlugin.Inventories.View.SelectDrawingOptionsTypes
{
    /// <summary>
    /// The options dialog shown before an inventory is drawn: view, pipe lines, colours, damages,
    /// text scale and the renovation (Sanierung) switches. OK returns the options, cancel null.
    /// </summary>
    class MainForm : Form
    {
        /// <summary>
        /// Items are the enum names; Value parses the selected one back, so they must stay exact
        /// names.
        /// </summary>
        private readonly ComboBox view = Combo("Darstellung", Enum.GetNames(typeof(DrawView)));
        private readonly ComboBox lines = Combo("Rohrlinien", Enum.GetNames(typeof(AdditionalPipeLinetype)));
        private readonly ComboBox colors = Combo("Farben", Enum.GetNames(typeof(ObjectColors)));
        private readonly ComboBox damages = Combo("Schäden", Enum.GetNames(typeof(DrawDamage)));
        private readonly ComboBox damageDisplay = Combo("Schadensanzeige", Enum.GetNames(typeof(DamageDescriptionDisplayType)));
        /// <summary>
        /// Scale names start with '_'; it is shown trimmed and added back on parse, e.g. "_500"
        /// shows as "500".
        /// </summary>
        private readonly ComboBox scale = Combo("Maßstab", Enum.GetNames(typeof(Scale)).Select(x => x.TrimStart('_')).ToArray());
        private readonly CheckBox singleLine = new CheckBox { Text = "Mittellinie", Checked = true, AutoSize = true };
        private readonly CheckBox continuous = new CheckBox { Text = "Nur durchgezogene Linien", AutoSize = true };
        private readonly CheckBox highest = new CheckBox { Text = "Objekt mit höchster Schadensklasse", AutoSize = true };
        private readonly CheckBox sanierung = new CheckBox { Text = "Nur Sanierung", AutoSize = true };
        private readonly CheckBox concept = new CheckBox { Text = "Sanierungskonzept", AutoSize = true };
        private readonly CheckBox procedures = new CheckBox { Text = "Sanierungsverfahren", AutoSize = true };

        private MainForm(bool drawGeometry, bool drawDamages, bool drawOrder)
        {
            Text = "Zeichenoptionen";
            Width = 420;
            Height = 460;
            scale.SelectedItem = "500";
            // Renovation switches only make sense when an order (Auftrag) is drawn.
            sanierung.Enabled = concept.Enabled = procedures.Enabled = drawOrder;
            // Damage controls apply when damages or an order are drawn.
            damages.Enabled = damageDisplay.Enabled = highest.Enabled = drawDamages || drawOrder;

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            foreach (var c in new ComboBox[] { view, lines, colors, damages, damageDisplay, scale })
            {
                // The caption comes from the combo box Name, which Combo sets.
                panel.Controls.Add(new Label { Text = c.Name, AutoSize = true });
                panel.Controls.Add(c);
            }
            panel.Controls.AddRange(new Control[] { singleLine, continuous, highest, sanierung, concept, procedures });
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            panel.Controls.Add(ok);
            panel.Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(panel);
        }

        /// <summary> Asks for the drawing options; null when the user cancels. </summary>
        public static SelectedDrawingOptions Show(bool drawGeometry, bool drawDamages, bool drawOrder)
        {
            using (var form = new MainForm(drawGeometry, drawDamages, drawOrder))
            {
                // Disabled controls still deliver their values, which are the defaults unless
                // changed.
                if (form.ShowDialog() != DialogResult.OK)
                    return null;
                return new SelectedDrawingOptions
                {
                    DrawType = Value<DrawView>(form.view),
                    DrawSingleLine = form.singleLine.Checked,
                    DrawAdditionalLines = Value<AdditionalPipeLinetype>(form.lines),
                    ColorOfObjects = Value<ObjectColors>(form.colors),
                    UseOnlyContinuousLinetype = form.continuous.Checked,
                    DrawDamageSource = Value<DrawDamage>(form.damages),
                    DrawObjectWithHighestDamageClass = form.highest.Checked,
                    DamageDisplayType = Value<DamageDescriptionDisplayType>(form.damageDisplay),
                    TextScale = (Scale)Enum.Parse(typeof(Scale), "_" + form.scale.SelectedItem),
                    DrawOnlySanierung = form.sanierung.Checked,
                    DrawSanierungConcept = form.concept.Checked,
                    DrawSanierungProcedures = form.procedures.Checked,
                };
            }
        }

        private static T Value<T>(ComboBox c) => (T)Enum.Parse(typeof(T), (string)c.SelectedItem);

        private static ComboBox Combo(string name, string[] items)
        {
            // DropDownList allows no free text, so the selected item is always one of the given
            // names.
            var c = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
            c.Items.AddRange(items);
            // The first name is the default, which keeps SelectedItem from being null when Value
            // parses it.
            c.SelectedIndex = 0;
            return c;
        }
    }
}
