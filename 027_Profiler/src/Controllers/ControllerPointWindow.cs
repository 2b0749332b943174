/*
 * Backs the point add and edit dialog: it opens PointForm for a new, duplicated or edited point,
 * checks the form's raw text inputs in Validate, and turns them into a PointData in CreateData. It
 * also supplies the dialog's drop-down lists of points, lines and conditions for each side of the
 * selected station. These lists are built lazily and cached in paired left and right fields. Each
 * pair is filled together by its GetLeft method, which is why the GetRight methods call it when
 * their list is still null. Only the condition pair is ever cleared again (by FromPointChanged),
 * because only that list depends on the chosen from-point.
 */
namespace Profiler.Controllers
{
  using System;
  using System.Collections.Generic;
  using Profiler.Construction;
  using Profiler.Enums;
  using Profiler.Settings;
  using Profiler.Condition;
  using Profiler.Forms;
  using Profiler.Select;

  public class ControllerPointWindow
  {
    /// <summary>
    /// Set to true when adding a new or duplicated point and false when editing, so Validate asks
    /// the provider whether the name is allowed only when a point is added.
    /// </summary>
    private bool CheckName;
    /// <summary>
    /// Lazily built name caches, one per side; null means the list has not been built yet.
    /// </summary>
    private List<string> LeftPoints;
    private List<string> LeftLines;
    private List<string> LeftConditions;
    private List<string> RightPoints;
    private List<string> RightLines;
    private List<string> RightConditions;

    internal ControllerPointWindow()
    {
      // Null marks every cache as unbuilt, so the first Get call for each pair fills it from the
      // selected station.
      this.LeftLines = this.LeftConditions = this.LeftPoints = null;
      this.RightLines = this.RightConditions = this.RightPoints = null;
    }

    public virtual PointData AddPoint()
    {
      this.CheckName = true;
      return PointForm.AddNewPoint(this);
    }

    internal PointData AddPointDuplicate(string name, DisplaySide side)
    {
      this.CheckName = true;
      // The existing point found by name and side is passed in, so the form starts from a copy of
      // its values; the name check still applies because the result is a new point.
      return PointForm.AddNewPoint(this, Selection.SelectedStation.GetPointForEdit(name, side));
    }

    public virtual PointData EditPoint(string name, DisplaySide side)
    {
      this.CheckName = false;
      return PointForm.EditPoint(Selection.SelectedStation.GetPointForEdit(name, side), this);
    }

    /// <summary>
    /// All checks set one flag instead of returning early, so every check runs and the result is
    /// false if any one fails. An empty name or an empty from-point always fails.
    /// </summary>
    public virtual bool Validate(string name, DisplaySide side, string fromPoint, PointParameterType parameter, string parValue, string parLenght, string slopeFrom, string slopeTo, string slopeLine, bool useSlopeLenght, string condition, bool useCondition, string condValue, string condLenght)
    {
      bool flag = true;
      if (name == "")
      {
        flag = false;
      }
      else if (this.CheckName && !Profiler.Provider.Instance.IsNameAllowedInSelectedStations(name, side))
      {
        flag = false;
      }
      double num = 0.0;
      if (fromPoint == "")
      {
        flag = false;
      }
      if (parameter == PointParameterType.SLOPE_LINE)
      {
        if (!useSlopeLenght && (!AppSettings.CheckDoubleFromString(parLenght, ref num) || num <= 0.0))
        {
          flag = false;
        }
        if (slopeLine.Trim() == "")
        {
          flag = false;
        }
      }
      else if (parameter == PointParameterType.SLOPE_POINTS)
      {
        if (!useSlopeLenght && (!AppSettings.CheckDoubleFromString(parLenght, ref num) || num <= 0.0))
        {
          flag = false;
        }
        if (slopeFrom.Trim() == "" || slopeTo.Trim() == "")
          flag = false;
        // This compares the untrimmed strings, so the two slope points must differ exactly as
        // typed.
        if (slopeFrom == slopeTo)
          flag = false;
      }
      else
      {
        // For every other type the length must be greater than zero and the value must parse. The
        // value is then range-checked only for PERCENT (from -100 to 100) and DEGREE (from -90 to
        // 90); for example 95 passes as a percent but fails as a degree.
        if (!AppSettings.CheckDoubleFromString(parLenght, ref num) || num <= 0.0)
        {
          flag = false;
        }
        if (!AppSettings.CheckDoubleFromString(parValue, ref num))
        {
          flag = false;
        }
        else
        {
          switch (parameter)
          {
            case PointParameterType.PERCENT:
              if (num > 100.0 || num < -100.0)
              {
                flag = false;
                break;
              }
              break;
            case PointParameterType.DEGREE:
              if (num > 90.0 || num < -90.0)
              {
                flag = false;
                break;
              }
              break;
          }
        }
      }
      // The condition length only needs to parse, so zero or a negative value is accepted. The
      // condition value's allowed range follows the point's parameter type, with both slope types
      // limited to ±90 like degrees.
      if (useCondition)
      {
        if (condition == "")
        {
          flag = false;
        }
        if (!AppSettings.CheckDoubleFromString(condLenght, ref num))
        {
          flag = false;
        }
        if (!AppSettings.CheckDoubleFromString(condValue, ref num))
        {
          flag = false;
        }
        else
        {
          switch (parameter)
          {
            case PointParameterType.PERCENT:
              if (num > 100.0 || num < -100.0)
              {
                flag = false;
              }
              break;
            case PointParameterType.DEGREE:
            case PointParameterType.SLOPE_POINTS:
            case PointParameterType.SLOPE_LINE:
              if (num > 90.0 || num < -90.0)
              {
                flag = false;
              }
              break;
          }
        }
      }
      return flag;
    }

