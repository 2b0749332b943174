/*
 * Checks user-entered names against three fixed lists built once by the static constructor. The
 * lists hold whole names taken by built-in objects, characters that may not appear anywhere in a
 * name, and names reserved for cut-and-fill objects. IsStringForbidden applies all three lists,
 * while IsStringReserved applies only the reserved one, so a reserved name fails both checks.
 */
namespace Profiler.Settings
{
    using System.Collections.Generic;
    using System.Linq;

    public class ForbiddenCharactersAndStrings
    {
        static List<string> forbiddenStrings;
        static List<char> forbiddenCharacters;

        static List<string> reservedStrings;

        static ForbiddenCharactersAndStrings()
        {
            forbiddenStrings = new List<string>();
            forbiddenStrings.Add(BasicObjectsNames.PointA);
            forbiddenStrings.Add(BasicObjectsNames.PointR);
            forbiddenStrings.Add(BasicObjectsNames.PointL);
            forbiddenStrings.Add(BasicObjectsNames.GroundLevel);
            forbiddenStrings.Add(BasicObjectsNames.CrownOfTheRoad);
            forbiddenStrings.Add(BasicObjectsNames.HumusLine);
            forbiddenStrings.Add(BasicObjectsNames.DefaultLAName);
            forbiddenStrings.Add(BasicObjectsNames.DefaultRAName);

            forbiddenStrings.Add(BasicObjectsNames.Default);

            forbiddenCharacters = new List<char>();
            forbiddenCharacters.Add('<');
            forbiddenCharacters.Add('>');
            forbiddenCharacters.Add('&');
            forbiddenCharacters.Add('-');
            forbiddenCharacters.Add('+');
            forbiddenCharacters.Add('#');
            forbiddenCharacters.Add('|');
            forbiddenCharacters.Add('\"');

            reservedStrings = new List<string>();
            reservedStrings.Add(BasicObjectsNames.CutAndFillPoint1);
            reservedStrings.Add(BasicObjectsNames.CutAndFillPoint2);
            reservedStrings.Add(BasicObjectsNames.CutAndFillConditionForP1);
            reservedStrings.Add(BasicObjectsNames.CutAndFillCondition);
        }

        /// <summary>
        /// All comparisons are exact and case-sensitive: "A" is forbidden, and so is "Axis-1"
        /// because of its '-', while "a" is not.
        /// </summary>
        public static bool IsStringForbidden(string text)
        {
            foreach (string forbiddenString in forbiddenStrings)
            {
                if (forbiddenString == text)
                    return true;
            }

            foreach (char forbiddenCharacter in forbiddenCharacters)
            {
                if (text.Contains(forbiddenCharacter))
                    return true;
            }

            foreach (string s in reservedStrings)
            {
                if (s == text)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Lets callers tell a reserved cut-and-fill name such as x1 apart from other forbidden
        /// names.
        /// </summary>
        public static bool IsStringReserved(string text)
        {
            foreach (string s in reservedStrings)
            {
                if (s == text)
                    return true;
            }
            return false;
        }
    }
}
