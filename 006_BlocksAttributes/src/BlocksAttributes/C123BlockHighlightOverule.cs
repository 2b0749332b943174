/*
 * Suppresses the selection highlight for any entity that C123Block.GetBlockReferenceForObject maps
 * to a block reference. Only entities with no such reference get the default highlight from the
 * base overrule.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;


namespace BlocksAttributes
{
    public class C123BlockHighlightOverule : HighlightOverrule
    {
#pragma warning disable 0108
        public override void Highlight(Entity entity, FullSubentityPath subId, bool highlightAll)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            bool bHighlight = false;
            // The transaction exists only for the lookup and is disposed without Commit, so
            // nothing read through it is kept.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                TransactionData transaction = new TransactionData(tr, doc, db);
                BlockReference br = C123Blocks.C123Block.GetBlockReferenceForObject(transaction, entity, false);
                if (br == null)
                {
                    bHighlight = true;
                }
            }
            if (bHighlight)
                base.Highlight(entity, subId, highlightAll);
        }
    }
}
