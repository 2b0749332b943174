/*
 * Drives the dialog for points on the middle side. AddPoint and EditPoint set the name-check mode
 * and open MiddlePointForm. The form calls back into GetPoints, Validate and CreatePointData.
 * Every point handled here is on DisplaySide.MIDDLE, and its parameter is built from a
 * whole-number angle and a positive length.
 */
namespace Profiler.Controllers
{
    using Profiler.Forms;
    using Profiler.Construction;
    using System;
    using Profiler.Select;
    using System.Collections.Generic;
    using Profiler.Enums;
    using Profiler.Settings;

    public class ControllerMiddlePointWindow
    {
        /// <summary>
        /// True when adding and false when editing, so an edited point can keep its own name.
        /// </summary>
        private bool CheckName;

        public virtual MiddlePointForm AxisPointForm { get; set; }

        public virtual PointData AddPoint()
        {
            this.CheckName = true;
            return MiddlePointForm.AddMiddlePoint(this);
        }

        public virtual PointData EditPoint(string name)
        {
            this.CheckName = false;
            return MiddlePointForm.EditMiddlePoint(Selection.SelectedStation.GetPointForEdit(name, DisplaySide.MIDDLE), this);
        }

        /// <summary>
        /// Rebuilt on every call rather than cached. Only points on the MIDDLE side are included.
        /// </summary>
        internal List<string> GetPoints()
        {
            List<string> result = new List<string>();
            foreach (IPointData pointData in Profiler.Select.Selection.SelectedStation.GetAllPoints())
            {
                if (pointData.Side == DisplaySide.MIDDLE)
                {
                    result.Add(pointData.Name);
                }
            }

            return result;
        }

        /// <summary>
        /// The length must parse and be greater than zero. For example, "0" and "-2" are rejected,
        /// while "1.5" passes if AppSettings parses it.
        /// </summary>
        internal bool Validate(string name, string fromPoint, string lenght)
        {
            bool ret = true;
            if (name == "")
                ret = false;
            else if (this.CheckName && !Provider.Instance.IsNameAllowedInSelectedStations(name, DisplaySide.MIDDLE))
                ret = false;
            if (fromPoint == "")
                ret = false;

            double len = 0;
            if (!AppSettings.CheckDoubleFromString(lenght, ref len))
                ret = false;
            if (len <= 0)
                ret = false;
            return ret;
        }

        /// <summary>
        /// Assumes Validate passed. The angle is parsed with Int32.Parse, so it must be a whole
        /// number, and it is stored as a DEGREE parameter together with the length.
        /// </summary>
        internal PointData CreatePointData(string name, string angle, string fromPoint, string lenght)
        {
            PointData result = new PointData();
            result.Name = name;
            result.Side = DisplaySide.MIDDLE;
            result.FromPoint = fromPoint;
            double len = AppSettings.GetDoubleFromString(lenght);
            result.Parameter = new PointParameter(PointParameterType.DEGREE, Int32.Parse(angle), len, 0, false);
            return result;
        }
    }
}