    /// <summary>
    /// Expects inputs that have already passed Validate, because the strings are converted without
    /// further checks; delta and useDeltaHorizontal are never validated. The PointParameter
    /// constructor used depends on the parameter type, so values that do not apply to that type are
    /// dropped.
    /// </summary>
    public PointData CreateData(string name, DisplaySide side, string prefix, string fromPoint, PointParameterType parameter, string parValue, string parLenght, string slopeFrom, string slopeTo, string slopeLine, string delta, bool useSlopeLenght, string condition, bool useCondition, string condValue, string condLenght, bool useDeltaHorizontal)
    {
      PointData pointData = new PointData();
      pointData.Name = name;
      pointData.Prefix = prefix;
      pointData.Side = side;
      pointData.FromPoint = fromPoint;
      if (parameter == PointParameterType.SLOPE_LINE)
      {
        pointData.Parameter = new PointParameter(slopeLine, useSlopeLenght, AppSettings.GetDoubleFromString(parLenght), AppSettings.GetDoubleFromString(delta), useDeltaHorizontal);
      }
      else if (parameter == PointParameterType.SLOPE_POINTS)
      {
        pointData.Parameter = new PointParameter(slopeFrom, slopeTo, useSlopeLenght, AppSettings.GetDoubleFromString(parLenght), AppSettings.GetDoubleFromString(delta), useDeltaHorizontal);
      }
      else
      {
        pointData.Parameter = new PointParameter(parameter, AppSettings.GetDoubleFromString(parValue), AppSettings.GetDoubleFromString(parLenght), AppSettings.GetDoubleFromString(delta), useDeltaHorizontal);
      }
      // The condition stays null unless useCondition is set.
      pointData.MyCondition = null;
      if (useCondition)
      {
        pointData.MyCondition = new PointCondition(condition, AppSettings.GetDoubleFromString(condLenght), AppSettings.GetDoubleFromString(condValue), useCondition);
      }
      return pointData;
    }

