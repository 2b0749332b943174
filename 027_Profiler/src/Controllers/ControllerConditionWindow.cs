/*
 * Drives the condition dialog. Its entry points set the name-check mode and the condition being
 * edited, then open ConditionForm. The form calls back into the list getters, Validate and
 * CreateData. The parameter and operation lists, plus the two index methods, define the mapping
 * between combo-box indices and the ComparingProperties and Operations values. CreateData and
 * GetIndexForOperation must follow the order of the operations list. The point lists depend on
 * whether a condition is being edited, and they are cached after the first call.
 */
namespace Profiler.Controllers
{
    using Profiler.Forms;
    using Profiler.Condition;
    using Profiler.Construction;
    using Profiler.Enums;
    using Profiler.Select;
    using System;
    using System.Collections.Generic;

    public class ControllerConditionWindow
    {
        /// <summary>
        /// True for add and duplicate, false for edit. It controls the uniqueness checks in
        /// Validate.
        /// </summary>
        private bool CheckName;
        /// <summary>
        /// Non-null only during EditCondition. It switches the edit property and restricts
        /// GetLeftPoints to this condition's own points.
        /// </summary>
        private ConditionSingle condition;
        private List<string> LeftPoints;
        private List<string> RightPoints;

        /// <summary>
        /// Derived from the condition field, not stored separately. Clearing the condition is
        /// therefore enough to leave edit mode.
        /// </summary>
        private bool edit
        {
            get
            {
                return this.condition != null;
            }
        }

        /// <summary>
        /// The condition is cleared so the point lists offer all of the station's points.
        /// </summary>
        public virtual ConditionData AddCondition()
        {
            this.CheckName = true;
            this.condition = null;
            return ConditionForm.AddCondition(this);
        }

        /// <summary>
        /// The source condition only pre-fills the form. The condition field stays null, so the
        /// dialog behaves like an add.
        /// </summary>
        public ConditionData DuplicateCondition(string name, DisplaySide side)
        {
            this.CheckName = true;
            this.condition = null;
            return ConditionForm.DuplicateCondition(this, Conditions.Instance.GetCondition(name, side));
        }

        /// <summary>
        /// Sets the condition before opening the form, so GetLeftPoints sees edit mode. The result
        /// comes back null when nothing compared has changed.
        /// </summary>
        public virtual ConditionData EditCondition(string name, DisplaySide side)
        {
            this.CheckName = false;
            this.condition = Conditions.Instance.GetCondition(name, side);
            ConditionData ps = ConditionForm.EditCondition(this, Conditions.Instance.GetCondition(name, side));
            if (ps != null)
            {
                // Only the two points, the operation and the properties are compared. Name and
                // side are not part of this comparison.
                if (ps.FirstPoint == condition.FirstPoint &&
                ps.SecondPoint == condition.SecondPoint &&
                ps.Operation == condition.Operation &&
                ps.Properties == condition.Properties)
                    ps = null;
            }

            return ps;
        }

        private void DeleteCondition(string name, DisplaySide side)
        {
        }

        /// <summary>
        /// The form fills its parameter selector from this list. CreateData's parameterIndex refers
        /// to positions in it.
        /// </summary>
        internal List<string> GetParameters()
        {
            return this.parameters;
        }

        internal List<string> GetOperations()
        {
            return this.operations;
        }

