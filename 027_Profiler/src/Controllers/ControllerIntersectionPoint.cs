/*
 * Drives the intersection-point dialog. The entry points set the name-check mode and the point
 * being edited, then open IntersectionPointForm. The form calls back into the line-list getters,
 * Validate and CreateData. In edit mode the line lists are narrowed to the edited point's own
 * lines, and a result whose line pair is unchanged is discarded. The line lists are cached after
 * the first call.
 */
namespace Profiler.Controllers
{
    using Profiler.Forms;
    using Profiler.IntersectionPoint;
    using Profiler.Construction;
    using Profiler.Enums;
    using Profiler.Select;
    using System.Collections.Generic;

    public class ControllerIntersectionPoint
    {
        /// <summary>
        /// False only while editing, which lets an edited point keep its own name in Validate.
        /// </summary>
        private bool CheckName;
        /// <summary>
        /// Set only by EditIntersectionPoint. A non-null value switches the line lists to edit
        /// mode.
        /// </summary>
        private IntersectionPointSingle ip;
        private List<string> LeftLines;
        private List<string> RightLines;

        private bool edit
        {
            get
            {
                return ip != null;
            }
        }

        public virtual IntersectionPointData AddIntersectionPoint()
        {
            this.CheckName = true;
            ip = null;
            return IntersectionPointForm.AddIntersectionPoint(this);
        }

        /// <summary>
        /// The source point only pre-fills the form. The ip field stays null, so the result is
        /// treated as a new point.
        /// </summary>
        public IntersectionPointData DuplicateIntersectionPoint(string name, DisplaySide side)
        {
            ip = null;
            this.CheckName = true;
            return IntersectionPointForm.DuplicateIntersectionPoint(IntersectionPoints.Instance.GetIntersectionPoint(name, side), this);
        }

        internal IntersectionPointData EditIntersectionPoint(string name, DisplaySide side)
        {
            this.CheckName = false;
            ip = IntersectionPoints.Instance.GetIntersectionPoint(name, side);
            IntersectionPointData result = IntersectionPointForm.EditIntersectionPoint(ip, this);
            if (result != null)
            {
                // The result is discarded when it uses the same two lines in either order. For
                // example, swapping FirstLine and SecondLine counts as no change.
                if ((result.FirstLine == ip.FirstLine && result.SecondLine == ip.SecondLine) ||
                    (result.FirstLine == ip.SecondLine && result.SecondLine == ip.FirstLine))
                    result = null;
            }
            return result;
        }

        /// <summary>
        /// Both lists are built once. Whichever mode is active at the first call decides their
        /// content.
        /// </summary>
        internal List<string> GetLeftLines()
        {
            if (LeftLines == null)
            {
                LeftLines = new List<string>();
                RightLines = new List<string>();
                Station s = Selection.SelectedStation;

                // Level names are offered only when the station has those points. Only GroundLevel
                // and HumusLine are added here.
                if (s.GetGroundlevelPoints() != null)
                {
                    LeftLines.Add("GroundLevel");
                    RightLines.Add("GroundLevel");
                }

                if (s.GetHumuslinePoints() != null)
                {
                    LeftLines.Add("HumusLine");
                    RightLines.Add("HumusLine");
                }

                if (edit)
                {
                    // Level names are skipped because they were already added above. A line is
                    // kept only if the station still has it on the point's side.
                    if (ip.FirstLine != "GroundLevel" && ip.FirstLine != "HumusLine" && s.GetLineForEdit(ip.FirstLine, ip.Side) != null)
                    {
                        LeftLines.Add(ip.FirstLine);
                        RightLines.Add(ip.FirstLine);
                    }

                    if (ip.SecondLine != "GroundLevel" && ip.SecondLine != "HumusLine" && s.GetLineForEdit(ip.SecondLine, ip.Side) != null)
                    {
                        LeftLines.Add(ip.SecondLine);
                        RightLines.Add(ip.SecondLine);
                    }
                }
                else
                {
                    foreach (ILineData l in s.GetAllLines())
                    {
                        // Unlike the point lists in the other controllers, a line on a side other
                        // than LEFT or RIGHT goes into neither list.
                        if (l.Side == DisplaySide.LEFT)
                            LeftLines.Add(l.Name);
                        else if (l.Side == DisplaySide.RIGHT)
                            RightLines.Add(l.Name);
                    }
                }
            }
            return LeftLines;
        }

        /// <summary>
        /// Builds both lists through GetLeftLines if they are not cached yet.
        /// </summary>
        internal List<string> GetRightLines()
        {
            if (RightLines == null)
                GetLeftLines();
            return RightLines;
        }

        internal IntersectionPointData CreateData(string name, DisplaySide displaySide, string firstLine, string secondLine)
        {
            return new IntersectionPointData() { Name = name, Side = displaySide, FirstLine = firstLine, SecondLine = secondLine };
        }

        /// <summary>
        /// All checks run before returning. Identical lines and a pair of two level names are both
        /// rejected.
        /// </summary>
        internal bool Validate(string name, DisplaySide displaySide, string firstLine, string secondLine)
        {
            bool ret = true;
            if (name == "")
                ret = false;
            else if (this.CheckName && !Provider.Instance.IsIntersectionPointAllowed(name, displaySide))
                ret = false;
            if (firstLine == "")
                ret = false;
            if (secondLine == "")
                ret = false;
            if (secondLine == firstLine)
                ret = false;

            bool levelFind = false;

            if (firstLine == "GroundLevel" || firstLine == "HumusLine" || firstLine == "CrownOfTheRoad")
                levelFind = true;

            if (secondLine == "GroundLevel" || secondLine == "HumusLine" || secondLine == "CrownOfTheRoad")
            {
                if (levelFind)
                    ret = false;
            }

            return ret;
        }
    }
}
