/*
 * Carries the IDs of two polylines chosen before the dialog opens, plus flags for whether the user
 * should adjust them and whether they are 2d. StartGui locks the selection whenever an instance is
 * passed.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.ViewModels
{
    public class PreselectedPolylines
    {
        public PreselectedPolylines(ObjectId left, ObjectId right, bool shouldAdjustByUser = false, bool is2d = false)
        {
            Left = left;
            Right = right;
            ShouldAdjustByUser = shouldAdjustByUser;
            Is2d = is2d;
        }

        public ObjectId Left { get; set; }
        public ObjectId Right { get; set; }
        public bool ShouldAdjustByUser { get; set; }
        public bool Is2d { get; set; }
    }
}
