/*
 * Drives the line dialog. AddLine and AddDuplicateLine open LineForm, which calls back into the
 * point-list getters, Validate and CreateData. Both entry points create a new line, so Validate
 * always applies the name check. The point lists are read from the selected station on first use
 * and cached.
 */
namespace Profiler.Controllers
{
    using Profiler.Forms;
    using Profiler.Construction;
    using Profiler.Enums;
    using Profiler.Select;
    using System.Collections.Generic;

    public class ControllerLineWindow
    {
        private List<string> LeftPoints;
        private List<string> RightPoints;

        public virtual LineData AddLine()
        {
            return LineForm.AddLine(this);
        }

        /// <summary>
        /// The existing line only pre-fills the form. The result is a new line whose name must
        /// still be allowed.
        /// </summary>
        public LineData AddDuplicateLine(string name, DisplaySide side)
        {
            return LineForm.AddLine(this, Selection.SelectedStation.GetLineForEdit(name, side));
        }

        /// <summary>
        /// Unlike the other dialogs there is no edit mode, so the name is checked in every call.
        /// Both endpoints must be set and must differ.
        /// </summary>
        internal bool Validate(string name, DisplaySide side, string startPoint, string endPoint)
        {
            bool ret = true;
            if (name == "")
                ret = false;
            else if (!Provider.Instance.IsNameAllowedInSelectedStations(name, side))
                ret = false;
            if (startPoint == "" || endPoint == "")
                ret = false;
            else if (startPoint == endPoint)
                ret = false;

            return ret;
        }

        /// <summary>
        /// Assumes Validate passed. The result is a plain copy of the inputs.
        /// </summary>
        internal LineData CreateData(string name, DisplaySide side, string startPoint, string endPoint)
        {
            return new LineData() { Name = name, Side = side, StartPoint = startPoint, EndPoint = endPoint };
        }

        /// <summary>
        /// Fills both lists in one pass. A point whose side is neither LEFT nor RIGHT goes into
        /// both lists.
        /// </summary>
        internal List<string> GetLeftPoints()
        {
            if (LeftPoints == null)
            {
                LeftPoints = new List<string>();
                RightPoints = new List<string>();
                foreach (IPointData point in Selection.SelectedStation.GetAllPoints())
                {
                    if (point.Side != DisplaySide.RIGHT)
                        LeftPoints.Add(point.Name);
                    if (point.Side != DisplaySide.LEFT)
                        RightPoints.Add(point.Name);
                }
            }
            return LeftPoints;
        }

        internal List<string> GetRightPoints()
        {
            if (RightPoints == null)
                GetLeftPoints();

            return RightPoints;
        }
    }
}
