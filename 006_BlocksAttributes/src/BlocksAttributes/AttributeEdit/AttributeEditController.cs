using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using BlocksAttributes.C123Blocks;

namespace BlocksAttributes.AttributeEdit
{
    /// <summary>
    /// Attribute size (004 "123AttSize"): sets one text height on every attribute of the selected
    /// inserts and rebuilds the labels of those that have one.
    /// </summary>
    public static class AttributeEditController
    {
        public static void AttributeEdit(Document doc, Database db, Editor ed)
        {
            // Only inserts can be selected, so the cast to BlockReference holds.
            var filter = new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, "INSERT") });
            var selection = ed.GetSelection(filter);
            if (selection.Status != PromptStatus.OK)
            {
                ed.WriteMessage(BlockCommands.CanceledMessage);
                return;
            }

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var data = new TransactionData(tr, doc, db);
                var inserts = selection.Value.GetObjectIds()
                    .Select(id => (BlockReference)tr.GetObject(id, OpenMode.ForRead))
                    .ToList();
                var attributes = new List<AttributeReference>();
                foreach (var br in inserts)
                    foreach (ObjectId id in br.AttributeCollection)
                        attributes.Add((AttributeReference)tr.GetObject(id, OpenMode.ForWrite));

                if (attributes.Count == 0)
                {
                    ed.WriteMessage("\nKeine Attribute gewählt.\n");
                    // Returning without Commit disposes the transaction, which aborts it, so
                    // nothing is changed.
                    return;
                }

                // The first attribute's height is offered as default.
                var options = new PromptDoubleOptions("\nNeue Texthöhe der Attribute:");
                // Zero and negative heights are refused at the prompt.
                options.AllowNegative = false;
                options.AllowZero = false;
                options.DefaultValue = attributes[0].Height;
                options.UseDefaultValue = true;
                var height = ed.GetDouble(options);
                if (height.Status != PromptStatus.OK)
                {
                    ed.WriteMessage(BlockCommands.CanceledMessage);
                    return;
                }

                try
                {
                    // The plugin's object-modified handling is off during these edits. The finally
                    // block turns it back on even if an edit throws.
                    AttributePlugin.ObjectModifiedEvent_Disable();
                    foreach (var attribute in attributes)
                        attribute.Height = height.Value;

                    // Frames, backgrounds and leaders follow the new text extents.
                    foreach (var br in inserts)
                    {
                        // Inserts that are not such blocks only get the new height.
                        if (!C123Block.DoesBlockExist(data, br))
                            continue;
                        // Runs after the heights are set, so the refresh sees the new text size.
                        C123Block.Load(data, br.ObjectId).Refresh();
                    }
                }
                finally
                {
                    AttributePlugin.ObjectModifiedEvent_Enable();
                }

                // Committed only after everything succeeded. An exception leaves the using block
                // without a commit, which discards the changes.
                tr.Commit();
                ed.WriteMessage(BlockCommands.DoneMessage);
            }
        }
    }
}
