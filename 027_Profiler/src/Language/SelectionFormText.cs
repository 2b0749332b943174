/*
 * Static English captions for the create-selection form: ID and station range fields, condition
 * and intersection-point filters, and the preview, select and cancel buttons. The empty
 * constructor lets an instance carry the SelectionErrorMessages property.
 */
namespace Profiler.Language
{
    public class SelectionFormText : TextBase
    {
        public SelectionFormText() { }

        #region Labels

        public static string FormName = "Create selection";

        public static string NewSelection = "New selection";
        public static string StartId = "Start ID";
        public static string EndId = "EndId";
        public static string FromStation = "From Station";
        public static string ToStation = "To Station";

        /// <summary>
        /// Conditions, IntersectionPoints and Stations are the plural headings; Condition and
        /// IntersectionPoint below hold the singular forms as separate fields.
        /// </summary>
        public static string Conditions = "Conditions";
        public static string IntersectionPoints = "Intersection Points";
        public static string Stations = "Stations";
        public static string Load = "Load";

        public static string Side = "Side";
        public static string Use = "Use";
        public static string Condition = "Condition";
        public static string IntersectionPoint = "Intersection Point";
        public static string Value = "Value";
        public static string Exists = "Exists";

        public static string Name = "Name";
        public static string ExistingSelection = "Existing selection";

        #endregion


        #region Buttons

        public static string Preview = "Preview";
        public static string Select = "Select";
        public static string Cancel = "Cancel";

        #endregion

        /// <summary>
        /// Starts as null until assigned, like the other per-instance message properties.
        /// </summary>
        public virtual SelectionErrorMessages SelectionErrorMessages { get; set; }
    }
}
