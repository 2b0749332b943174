/*
 * Provides two editor prompt loops that run until the user cancels. One prints the ObjectId and
 * the handle, in decimal and hex, of each picked entity. The other turns a typed hex handle into
 * an ObjectId and makes that object the implied selection.
 */
using System;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace CadPlugin.Common
{
    internal class CADHandleHelpers
    {
        public static void WriteObjectHandle(Document doc) {
            PromptEntityOptions peo = new PromptEntityOptions("Select object (esc for cancel):\n");
            while (true) {
                PromptEntityResult per = doc.Editor.GetEntity(peo);

                if (per.Status == PromptStatus.Cancel)
                    return;

                doc.Editor.WriteMessage("ObjectId = " + per.ObjectId.ToString() + ", ObjectHandle = <" + per.ObjectId.Handle.Value.ToString() + "> hex: 0x" + per.ObjectId.Handle.Value.ToString("X"));

            }
        }
        public static void SelectObjectByHandle(Document doc) {
            PromptStringOptions pso = new PromptStringOptions("Enter object handle in hex (without 0x)(esc for cancel):");
            while (true) {
                PromptResult pr = doc.Editor.GetString(pso);

                if (pr.Status == PromptStatus.Cancel)
                    return;

                long longVal;
                try {
                    // HexNumber rejects a 0x prefix, so input such as 1A3 parses to 419; a parse
                    // failure just prompts again.
                    longVal = long.Parse(pr.StringResult, NumberStyles.HexNumber);
                } catch (Exception) {
                    doc.Editor.WriteMessage("Not valid handle!\n");
                    continue;
                }
                Handle han = new Handle(longVal);
                ObjectId oid;
                try {
                    // With createIfNotFound false, an unknown handle throws here and the loop
                    // prompts again.
                    oid = doc.Database.GetObjectId(false, han, 0);
                } catch (Exception) {
                    doc.Editor.WriteMessage("Not valid handle!\n");
                    continue;
                }
                try {
                    // A successful selection does not end the loop; the next prompt follows until
                    // Esc.
                    doc.Editor.SetImpliedSelection(new[] {oid});
                } catch (Exception) {
                    doc.Editor.WriteMessage("Not valid oid!\n");
                }
            }
        }
    }
}
