/*
 * Static English captions for the polyline add and edit form. They cover its name and levelline,
 * the INSERT area with its point, side, line, arc and type labels, and its buttons.
 */
using System;

namespace Profiler.Language
{
    public class PolylineFormText : TextBase
    {
        /// <summary>
        /// The captions are static, so an instance is needed only for the PolylineErrorMessages
        /// property, which starts as null.
        /// </summary>
        public PolylineFormText() { }

        #region Labels

        public static string AddPolyline = "Add polyline";
        public static string EditPolyline = "Edit polyline";
        
        public static string Name = "Name";
        public static string Levelline = "Levelline";

        public static string LabelInsert = "INSERT";
        public static string PointName = "Point name";
        public static string Side = "Side";
        public static string LineName = "Line name";
        public static string ArcName = "Arc name";
        public static string Type = "Type";

        #endregion

        #region Buttons

        public static string Insert = "Insert";
        public static string Add = "Add";
        public static string Edit = "Edit";
        public static string Cancel = "Cancel";

        #endregion

        public virtual PolylineErrorMessages PolylineErrorMessages { get; set; }
    }
}
