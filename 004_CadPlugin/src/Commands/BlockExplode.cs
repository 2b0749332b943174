/*
 * Turns the attribute values of a picked block reference, or of every reference with the same
 * block name, into separate DBText entities and blanks the attributes' text. The block name is
 * read in a short transaction, and the Ja/Nein keyword answer chooses the scope. All conversions
 * then run in one TransactionWrapper that is committed at the end.
 */
namespace CadPlugin.Commands
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using System.Collections.Generic;
    using Autodesk.AutoCAD.EditorInput;
    using CadPlugin.Common;

    class BlockExplode
    {
        /// <summary>
        /// Auflösen Block gewähler Blöcke
        /// </summary>
        internal static void StartSelectedBlock(Document doc)
        {
            Editor ed = doc.Editor;
            Database db = doc.Database;
            PromptEntityOptions opt = new PromptEntityOptions("Select BlockReference: ");
            opt.SetRejectMessage("Not a BlockReference!");
            // Only BlockReference can be picked, and the exact-match flag true rejects classes
            // derived from it.
            opt.AddAllowedClass(typeof (BlockReference), true);
            opt.AllowNone = false;

            PromptEntityResult result = ed.GetEntity(opt);
            if (result.Status == PromptStatus.OK)
            {
                string BlockName ="";

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockReference br = tr.GetObject(result.ObjectId,OpenMode.ForRead) as BlockReference;
                    BlockName = br.Name;
                }
                // ask whether to apply to all blocks of this name
                bool ApplyToAll = false;
                PromptKeywordOptions kwOptAll = new PromptKeywordOptions("Apply to all <" + BlockName + "> blocks in the drawing?");
                kwOptAll.Keywords.Add("Ja");
                kwOptAll.Keywords.Add("Nein");
                kwOptAll.Keywords.Default = "Nein";
                kwOptAll.AllowArbitraryInput = false;
                PromptResult kwAllRes = ed.GetKeywords(kwOptAll);

                if (kwAllRes.Status == PromptStatus.OK)
                {
                    // Any answer other than Ja, including the default Nein, limits the work to the
                    // picked reference.
                    ApplyToAll = kwAllRes.StringResult == "Ja";
                    List<ObjectId> EntitiesToConvert = new List<ObjectId>();

                    using (TransactionWrapper trWrap = doc.StartTransaction())
                    {
                        trWrap.MS.UpgradeOpen();
                        if (ApplyToAll)
                            EntitiesToConvert.AddRange(trWrap.GetAllBlocksForName(BlockName));
                        else
                            EntitiesToConvert.Add(result.ObjectId);

                        foreach (var objid in EntitiesToConvert)
                        {
                            BlockReference br = trWrap.GetObjectWrite<BlockReference>(objid);
                            // Each reference gets a fresh TransactionData over the same wrapper,
                            // so all new texts are committed together.
                            ConvertBlockText(new TransactionData(trWrap), br);
                        }

                        trWrap.Commit();
                    }
                }
            }
        }

        private static void ConvertBlockText(TransactionData data, BlockReference br, bool RemoveAttributes = true)
        {
            IEnumerable<Entity> BlockEntities = data.Tr.GetBlockDefinitionEntities(br);
            Vector3d posVect = br.Position.GetAsVector();

            foreach (ObjectId objid in br.AttributeCollection)
            {
                AttributeReference attr = data.Tr.GetObject(objid, OpenMode.ForWrite) as AttributeReference;

                if (attr != null)
                {
                    // The new text copies only the string, position, layer, color and height from
                    // the attribute; other properties such as rotation or alignment are not
                    // carried over.
                    DBText txt = data.Tr.CreateEntity<DBText>(data.Btr);
                    txt.TextString = attr.TextString;
                    txt.Position = attr.Position;
                    txt.Layer = attr.Layer;
                    txt.Color = attr.Color;
                    txt.Height = attr.Height;
                    if (RemoveAttributes)
                    {
                        // The attribute stays on the reference with empty text instead of being
                        // erased, so only the new DBText shows the value; with RemoveAttributes
                        // false, both would show it.
                        attr.TextString = "";
                    }
                }
            }
        }
    }
}