    /// <summary>
    /// Builds both condition lists in one pass. The reference level comes from the point chosen in
    /// the form's from-point box. It is looked up on the MIDDLE side first and then on the form's
    /// own side, and stays 0 if nothing is selected or no point is found.
    /// </summary>
    internal List<string> GetLeftConditions()
    {
      if (this.LeftConditions == null)
      {
        this.LeftConditions = new List<string>();
        this.RightConditions = new List<string>();
        List<IConditionData> conditions = Profiler.Condition.Conditions.Instance.GetConditions();
        int selectedIndex = PointForm.Instance.ComboBoxFromPoint.SelectedIndex;
        int num = 0;
        if (selectedIndex >= 0)
        {
          string str = (string) PointForm.Instance.ComboBoxFromPoint.SelectedItem;
          IPointData pointData = Selection.SelectedStation.GetPointForEdit(str, DisplaySide.MIDDLE);
          if (pointData != null)
          {
            num = ((Point) pointData).Level;
          }
          else
          {
            IPointData pointForEdit = Selection.SelectedStation.GetPointForEdit(str, PointForm.Instance.Side);
            if (pointForEdit != null)
            {
              num = ((Point) pointForEdit).Level;
            }
          }
        }
        // The cut-and-fill condition for P1 is put first on each side, but only if it exists there
        // and is valid in the selected station.
        if (Profiler.Condition.Conditions.Instance.DoesConditionExist(BasicObjectsNames.CutAndFillConditionForP1, DisplaySide.LEFT) && Profiler.Condition.Conditions.Instance.GetCondition(BasicObjectsNames.CutAndFillConditionForP1, DisplaySide.LEFT).ValidInStation(Selection.SelectedStation))
        {
          this.LeftConditions.Add(BasicObjectsNames.CutAndFillConditionForP1);
        }
        if (Profiler.Condition.Conditions.Instance.DoesConditionExist(BasicObjectsNames.CutAndFillConditionForP1, DisplaySide.RIGHT) && Profiler.Condition.Conditions.Instance.GetCondition(BasicObjectsNames.CutAndFillConditionForP1, DisplaySide.RIGHT).ValidInStation(Selection.SelectedStation))
        {
          this.RightConditions.Add(BasicObjectsNames.CutAndFillConditionForP1);
        }
        foreach (IConditionData conditionData in conditions)
        {
          // Any condition whose side is not LEFT is treated as a right-side condition and its
          // points are looked up on the RIGHT side.
          if (conditionData.Side == DisplaySide.LEFT)
          {
            Profiler.Construction.Point pointForEdit1 = (Profiler.Construction.Point) Selection.SelectedStation.GetPointForEdit(conditionData.FirstPoint, DisplaySide.LEFT);
            bool flag1 = true;
            if (pointForEdit1 != null)
            {
              // A referenced point that cannot be found does not exclude the condition; one that
              // is found must lie at or below the reference level. For example, with a reference
              // level of 2, a condition whose first point is at level 3 is left out.
              flag1 = pointForEdit1.Level <= num;
            }
            Profiler.Construction.Point pointForEdit2 = (Profiler.Construction.Point) Selection.SelectedStation.GetPointForEdit(conditionData.SecondPoint, DisplaySide.LEFT);
            bool flag2 = true;
            if (pointForEdit2 != null)
            {
              flag2 = pointForEdit2.Level <= num;
            }
            if (flag1 && flag2 && Profiler.Condition.Conditions.Instance.GetCondition(conditionData.Name, conditionData.Side).ValidInStation(Selection.SelectedStation))
            {
              this.LeftConditions.Add(conditionData.Name);
            }
          }
          else
          {
            Profiler.Construction.Point pointForEdit3 = (Profiler.Construction.Point) Selection.SelectedStation.GetPointForEdit(conditionData.FirstPoint, DisplaySide.RIGHT);
            bool flag1 = true;
            if (pointForEdit3 != null)
            {
              flag1 = pointForEdit3.Level <= num;
            }
            Profiler.Construction.Point pointForEdit4 = (Profiler.Construction.Point) Selection.SelectedStation.GetPointForEdit(conditionData.SecondPoint, DisplaySide.RIGHT);
            bool flag2 = true;
            if (pointForEdit4 != null)
            {
              flag2 = pointForEdit4.Level <= num;
            }
            if (flag1 && flag2 && Profiler.Condition.Conditions.Instance.GetCondition(conditionData.Name, conditionData.Side).ValidInStation(Selection.SelectedStation))
            {
              this.RightConditions.Add(conditionData.Name);
            }
          }
        }
      }
      return this.LeftConditions;
    }

    internal List<string> GetRightConditions()
    {
      // The right list is filled only as a side effect of building the left list.
      if (this.RightConditions == null)
        this.GetLeftConditions();
      return this.RightConditions;
    }

    /// <summary>
    /// Clears only the condition caches, because their level filter depends on the selected
    /// from-point; the next GetLeftConditions or GetRightConditions call rebuilds both lists.
    /// </summary>
    internal void FromPointChanged()
    {
      this.LeftConditions = this.RightConditions = null;
    }

    internal List<string> GetRightPoints()
    {
      if (this.RightPoints == null)
        this.GetLeftPoints();
      return this.RightPoints;
    }

    /// <summary>
    /// Points whose side is neither LEFT nor RIGHT, such as MIDDLE, are added to both lists,
    /// because each list only excludes the opposite side.
    /// </summary>
    internal List<string> GetLeftPoints()
    {
      if (this.LeftPoints == null)
      {
        this.LeftPoints = new List<string>();
        this.RightPoints = new List<string>();
        foreach (IPointData allPoint in Selection.SelectedStation.GetAllPoints())
        {
          if (allPoint.Side != DisplaySide.RIGHT)
          {
            this.LeftPoints.Add(allPoint.Name);
          }
          if (allPoint.Side != DisplaySide.LEFT)
          {
            this.RightPoints.Add(allPoint.Name);
          }
        }
      }
      return this.LeftPoints;
    }

    /// <summary>
    /// Unlike points, lines are split strictly: only LEFT lines go to the left list and every other
    /// side goes to the right list.
    /// </summary>
    internal List<string> GetLeftLines()
    {
      if (this.LeftLines == null)
      {
        this.LeftLines = new List<string>();
        this.RightLines = new List<string>();
        foreach (ILineData allLine in Selection.SelectedStation.GetAllLines())
        {
          if (allLine.Side == DisplaySide.LEFT)
          {
            this.LeftLines.Add(allLine.Name);
          }
          else
          {
            this.RightLines.Add(allLine.Name);
          }
        }
      }
      return this.LeftLines;
    }

    internal List<string> GetRightLines()
    {
      // As with the points, the right list exists only after the left list has been built.
      if (this.RightLines == null)
        this.GetLeftLines();
      return this.RightLines;
    }
  }
}
