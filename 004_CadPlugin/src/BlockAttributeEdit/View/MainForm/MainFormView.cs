using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.BlockAttributeEdit.Data;

namespace CadPlugin.BlockAttributeEdit.View.MainForm
{
    /// <summary>The picked block: its reference, name and attributes (Data.Manager fills it).</summary>
    public class BlockData
    {
        public ObjectId BlockInstanceId { get; set; }
        public string BlockName { get; set; }
        public List<AttributeData> Data { get; set; }
    }

    /// <summary>One attribute of the picked block: its tag and text.</summary>
    public class AttributeData
    {
        public AttributeData(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string Text { get; set; }
    }

    /// <summary>
    /// The attribute editor of 123Attr2: the first block is picked as it opens, "Block wählen" hides the
    /// form while another is picked in the drawing; it lists its attributes, each text editable, offering the values entered before for
    /// that tag (AttributeGroupCollection); "OK" writes them to the block and closes.
    /// </summary>
    public class MainFormView : Form
    {
        readonly Data.Manager manager;
        readonly Label blockName = new Label { Dock = DockStyle.Top };
        readonly TableLayoutPanel attributes = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
        BlockData block;

        public MainFormView(Data.Manager manager)
        {
            this.manager = manager;
            Text = "Attribute bearbeiten";
            Width = 400;
            Height = 400;
            StartPosition = FormStartPosition.CenterScreen;
            var select = new Button { Text = "Block wählen", Dock = DockStyle.Top };
            select.Click += SelectBlock;
            var apply = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var close = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(attributes);
            Controls.Add(blockName);
            Controls.Add(select);
            Controls.Add(apply);
            Controls.Add(close);
            AcceptButton = apply;
            CancelButton = close;
        }

        /// <summary>The first block is picked as the editor opens.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Pick();
        }

        void SelectBlock(object sender, EventArgs e)
        {
            Hide();
            Pick();
            Show();
        }

        void Pick()
        {
            block = manager.GetBlock();
            attributes.Controls.Clear();
            blockName.Text = block.BlockName;
            foreach (var a in block.Data)
            {
                var text = new TextBox { Text = a.Text, Tag = a, Dock = DockStyle.Fill, AutoCompleteMode = AutoCompleteMode.SuggestAppend, AutoCompleteSource = AutoCompleteSource.CustomSource };
                text.AutoCompleteCustomSource.AddRange(AttributeGroupCollection.Instance.GetAttributeGroup(a.Name).ToArray());
                attributes.Controls.Add(new Label { Text = a.Name });
                attributes.Controls.Add(text);
            }
        }

        /// <summary>Closed with OK: the texts are written to the block.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
                Apply();
            base.OnFormClosing(e);
        }

        void Apply()
        {
            if (block == null)
                return;
            foreach (var text in attributes.Controls.OfType<TextBox>())
            {
                var a = (AttributeData)text.Tag;
                a.Text = text.Text;
                AttributeGroupCollection.Instance.UpdateFromAttributeGroup(a.Name, a.Text);
            }
            manager.ApplyChanges(block);
        }
    }
}
