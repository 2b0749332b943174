/*
 * Carries out point actions: Execute picks add, edit, delete or duplicate by the action type, and
 * any other type does nothing. Add, edit and duplicate take their PointData from Data while a
 * construction is being loaded, or else from a point window. A null result stops the step before
 * anything changes. Each completed step changes the selected station and then records itself in
 * the project under an ID with the point's name and side, so the same action can be replayed on
 * load.
 */
using System;
using Profiler.Enums;
using Profiler.Construction;
using Profiler.Controllers;

namespace Profiler.Actions
{
    public class ActionPoint : Action
    {
        public override void Execute()
        {
            switch (this.Type)
            {
                case ActionType.ADD:
                    Add();
                    break;
                case ActionType.EDIT:
                    Edit();
                    break;
                case ActionType.DELETE:
                    Delete();
                    break;
                case ActionType.DUPLICATE:
                    Duplicate();
                    break;
                default:
                    break;
            }
        }

        private void Add()
        {
            PointData data = null;

            // While loading, Data already holds the finished PointData. Otherwise the category
            // decides which window asks for it, and a category other than MIDDLE_POINT or POINT
            // leaves data null, so nothing is added or recorded.
            if (ConstructionLoading)
            {
                data = (PointData)base.Data;
            }
            else
            {
                if (this.Category == ActionCategory.MIDDLE_POINT)
                {
                    data = new ControllerMiddlePointWindow().AddPoint();
                }
                else if (this.Category == ActionCategory.POINT)
                {
                    data = new ControllerPointWindow().AddPoint();
                }
            }

            if (data == null)
                return;

            Select.Selection.SelectedStation.AddConstructionObject(data);

            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void Duplicate()
        {
            PointData data = null;

            if (ConstructionLoading)
            {
                data = (PointData)base.Data;
            }
            else
            {
                // Outside loading, Data is the ID of the point to copy, and its name and side pick
                // the source point.
                data = new ControllerPointWindow().AddPointDuplicate(((ID)base.Data).ObjectName, ((ID)base.Data).ObjectSide);
            }

            if (data == null)
                return;

            Select.Selection.SelectedStation.AddConstructionObject(data);
            
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void Edit()
        {
            PointData data = null;

            if (ConstructionLoading)
            {
                data = (PointData)base.Data;
            }
            else
            {
                // Unlike Add, every category other than MIDDLE_POINT goes to the plain point
                // window, and the middle point window is given only the name.
                if (this.Category == ActionCategory.MIDDLE_POINT)
                {
                    data = new ControllerMiddlePointWindow().EditPoint(((ID)base.Data).ObjectName);
                }
                else
                {
                    data = new ControllerPointWindow().EditPoint(((ID)base.Data).ObjectName, ((ID)Data).ObjectSide);
                }
            }

            if (data == null)
                return;

            Select.Selection.SelectedStation.EditConstructionObject(data);

            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, data.Side));
        }

        private void Delete()
        {
            // Delete has no loading branch: Data is always the ID, and that same ID is recorded.
            Select.Selection.SelectedStation.DeleteConstructionObject(((ID)base.Data).ObjectName, ((ID)base.Data).ObjectSide);

            ID id = (ID)base.Data;

            Construction.Project.Instance.AddAction(this, id);
        }
    }
}
