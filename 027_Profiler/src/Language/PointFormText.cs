/*
 * Static English captions for the point form: titles, name and side, construction parameters,
 * slope inputs, conditions and buttons. Two instance properties hold the error messages and the
 * language, and both stay null until they are set.
 */
namespace Profiler.Language
{
    public class PointFormText
    {
        #region ETC
        public static string AddPoint = "New Point";
        public static string EditPoint = "Edit Point";
        public static string EditMiddlePoint = "Edit middle Point";
        public static string Point = "Point";
        public static string Name = "Name";
        public static string Side = "Side";
        public static string Left = "Left";
        public static string Right = "Right";
        public static string Prefix = "Prefix";
        #endregion

        #region Construction Parameters
        public static string FromPoint = "From Point";
        public static string Parameters = "Construction Parameters";
        /// <summary>
        /// OneN and NOne hold the two ratio labels as written; Degrees and Percent hold unit
        /// symbols.
        /// </summary>
        public static string OneN = "1:N";
        public static string NOne = "N:1";
        public static string Degrees = "°";
        public static string Percent = "%";
        public static string Value = "Value";
        public static string Lenght = "Lenght";
        #endregion

        #region Slope

        public static string SlopePoints = "Slope Points";
        public static string SlopeLine = "Slope Line";
        /// <summary>
        /// From ends with a space and To does not, so text appended to From is already separated
        /// from it.
        /// </summary>
        public static string From = "From ";
        public static string To = "To";
        public static string Delta = "Delta";
        public static string UseDeltaHorizontal = "Use delta horizontaly";
        public static string SlopeLenght = "Slope Lenght";

        #endregion

        #region Conditions
        public static string Condition = "Conditions Parameters";
        public static string ConditionName = "Condition";
        #endregion
        #region Buttons
        public static string Apply = "Apply";
        /// <summary>
        /// Add shows "OK", so the add button's caption differs from its field name.
        /// </summary>
        public static string Add = "OK";
        public static string Edit = "Edit";
        public static string Cancel = "Cancel";
        #endregion
        /// <summary>
        /// NewPoint holds a PointErrorMessages object despite its name.
        /// </summary>
        public virtual PointErrorMessages NewPoint { get; set; }
        public virtual Language Language { get; set; }

    }
}
