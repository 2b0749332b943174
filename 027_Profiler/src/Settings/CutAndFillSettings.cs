/*
 * Holds the built-in cut-and-fill setup as four static objects, filled once by the static
 * constructor before the class is first used. Three plain property classes describe a first point,
 * a second point and a named condition that pairs two points on each side. The objects refer to
 * each other and to fixed points only by name: FirstPoint.Condition names ConditionP1, and
 * Condition compares the second point with the ground level.
 */
namespace Profiler.Settings
{
    /// <summary>
    /// Settings for the first cut-and-fill point: its start point on each side and a slope and
    /// length for when its condition holds or does not.
    /// </summary>
    internal class PointFirst
    {
        internal string Name { get; set; }
        internal string Condition { get; set; }
        internal string LeftFromPoint { get; set; }
        internal string RightFromPoint { get; set; }

        internal double LeftSlopeConditionTrueSlope { get; set; }
        internal double LeftSlopeConditionFalseSlope { get; set; }
        internal double LeftSlopeConditionTrueLenght { get; set; }
        internal double LeftSlopeConditionFalseLenght { get; set; }
        internal double RightSlopeConditionTrueSlope { get; set; }
        internal double RightSlopeConditionFalseSlope { get; set; }
        internal double RightSlopeConditionTrueLenght { get; set; }
        internal double RightSlopeConditionFalseLenght { get; set; }

        public PointFirst()
        {
        }
    }

    internal class PointSecond
    {
        internal string Name { get; set; }

        internal double LeftAngle { get; set; }
        internal double RightAngle { get; set; }
        internal double LeftLenght { get; set; }
        internal double RightLenght { get; set; }

        public PointSecond()
        {
        }
    }

    /// <summary>
    /// A named condition given as two point names for the left side and two for the right side.
    /// </summary>
    internal class CutFillCondition
    {
        internal string Name { get; set; }
        internal string Point1Left { get; set; }
        internal string Point2Left { get; set; }
        internal string Point1Right { get; set; }
        internal string Point2Right { get; set; }

        public CutFillCondition()
        {
        }
    }

    internal class CutAndFillSettings
    {
        /// <summary>
        /// Static constructor: Setting value
        /// </summary>
        static CutAndFillSettings()
        {
            // x1 starts from L on the left and from R on the right; when its condition holds, each
            // side uses slope -6 and length 0.5, otherwise -12 and 1.0.
            FirstPoint = new PointFirst()
            {
                Name = BasicObjectsNames.CutAndFillPoint1,
                Condition = BasicObjectsNames.CutAndFillConditionForP1,
                LeftFromPoint = "L",
                RightFromPoint = "R",
                LeftSlopeConditionFalseLenght = 1.0,
                LeftSlopeConditionTrueLenght = 0.5,
                LeftSlopeConditionFalseSlope = -12,
                LeftSlopeConditionTrueSlope = -6,
                RightSlopeConditionFalseLenght = 1.0,
                RightSlopeConditionTrueLenght = 0.5,
                RightSlopeConditionFalseSlope = -12,
                RightSlopeConditionTrueSlope = -6,
            };
            // x2 uses angle 0 and length 2 on both sides.
            SecondPoint = new PointSecond()
            {
                Name = BasicObjectsNames.CutAndFillPoint2,
                LeftAngle = 0,
                RightAngle = 0,
                LeftLenght = 2,
                RightLenght = 2,
            };

            // The literals "L", "A", "R" and "GroundLevel" match PointL, PointA, PointR and
            // GroundLevel in BasicObjectsNames, so renaming those constants does not change them
            // here.
            ConditionP1 = new CutFillCondition()
            {
                Name = BasicObjectsNames.CutAndFillConditionForP1,
                Point1Left = "L",
                Point2Left = "A",
                Point1Right = "R",
                Point2Right = "A",
            };
            Condition = new CutFillCondition()
            {
                Name = BasicObjectsNames.CutAndFillCondition,
                Point1Left = BasicObjectsNames.CutAndFillPoint2,
                Point2Left = "GroundLevel",
                Point1Right = BasicObjectsNames.CutAndFillPoint2,
                Point2Right = "GroundLevel",
            };
        }

        /// <summary>
        /// stuff
        /// </summary>
        internal static PointFirst FirstPoint;
        /// <summary>
        /// These fields are static and not readonly, so any code in the assembly can replace or
        /// change these shared objects.
        /// </summary>
        internal static PointSecond SecondPoint;
        internal static CutFillCondition ConditionP1;
        internal static CutFillCondition Condition; // of x2
    }
}
