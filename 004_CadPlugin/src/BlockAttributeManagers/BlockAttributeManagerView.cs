using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace CadPlugin.BlockAttributeManagers
{
	/// <summary>
	/// The dialog of 123Battman: the blocks are selected as it opens; the attributes of the first
	/// selected block are listed top to bottom, each with its visibility (check box named by its tag),
	/// its place in the order (<c>index&lt;TAG&gt;</c>, 1 = top) and a new text (<c>content&lt;TAG&gt;</c>,
	/// empty keeps the text). "Alle Blöcke dieses Namens" applies them to every reference of the
	/// block instead of the selected ones. BlockAttributesManagerController applies <see cref="data"/> on OK.
	/// </summary>
	class BlockAttributeManagerView : Form
	{
		/// <summary>What the dialog hands to the controller.</summary>
		public class Data
		{
			/// <summary>One attribute tag's settings.</summary>
			public class AttributeSettings
			{
				public bool Visible;
				/// <summary>Slot in the new order, 0 = top.</summary>
				public int Index;
				/// <summary>New text; empty keeps the attribute's text.</summary>
				public string Content = "";

				public string AdjustAttributeContent(string text) => Content == "" ? text : Content;
			}

			/// <summary>The selected references of <see cref="BlockName"/>.</summary>
			public List<ObjectId> selectedBlocks = new List<ObjectId>();
			public bool ApplyToAll;
			public string BlockName = "";
			public bool HasDataChanged;
			public Dictionary<string, AttributeSettings> AttributeData = new Dictionary<string, AttributeSettings>();
		}

		public Data data = new Data();
		readonly CheckBox applyToAll = new CheckBox { Text = "Alle Blöcke dieses Namens", Dock = DockStyle.Top };
		readonly List<(string tag, CheckBox visible, TextBox index, TextBox content)> rows = new List<(string, CheckBox, TextBox, TextBox)>();

		public BlockAttributeManagerView(Document doc)
		{
			Text = "Blockattribute verwalten";
			Width = 450;
			Height = 400;
			StartPosition = FormStartPosition.CenterScreen;
			Select(doc);

			var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 5, AutoScroll = true };
			foreach (var (tag, visible, index, content) in rows)
			{
				table.Controls.Add(visible);
				table.Controls.Add(new Label { Text = "Position", AutoSize = true });
				table.Controls.Add(index);
				table.Controls.Add(new Label { Text = "Text", AutoSize = true });
				table.Controls.Add(content);
			}
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			var cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			Controls.Add(table);
			Controls.Add(new Label { Text = data.BlockName, Dock = DockStyle.Top });
			Controls.Add(applyToAll);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// Block references are selected; the first one's name is the block, its attributes (top
		/// first) make the rows.
		/// </summary>
		void Select(Document doc)
		{
			var filter = new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, "INSERT") });
			var res = doc.Editor.GetSelection(new PromptSelectionOptions { MessageForAdding = "Blöcke wählen" }, filter);
			if (res.Status != PromptStatus.OK)
				return;
			using (var tr = doc.Database.TransactionManager.StartTransaction())
			{
				foreach (var id in res.Value.GetObjectIds())
				{
					var br = (BlockReference)tr.GetObject(id, OpenMode.ForRead);
					if (data.selectedBlocks.Count == 0)
					{
						data.BlockName = br.Name;
						var atts = br.AttributeCollection.Cast<ObjectId>()
							.Select(a => (AttributeReference)tr.GetObject(a, OpenMode.ForRead))
							.OrderByDescending(a => a.Position.Y).ToArray();
						for (int i = 0; i < atts.Length; i++)
						{
							var tag = atts[i].Tag;
							rows.Add((tag,
								new CheckBox { Text = tag, Checked = !atts[i].Invisible, Tag = !atts[i].Invisible, AutoSize = true },
								new TextBox { Name = "index" + tag, Text = (i + 1).ToString(), Width = 40 },
								new TextBox { Name = "content" + tag, Width = 150 }));
						}
					}
					if (br.Name == data.BlockName)
						data.selectedBlocks.Add(id);
				}
				tr.Commit();
			}
		}

		/// <summary>Nothing selected: nothing to manage.</summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (data.selectedBlocks.Count == 0)
				DialogResult = DialogResult.Cancel;
		}

		/// <summary>Closed with OK: the rows go to <see cref="data"/>.</summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				data.ApplyToAll = applyToAll.Checked;
				for (int i = 0; i < rows.Count; i++)
				{
					var (tag, visible, index, content) = rows[i];
					var settings = new Data.AttributeSettings { Visible = visible.Checked, Index = int.Parse(index.Text) - 1, Content = content.Text };
					data.HasDataChanged |= settings.Visible != (bool)visible.Tag || settings.Content != "";
					data.AttributeData[tag] = settings;
				}
			}
			base.OnFormClosing(e);
		}
	}
}
