/*
 * Carries out selection and display actions, dispatching on the category rather than the type.
 * Master, single and multiple selection change the selected station through Selection. Ground
 * level and crown of the road pass a level index to every axis through Provider. Level lines and
 * construction only switch what is displayed and, unlike the others, are not recorded in the
 * project.
 */
using System;
using Profiler.Enums;
using Profiler.Construction;
using Profiler.Controllers;
using Profiler.Select;

namespace Profiler.Actions
{
    public partial class ActionSelect : Action
    {
        private ActionCategory category;

        public override void Execute()
        {
            switch (Category)
            {
                case ActionCategory.MASTER:
                    master();
                    break;
                case ActionCategory.SINGLE:
                    single();
                    break;
                case ActionCategory.MULTIPLE:
                    multiple();
                    break;
                case ActionCategory.GROUNDLEVEL:
                    gl();
                    break;
                case ActionCategory.CROWN_OF_THE_ROAD:
                    cotr();
                    break;
                case ActionCategory.CONDITIONS_SELECTION:
                    conditions();
                    break;
                case ActionCategory.INTERSECTION_POINT_SELECTION:
                    intersectionPointselection();
                    break;
                case ActionCategory.LEVELLINES:
                    levellines();
                    break;
                case ActionCategory.CONSTRUCTION:
                    construction();
                    break;
                default:
                    break;
            }
        }

        private void master()
        {
            Selection.SetMasterStation();

            Construction.Project.Instance.AddAction(this, null);
        }

        private void single()
        {
            Selection.SetSingleStation((ID)base.Data);

            Construction.Project.Instance.AddAction(this, (ID)base.Data);
        }

        private void multiple()
        {
            Profiler.Select.SingleSelection selection  = null;

            // While loading, Data holds the SingleSelection written below on the first run.
            // Otherwise it holds a bool: false reuses the last selection when there is one, and
            // every other case asks the selection window.
            if (ConstructionLoading)
            {
                selection = ((OtherActionData<SingleSelection>)Data).value;
            }
            else
            {
                if (!((OtherActionData<bool>)Data).value && Selection.LastSelection != null)
                    selection = Selection.LastSelection;

                if (selection == null)
                    selection = new ControllerSelection().GetSelection();
            }

            if (selection == null)
                return;

            // Data is replaced with the chosen selection before recording, so replaying this
            // action takes the loading branch and gets the same range of stations.
            this.Data = new OtherActionData<SingleSelection>(selection);

            Selection.SetStationsRange(selection);

            Construction.Project.Instance.AddAction(this, null);
        }

        private void levellines()
        {
            Provider.Instance.Displayed = DisplayedOptions.LEVELLINES;
        }

        private void construction()
        {
            Provider.Instance.Displayed = DisplayedOptions.CONSTRUCTION;

            // Unlike the level lines switch, this one also refreshes the selected station so the
            // construction is drawn.
            Selection.SelectedStation.Refresh();
        }

        private void cotr()
        {
            int index = ((OtherActionData<int>)Data).value;

            Provider.Instance.SetCrownOfTheRoad(index);

            // The index goes into both numeric slots of the recorded ID, with an empty name and
            // the MIDDLE side.
            Construction.Project.Instance.AddAction(this, new ID(index, index, "", DisplaySide.MIDDLE));
        }

        private void gl()
        {
            int index = ((OtherActionData<int>)Data).value;

            Provider.Instance.SetGroundLevel(((OtherActionData<int>)Data).value);

            Construction.Project.Instance.AddAction(this, new ID(index, index, "", DisplaySide.MIDDLE));
        }
    }
}
