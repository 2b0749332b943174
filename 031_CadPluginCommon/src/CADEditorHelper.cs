using Autodesk.AutoCAD.EditorInput;

namespace CadPlugin.Common
{
    public static class CADEditorHelper
    {
        /// <summary>
        /// Editor.GetEntity that asks again while the pick is rejected (an entity of a type the
        /// options do not allow), so the result is OK, None (Enter) or Cancel.
        /// </summary>
        public static PromptEntityResult GetEntitySafe(this Editor ed, PromptEntityOptions options)
        {
            PromptEntityResult res;
            do
            {
                res = ed.GetEntity(options);
            }
            while (res.Status == PromptStatus.Error);
            return res;
        }
    }
}
