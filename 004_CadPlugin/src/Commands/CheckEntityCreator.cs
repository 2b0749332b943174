/*
 * Prompts for one entity and prints which source created it, looking it up by handle value in
 * InventoryManager.CreatedCADEntities.EntitySources.
 */
using CadPlugin.Common;
using Autodesk.AutoCAD.ApplicationServices;
using CadPlugin.Inventories;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace CadPlugin.Commands
{
    /// <summary>
    /// Used only for debugging, to decide which 3rd party plugin generated elemennt
    /// </summary>
    class CheckEntityCreator
    {
        public static void Start()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor editor = doc.Editor;

            // Ask the user to select an entity
            PromptEntityOptions peo = new PromptEntityOptions("Select entity:");
            PromptEntityResult per = editor.GetEntity(peo);

            if (per.Status != PromptStatus.OK)
            {
                editor.WriteMessage(" Canceled\n");
            }
            else
            {
                // Open the selected object for read
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    Entity en = tr.GetObjectRead<Entity>(per.ObjectId, false);

                    // The numeric value of the handle is the lookup key; a handle identifies the
                    // entity within its drawing.
                    var handle = en.ObjectId.Handle.Value;

                    // An entity with no entry in the table produces no output; only a failed or
                    // cancelled pick prints a message.
                    if (InventoryManager.CreatedCADEntities.EntitySources.ContainsKey(handle))
                    {
                        editor.WriteMessage("Selected entity created by: " + InventoryManager.CreatedCADEntities.EntitySources[handle]);
                    }
                }
            }
        }
    }
}
