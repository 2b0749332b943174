/*
 * Keeps a process-wide memory of attribute values per name, and reads and writes the attribute
 * values of one block reference the user picks in the drawing. Manager.GetBlock prompts for a
 * block and copies each attribute's tag and text into a BlockData. After editing, ApplyChanges
 * writes the texts back by matching tags inside a new transaction and regenerates the view.
 * AttributeGroupCollection is a lazily created single instance that holds a list of distinct
 * trimmed values under each attribute name.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using CadPlugin.BlockAttributeEdit.View.MainForm;

namespace CadPlugin.BlockAttributeEdit.Data
{
    public class AttributeGroupCollection
    {
        private static AttributeGroupCollection _Instance;
        public static AttributeGroupCollection Instance
        {
            get
            {
                // Created on first access, then shared for the rest of the process.
                if (_Instance == null) _Instance = new AttributeGroupCollection();
                return _Instance;
            }
        }

        /// <summary>
        /// Dictionary
        ///     Key: Attribute name
        ///     Value: List of string values
        /// </summary>
        private Dictionary<string, List<string>> attributes = new Dictionary<string, List<string>>();
        private AttributeGroupCollection()
        { }

        /// <summary>
        /// Adds an empty list for a name seen for the first time, so the result is never null; the
        /// caller gets the stored list itself, so adding to it changes the collection.
        /// </summary>
        public List<string> GetAttributeGroup(string attributeName)
        {
            if (!attributes.ContainsKey(attributeName))
                attributes.Add(attributeName, new List<string>());
            return attributes[attributeName];
        }

        public void UpdateFromAttributeGroup(string attributeName, string attributeValue)
        {
            // A null value throws here; a value of only whitespace becomes empty and is skipped
            // below.
            attributeValue = attributeValue.Trim();
            // Do not save empty strings
            if (string.IsNullOrEmpty(attributeValue)) return;

            // Add attribute value, if it's not there already
            var group = GetAttributeGroup(attributeName);
            bool found = false;
            foreach(var s in group)
            {
                // The comparison is ordinal and case-sensitive, so "Pipe" and "pipe" are both
                // kept.
                if (s == attributeValue)
                {
                    found = true;
                    break;
                }
            }
            if (!found) group.Add(attributeValue);
        }
    }


    public class Manager
    {
        private readonly Document doc;
        public Manager(Document doc)
        {
            this.doc = doc;
        }
        public BlockData GetBlock()
        {
            var data = new BlockData();
            data.Data = new List<AttributeData>();
            var entityOptions = new PromptEntityOptions("Select a block: ");
            entityOptions.SetRejectMessage("Not a block!");
            entityOptions.AddAllowedClass(typeof(BlockReference), true);
            var entityResult = doc.Editor.GetEntity(entityOptions);
            // If the user cancels or the prompt fails, the returned data carries only the empty
            // attribute list.
            if (entityResult.Status == PromptStatus.OK)
            {
                using (var tr = doc.Database.TransactionManager.StartTransaction())
                {
                    var br = tr.GetObject(entityResult.ObjectId, OpenMode.ForRead) as BlockReference;
                    data.BlockInstanceId = br.ObjectId;
                    data.BlockName = br.Name;
                    // Get attributes
                    foreach (ObjectId id in br.AttributeCollection)
                    {
                        var ar = tr.GetObject(id, OpenMode.ForRead) as AttributeReference;
                        var data2 = new AttributeData(ar.Tag);
                        data2.Text = ar.TextString;
                        data.Data.Add(data2);

                    }
                    // Committing even though nothing changed stops the using block from aborting
                    // the transaction on dispose.
                    tr.Commit();
                }
            }
            return data;
        }

        public void ApplyChanges(BlockData data)
        {
            if (data.BlockInstanceId == ObjectId.Null) return;
            using (var tr = doc.Database.TransactionManager.StartTransaction())
            {
                var br = tr.GetObject(data.BlockInstanceId, OpenMode.ForRead) as BlockReference;
                foreach (ObjectId id in br.AttributeCollection)
                {
                    var ar = tr.GetObject(id, OpenMode.ForWrite) as AttributeReference;
                    // Each attribute takes the text of the first entry whose Name equals its tag
                    // exactly; attributes with no match keep their text.
                    var attrData = data.Data.FirstOrDefault((x) => x.Name == ar.Tag);
                    if (attrData != null)
                    {
                        ar.TextString = attrData.Text;
                    }
                }
                tr.Commit();
            }
            // Redraws so the new attribute texts show.
            doc.Editor.Regen();
        }
    }
}
