/*
 * Default English wording for the program's forms and dialogs, kept as public static string fields
 * grouped one class per form. LanguageLoader replaces these values from an XML language file,
 * matching each field by its class name and field name, so those names double as keys into that
 * file and a rename silently leaves the default text in place. Language itself only bundles
 * instances of the text classes through properties, and most of the error-message classes deriving
 * from ErrorMessagesBase add nothing beyond a constructor.
 */
using Profiler.Enums;

namespace Profiler.Language
{
    /// <summary>
    /// Its properties hold instances, but for the text classes below the wording lives in static
    /// fields, so every instance of a given text class shows the same strings.
    /// </summary>
    public class Language
    {
        #region Static fields

        /// <summary>
        /// These are static auto-properties rather than fields; LanguageLoader only assigns public
        /// static string fields, so they are not filled from the language file and stay null until
        /// assigned.
        /// </summary>
        public static MainFormText MainForm { get; set; }
        public static MainMenuText MainMenu { get; set; }
        public static PointFormText PointForm { get; set; }

        #endregion

        #region Properties

        public virtual MainFormText Mainform { get; set; }
        public virtual MainMenuText MainMenuText { get; set; }
        public virtual PointFormText NewPointText { get; set; }
        public virtual LineFormText LineFormText { get; set; }
        public virtual ArcFormText ArcFormText { get; set; }
        public virtual CutAndFillFormText CutAndFillFormText { get; set; }
        public virtual ConditionText ConditionText { get; set; }
        public virtual IntersectionPointText IntersectionPointText { get; set; }
        public virtual PolylineFormText PolylineFormText { get; set; }
        public virtual AxisPointFormText AxisPointFormText { get; set; }
        public virtual SelectionFormText SelectionText { get; set; }

        #endregion
    }

    #region subclasses\
    public class AxisPointErrorMessages : ErrorMessagesBase
    {
        public AxisPointErrorMessages() { }
    }
    /// <summary>
    /// Each static string here is read from the element
    /// /ProfilerLanguage/AxisPointFormText/&lt;field name&gt; of the language file, the same scheme
    /// as every other class in this namespace; the literal is only what remains when that element
    /// or its language child is missing.
    /// </summary>
    public class AxisPointFormText : TextBase
    {
        public static string AddPoint = "New point";
        public static string EditPoint = "Edit point";
        public static string Name = "Name";
        public static string FromPoint = "From point";
        public static string Lenght = "Lenght";
        public static string Add = "Add";
        public static string Cancel = "Cancel";
        public static string Edit = "Edit";
        public static string Angle = "Angle";

        public virtual AxisPointErrorMessages AxisPointErrorMessages { get; set; }
    }
    public class IntersectionPointText : TextBase
    {
        public static string AddIntersection = "Add intersection point";
        public static string EditIntersection = "Edit intersection point";
        public static string Name = "Name";
        public static string Side = "Side";
        public static string Left = "Left";
        public static string Right = "Right";
        public static string FirstLine = "First line";
        public static string SecondLine = "Second line";
        public static string Add = "Add";
        public static string Edit = "Edit";
        public static string Cancel = "Cancel";

        public virtual IntersectionPointErrorMessages ErrorMessages { get; set; }
    }
    public class IntersectionPointErrorMessages : ErrorMessagesBase
    {
        public IntersectionPointErrorMessages() { }
    }
    /// <summary>
    /// These are instance fields, not static ones, so LanguageLoader skips them; on a new instance
    /// they are null until set.
    /// </summary>
    public class ArcErrorMessages : ErrorMessagesBase
    {
        public ArcErrorMessages()
        { }
        public string NumberOfPoints;
        public string Radius;
        public string Angle;
        public string LenghtDepth;
    }

    /// <summary>
    /// NameUsed is one static property shared by every derived error-message class; as a property
    /// it is not among the fields the loader assigns, so it starts null.
    /// </summary>
    public class ErrorMessagesBase
    {
        public static string NameUsed { get; set; }
    }