        /// <summary>
        /// Collects all failures into one result. The indices must fall inside the lists returned
        /// by GetParameters and GetOperations.
        /// </summary>
        internal bool Validate(string name, DisplaySide side, int parameterIndex, string point1, int operationIndex, string point2)
        {
            bool ret = true;
            // Trimming rejects names made only of whitespace.
            if (name.Trim() == "")
                ret = false;
            else if (this.CheckName && (!Provider.Instance.IsConditionNameAllowed(name, side) ||
                Conditions.Instance.DoesConditionExist(name, side) || Provider.Instance.IsConditionNameDefault(name)))
                ret = false;

            if (point1 == "")
                ret = false;
            if (operationIndex < 0 || operationIndex >= this.operations.Count)
                ret = false;
            if (parameterIndex < 0 || parameterIndex >= this.parameters.Count)
                ret = false;
            if (point2 == "")
                ret = false;
            // The same name on both sides is rejected, even when both are level names.
            if (point1 == point2)
                ret = false;

            // Tracks whether the first operand is a level. At most one operand may be a level
            // line, so GroundLevel against HumusLine is rejected.
            bool levelFind = false;

            if (point1 == "GroundLevel" || point1 == "HumusLine" || point1 == "CrownOfTheRoad")
                levelFind = true;

            if (point2 == "GroundLevel" || point2 == "HumusLine" || point2 == "CrownOfTheRoad")
            {
                if (levelFind)
                    ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Assumes Validate passed. Only parameterIndex 0 sets Properties, and an operation index
        /// outside 0..5 leaves Operation unset.
        /// </summary>
        internal ConditionData CreateData(string name, DisplaySide side, int parameterIndex, string point1, int operationIndex, string point2)
        {
            ConditionData result = new ConditionData();
            result.Name = name;
            result.Side = side;
            result.FirstPoint = point1;
            result.SecondPoint = point2;
            if (parameterIndex == 0)
            {
                result.Properties = ComparingProperties.HEIGHT;
            }

            // These cases must follow the order of the operations list and of
            // GetIndexForOperation. For example, index 4 is "<=", which maps to LESS_EQUAL.
            switch (operationIndex)
            {
                case 0:
                    result.Operation = Operations.GREATER;
                    break;

                case 1:
                    result.Operation = Operations.GREATER_EQUAL;
                    break;

                case 2:
                    result.Operation = Operations.EQUAL;
                    break;

                case 3:
                    result.Operation = Operations.NOT_EQUAL;
                    break;

                case 4:
                    result.Operation = Operations.LESS_EQUAL;
                    break;

                case 5:
                    result.Operation = Operations.LESS;
                    break;

                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Level names are added only when the station has those points. In edit mode only the
        /// condition's first and second points are added, and only if it is valid in this
        /// station. The result is cached after the first call.
        /// </summary>
        internal List<string> GetLeftPoints()
        {
            // The cache is built once per controller. Whichever mode is active at the first call
            // decides the contents for later calls.
            if (this.LeftPoints == null)
            {
                this.LeftPoints = new List<string>();
                this.RightPoints = new List<string>();
                Station s = Selection.SelectedStation;

                if (s.GetGroundlevelPoints() != null)
                {
                    this.LeftPoints.Add("GroundLevel");
                    this.RightPoints.Add("GroundLevel");
                }

                if (s.GetHumuslinePoints() != null)
                {
                    this.LeftPoints.Add("HumusLine");
                    this.RightPoints.Add("HumusLine");
                }

                if (s.GetCrownOfTheRoadPoints() != null)
                {
                    this.LeftPoints.Add("CrownOfTheRoad");
                    this.RightPoints.Add("CrownOfTheRoad");
                }

                if (this.edit)
                {
                    if (this.condition.ValidInStation(s))
                    {
                        this.LeftPoints.Add(this.condition.FirstPoint);
                        this.RightPoints.Add(this.condition.FirstPoint);
                        this.LeftPoints.Add(this.condition.SecondPoint);
                        this.RightPoints.Add(this.condition.SecondPoint);
                    }
                }
                else
                {
                    // A point whose side is neither LEFT nor RIGHT, such as MIDDLE, is added to
                    // both lists.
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
            }

            return this.LeftPoints;
        }

        /// <summary>
        /// Builds both lists through GetLeftPoints if they are not cached yet.
        /// </summary>
        internal List<string> GetRightPoints()
        {
            if (this.RightPoints == null)
            {
                this.GetLeftPoints();
            }

            return this.RightPoints;
        }

        /// <summary>
        /// The inverse of CreateData's parameter mapping. Any property other than HEIGHT throws.
        /// </summary>
        internal int GetIndexForParameter(ComparingProperties comparingProperties)
        {
            switch (comparingProperties)
            {
                case ComparingProperties.HEIGHT:
                    return 0;

                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// The inverse of the operation switch in CreateData, used to preselect the form. An
        /// unmapped value throws.
        /// </summary>
        internal int GetIndexForOperation(Operations operations)
        {
            switch (operations)
            {
                case Operations.GREATER:
                    return 0;

                case Operations.GREATER_EQUAL:
                    return 1;

                case Operations.EQUAL:
                    return 2;

                case Operations.NOT_EQUAL:
                    return 3;

                case Operations.LESS_EQUAL:
                    return 4;

                case Operations.LESS:
                    return 5;

                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// Index 0, "HEIGHT", is the only entry. CreateData maps it to ComparingProperties.HEIGHT.
        /// </summary>
        private List<string> parameters = new List<string> { "HEIGHT" };

        /// <summary>
        /// Display order fixes the index meaning: 0 "&gt;", 1 "&gt;=", 2 "==", 3 "!=", 4 "&lt;=", 5
        /// "&lt;".
        /// </summary>
        private List<string> operations = new List<string> { ">", ">=", "==", "!= (<>)", "<=", "<" };
    }
}
