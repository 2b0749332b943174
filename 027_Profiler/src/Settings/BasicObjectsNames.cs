/*
 * Holds the fixed names used across the program: the L, A and R point names, the ground-level,
 * crown and humus line names, default object names, side prefixes, selection names and the
 * cut-and-fill point and condition names. ForbiddenCharactersAndStrings and CutAndFillSettings
 * build their lists and defaults from these members. The first six are const, so their values are
 * compiled into each caller; the rest are static properties that return a literal on each read.
 */
namespace Profiler.Settings
{
    public class BasicObjectsNames
    {
        public const string PointL = "L";
        public const string PointA = "A";
        public const string PointR = "R";

        public const string GroundLevel = "GroundLevel";
        public const string CrownOfTheRoad = "CrownOfTheRoad";
        public const string HumusLine = "HumusLine";

        public static string DefaultLevellineName { get { return "Levelline"; } }

        public static string DefaultAxisName { get { return "Axis"; } }

        public static string DefaultStationName { get { return "Station"; } }

        public static string DefaultLAName { get { return "LA"; } }

        public static string DefaultRAName { get { return "RA"; } }

        /// <summary>
        /// The characters -, + and # of these prefixes are also in the forbidden character list, so
        /// user-entered names cannot contain them.
        /// </summary>
        public static string LeftPrefix { get { return "-"; } }

        public static string RightPrefix { get { return "+"; } }

        public static string MiddlePrefix { get { return "#"; } }

        public static string MasterSelectionName { get { return "Master"; } }

        public static string SingleSelectionName { get { return "Single"; } }

        public static string Default { get { return "Default"; } }

        public static string CutAndFillPoint1 { get { return "x1"; } }
        public static string CutAndFillPoint2 { get { return "x2"; } }
        public static string CutAndFillConditionForP1 { get { return "BANKETTE"; } }
        public static string CutAndFillCondition { get { return "CUT/FILL" ; } }
        public static string ConditionNameFillFill { get { return "FILL/FILL"; } }
        public static string ConditionNameFillCut { get { return "FILL/CUT"; } }
        public static string ConditionNameCutFill { get { return "CUT/FILL"; } }
        public static string ConditionNameCutCut { get { return "CutCut"; } }
    }
}
