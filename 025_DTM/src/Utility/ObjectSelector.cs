using Alvolor;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Utility
{
    /// <summary>Prompts of the terrain-model commands, on <see cref="Helper.editor"/>.</summary>
    public static class ObjectSelector
    {
        /// <summary>The user's selection; an empty selection when it is cancelled.</summary>
        public static SelectionSet SelectMultipleEntities()
        {
            PromptSelectionResult result = Helper.editor.GetSelection();
            if (result.Status != PromptStatus.OK)
                return SelectionSet.FromObjectIds(new ObjectId[0]);
            return result.Value;
        }

        public static Point2d SelectPoint()
        {
            PromptPointResult result = Helper.editor.GetPoint("\nSelect point: ");
            return result.Value.ToPoint2d_Em();
        }

        /// <summary>
        /// The picked point of an entity, and the entity's handle in objectId; -99 when nothing is
        /// picked (Enter or cancel), which ends the callers' loops.
        /// </summary>
        public static Point3d SelectEntity(ref long objectId)
        {
            PromptEntityResult result = Helper.editor.GetEntity("\nSelect entity: ");
            if (result.Status != PromptStatus.OK)
            {
                objectId = -99;
                return Point3d.Origin;
            }
            objectId = result.ObjectId.Handle.Value;
            return result.PickedPoint;
        }

        /// <summary>A line between two picked points.</summary>
        public static LineInfo SelectLine()
        {
            Point3d startPoint = Helper.editor.GetPoint("\nStart point: ").Value;
            PromptPointOptions options = new PromptPointOptions("\nEnd point: ") { UseBasePoint = true, BasePoint = startPoint };
            Point3d endPoint = Helper.editor.GetPoint(options).Value;
            return new LineInfo(startPoint, endPoint);
        }
    }
}
