/*
 * Carries out polyline actions on the selected station. Add, edit and delete change one polyline,
 * and APPLY applies either one polyline or every polyline depending on the category; any other
 * type or APPLY category does nothing. Add and edit read PolylineData from Data while a
 * construction loads, or else from the polyline window, and stop on null. Each completed step
 * records itself in the project.
 */
using System;
using Profiler.Enums;
using Profiler.Construction;
using Profiler.Controllers;

namespace Profiler.Actions
{
    public class ActionPolyline : Action
    {
        public override void Execute()
        {
            switch (Type)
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
                case ActionType.APPLY:
                    if (Category == ActionCategory.POLYLINE)
                        ApplyPolyline();
                    else if(Category == ActionCategory.ALL_POLYLINES)
                        ApplyAllPolylines();
                    break;
                default:
                    break;
            }
        }

        private void Add()
        {
            PolylineData data = null;

            // The selected objects are cleared before the data is fetched and again after it, so
            // the step ends with an empty selection even when it returns on null.
            Profiler.Select.SelectedObjects.ClearObjects();

            if (ConstructionLoading)
            {
                data = (PolylineData)base.Data;
            }
            else
            {
                data = new ControllerPolylineWindow().AddPolyline();
            }

            Profiler.Select.SelectedObjects.ClearObjects();

            if (data == null)
                return;

            Select.Selection.SelectedStation.AddConstructionObject(data);

            // Polylines are always recorded with the MIDDLE side, whatever the polyline holds.
            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, DisplaySide.MIDDLE));
        }

        private void Edit()
        {
            PolylineData data = null;

            Profiler.Select.SelectedObjects.ClearObjects();

            if (ConstructionLoading)
            {
                data = (PolylineData)base.Data;
            }
            else
            {
                // Outside loading, Data is the ID of the polyline to edit, and only its name is
                // passed to the window.
                data = new ControllerPolylineWindow().EditPolyline(((ID)base.Data).ObjectName);
            }

            Profiler.Select.SelectedObjects.ClearObjects();

            if (data == null)
                return;

            Select.Selection.SelectedStation.EditConstructionObject(data);

            Construction.Project.Instance.AddAction(this, new ID(0, 0, data.Name, DisplaySide.MIDDLE));
        }

        private void Delete()
        {
            Select.Selection.SelectedStation.DeleteConstructionObject(((ID)base.Data).ObjectName, ((ID)base.Data).ObjectSide);

            Construction.Project.Instance.AddAction(this, (ID)base.Data);
        }

        private void ApplyPolyline()
        {
            Select.Selection.SelectedStation.ApplyPolyline((ID)base.Data);

            Construction.Project.Instance.AddAction(this, (ID)base.Data);
        }

        private void ApplyAllPolylines()
        {
            // Every polyline of the selected station is applied by its own ID, but the whole pass
            // is recorded as one action with no ID.
            foreach (IPolylineData poly in Select.Selection.SelectedStation.GetAllPolylines())
            {
                Select.Selection.SelectedStation.ApplyPolyline(poly.MyId);
            }

            Construction.Project.Instance.AddAction(this, null);
        }
    }
}
