/*
 * Drives the arc dialog: the three public entry points set the name-check mode and open ArcForm,
 * which calls back into Validate, CreateData and the point-list getters while the dialog runs.
 * Validate and CreateData accept two kinds of parameter array. Two values are radius and step, and
 * three are radius, start angle and end angle. CreateData parses without checks, so the form must
 * call it only after Validate returns true. The point lists are read from the selected station on
 * first use and kept for the life of the controller.
 */
namespace Profiler.Controllers
{
    using Profiler.Select;
    using Profiler.Construction;
    using Profiler.Enums;
    using System;
    using System.Collections.Generic;
    using Profiler.Settings;
    using Profiler.Validators;
    using Profiler.Forms;

    public class ControllerArcWindow
    {
        /// <summary>
        /// Set by the entry points before the form opens. When false (edit mode), Validate skips
        /// the uniqueness check so an arc can keep its own name.
        /// </summary>
        private bool CheckName;
        private List<string> LeftPoints;
        private List<string> RightPoints;

        public virtual ValidatorArc ValidatorLine { get; set; }

        /// <summary>
        /// Opens an empty arc dialog. The returned data comes straight from ArcForm.
        /// </summary>
        public virtual ArcData AddArc()
        {
            this.CheckName = true;
            return ArcForm.AddArc(this);
        }

        /// <summary>
        /// Pre-fills the dialog from an existing arc but treats the result as a new arc, so its
        /// name must pass the uniqueness check.
        /// </summary>
        public virtual ArcData AddArcDuplicate(string name, DisplaySide side)
        {
            this.CheckName = true;
            return ArcForm.AddArc(this, Selection.SelectedStation.GetArcForEdit(name, side));
        }

        /// <summary>
        /// Edits an existing arc with the name check off, so the unchanged name is still accepted.
        /// </summary>
        public virtual ArcData EditArc(string name, DisplaySide side)
        {
            this.CheckName = false;
            return ArcForm.EditArc(Selection.SelectedStation.GetArcForEdit(name, side), this);
        }

        /// <summary>
        /// Runs every check instead of stopping at the first failure, and returns false if any one
        /// fails.
        /// </summary>
        internal bool Validate(string name, DisplaySide side, string fromPoint, string numberOfPoints, string[] parameter)
        {
            bool ret = true;
            if (name == "")
                ret = false;
            else if (this.CheckName && !Provider.Instance.IsNameAllowedInSelectedStations(name, side))
                ret = false;
            if (fromPoint == "")
                ret = false;
            int number = 0;
            if (!Int32.TryParse(numberOfPoints, out number))
                ret = false;
            else if (number < 1)
                ret = false;
            double radius = 0;
            double step = 0;
            // A two-value array is the radius/step form. For example, radius 5 and step 3 give 5 -
            // 6 = -1 and are rejected, while radius 6 and step 3 give 0 and pass.
            if (parameter.Length == 2)
            {
                if (!AppSettings.CheckDoubleFromString(parameter[0], ref radius))
                    ret = false;
                if (!AppSettings.CheckDoubleFromString(parameter[1], ref step))
                    ret = false;
                // The radius/step comparison runs only when both numbers parsed, so it never works
                // on a default 0.
                if (ret)
                    if (radius - (2 * step) < 0)
                        ret = false;
            }
            else
            {
                double startAngle = 0;
                double endAngle = 0;
                if (!AppSettings.CheckDoubleFromString(parameter[0], ref radius))
                    ret = false;
                if (!AppSettings.CheckDoubleFromString(parameter[1], ref startAngle))
                    ret = false;
                if (!AppSettings.CheckDoubleFromString(parameter[2], ref endAngle))
                    ret = false;
                if (ret)
                {
                    // IsZero is applied only to the radius. Zero start or end angles are still
                    // allowed.
                    if (radius.IsZero())
                        ret = false;
                    // Both angles are shifted by 180 degrees for the check only. CreateData stores
                    // the degrees as entered.
                    startAngle -= 180;
                    endAngle -= 180;
                    if (!this.IsAngleValid(startAngle, endAngle))
                        ret = false;
                }
            }
            return ret;
        }

        internal ArcData CreateData(string name, DisplaySide side, string fromPoint, string numberOfPoints, string[] parameter, bool isConvex)
        {
            ArcData result = new ArcData();
            result.Name = name;
            result.Side = side;
            result.FromPoint = fromPoint;
            result.NumberOfPoints = Int32.Parse(numberOfPoints);
            if (parameter.Length == 2)
            {
                result.Parameter = new ArcDepthParameters(AppSettings.GetDoubleFromString(parameter[0]), AppSettings.GetDoubleFromString(parameter[1]), result.NumberOfPoints);
            }
            else
            {
                result.Parameter = new ArcAngleParameters(
                    AppSettings.GetDoubleFromString(parameter[0]),
                    Angle.CreateFromDegrees(AppSettings.GetDoubleFromString(parameter[1])),
                    Angle.CreateFromDegrees(AppSettings.GetDoubleFromString(parameter[2])),
                    Int32.Parse(numberOfPoints),
                    Selection.SelectedStation.GetPointForEdit(fromPoint, side).Position,
                    isConvex ? ArcType.CONVEX : ArcType.CONCAVE);
            }
            return result;
        }

        /// <summary>
        /// Expects the shifted angles. The span must lie in [0.5, 360], and cos(start) must not
        /// exceed cos(end). For example, input 0..90 becomes -180..-90, where cos = -1 &lt;= 0, so
        /// it is valid. Input 190..280 becomes 10..100, where 0.98 &gt; -0.17, so it is rejected.
        /// </summary>
        internal bool IsAngleValid(double start, double end)
        {
            double calcAngle = end - start;
            if (calcAngle > 360 || calcAngle < 0.5 || Math.Cos(start * Math.PI / 180) > Math.Cos(end * Math.PI / 180))
                return false;
            return true;
        }

        /// <summary>
        /// Fills both lists in one pass. A point whose side is neither LEFT nor RIGHT, such as
        /// MIDDLE, goes into both lists.
        /// </summary>
        internal List<string> GetLeftPoints()
        {
            if (this.LeftPoints == null)
            {
                this.LeftPoints = new List<string>();
                this.RightPoints = new List<string>();
                foreach (IPointData point in Selection.SelectedStation.GetAllPoints())
                {
                    if (point.Side != DisplaySide.RIGHT)
                    {
                        this.LeftPoints.Add(point.Name);
                    }

                    if (point.Side != DisplaySide.LEFT)
                    {
                        this.RightPoints.Add(point.Name);
                    }
                }
            }

            return this.LeftPoints;
        }

        /// <summary>
        /// Shares the cache with GetLeftPoints, so calling either one first builds both lists.
        /// </summary>
        internal List<string> GetRightPoints()
        {
            if (this.RightPoints == null)
            {
                this.GetLeftPoints();
            }

            return this.RightPoints;
        }
    }
}