    public class MainFormInfoMessages
    {
        public MainFormInfoMessages()
        { }
    }
    public class MainFormErrorMessages : ErrorMessagesBase
    {
        public MainFormErrorMessages()
        { }
    }
    public class LineErrorMessages : ErrorMessagesBase
    {
        public LineErrorMessages() { }

        /// <summary>
        /// A virtual instance property, so LanguageLoader neither reads nor sets it.
        /// </summary>
        public virtual string PointsSame { get; set; }
    }
    public class LineFormText : TextBase
    {
        public static string AddLine = "Add line";
        public static string Name = "Name";
        public static string Side = "Side";
        public static string Left = "Left";
        public static string Right = "Right";
        public static string StartPoint = "Start point";
        public static string EndPoint = "EndPoint";
        public static string Add = "Add";
        public static string Cancel = "Cancel";

        public virtual LineErrorMessages LineErrorMessages { get; set; }
    }
    /// <summary>
    /// Besides the static wording, this class carries the instance fields ArcErrorMessages and
    /// Language, which the loader leaves alone. LenghtPage and Lenght start with the same text but
    /// are separate keys, so each can get its own translation.
    /// </summary>
    public class ArcFormText :  TextBase
    {
        public static string AddArc = "Add Arc";
        public static string EditArc = "Edit Arc";
        public static string Name = "Name";
        public static string Prefix = "Prefix";
        public static string FromPoint = "From point";
        public static string NumberOfPoints = "Number of Points";
        public static string Side = "Side";
        public static string Left = "Left";
        public static string Right = "Right";
        public static string LenghtPage = "Lenght";
        public static string Lenght = "Lenght";
        public static string Depth = "Depth";
        public static string AnglePage = "Angle";
        public static string Radius = "Radius";
        public static string StartAngle = "Start angle";
        public static string EndAngle = "End angle";
        public static string Add = "Add";
        public static string Edit = "Edit";
        public static string Cancel = "Cancel";
        public ArcErrorMessages ArcErrorMessages;
        public Language Language;
        public static string IsAngleInverted = "Inverted";
    }
    public class CutAndFillErrorMessages : ErrorMessagesBase
    {
        public CutAndFillErrorMessages() { }
    }
    /// <summary>
    /// The LB, BT and DGV prefixes are part of the field names and therefore of the XML element
    /// names the loader looks up.
    /// </summary>
    public class CutAndFillFormText : TextBase
    {

        public static string LBFillFill = "Fill - Fill";
        public static string LBFillCut = "Fill - Cut";
        public static string LBCutFill = "Cut - Fill";
        public static string LBCutCut = "Cut - Cut";
        public static string BTBrowse = "Browse";
        public static string LBLeftCondition = "Left Condition";
        public static string LBRightCondition = "Right Condition";
        public static string LBRecentConstruction = "Recently use constructions";
        public static string BTToFillFill = "To Fill - Fill";
        public static string BTToFillCut = "To Fill - Cut";
        public static string BTToCutFill = "To Cut - Fill";
        public static string BTToCutCut = "To Cut - Cut";
        public static string DGVFolder = "Folder";
        public static string DGVFile = "File";
        public static string BTApply = "Apply";
        public static string BTCancel = "Cancel";
        public static string FormName = "Cut and Fill";
        public static string BTOpen = "Open";
    }
    public class ConditionErrorMessages : ErrorMessagesBase
    {
        public ConditionErrorMessages() { }
    }
    public class ConditionText : TextBase
    {
        public static string AddCondition = "Add condition";
        public static string EditCondition = "Edit condition";
        public static string Name = "Name";
        public static string Side = "Side";
        public static string Left = "Left";
        public static string Right = "Right";
        public static string Parameter = "Parameter";
        public static string Point1 = "Point 1";
        public static string Point2 = "Point 2";
        public static string Operation = "Operation";
        public static string Add = "Add";
        public static string Edit = "Edit";
        public static string Cancel = "Cancel";

        public virtual ConditionErrorMessages ConditionErrorMessages { get; set; }
    }
    #endregion
}
