/*
 * Holds application-wide settings as static properties: drawing styles, recent-file lists, default
 * folders, levelline defaults, prefixes and display precision. The static constructor calls
 * readFromRegistry, which assigns fixed defaults, so every setting is filled on first access to
 * the class. It also offers invariant-culture parsing and formatting of doubles, and the
 * formatting depends on NumberOfDecimalPlaces.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

using Format066Holder;

using GlobalConfig;

using Microsoft.Win32;

using Profiler.Construction;
using Profiler.Enums;

namespace Profiler.Settings
{
    public class AppSettings
    {

        public static IStyle LevelLineDraw { get; set; }
        public static IStyle Arc { get; set; }
        public static IStyle Line { get; set; }
        public static IStyle Point { get; set; }
        public static IStyle Polyline { get; set; }
        public static IStyle Selected { get; set; }

        public static PointDrawStyle PointDraw { get; set; }

        public static double PointDrawLenght { get; set; }

        public static List<string> Recent066Files { get; set; }
        public static List<string> RecentProjectDirectories { get; set; }

        /// <summary>
        /// Ordered oldest to newest; entries are unique and the list has no size limit.
        /// </summary>
        public static List<string> RecentConstructionLoad { get; private set; }

        /// <summary>
        /// Moves an already listed path to the end instead of adding it twice, so the most recent
        /// load is last: for [a, b, c], loading a gives [b, c, a]. Paths are compared as exact
        /// strings, so the same file spelled differently is listed twice.
        /// </summary>
        public static void AddConstructionFileLoaded(string fullFilePath)
        {
            if (RecentConstructionLoad == null)
            {
                RecentConstructionLoad = new List<string>();
            }
            int found = -1;
            for (int i = 0; i < RecentConstructionLoad.Count; i++)
            {
                if (RecentConstructionLoad[i] == fullFilePath)
                {
                    found = i;
                    break;
                }
            }
            if (found > -1)
            {
                RecentConstructionLoad.RemoveAt(found);
            }
            RecentConstructionLoad.Add(fullFilePath);
        }

        /// <summary>
        /// Applies the same move-to-end rule to saved files in RecentConstructionSave.
        /// </summary>
        public static void AddConstructionFileSave(string fullFilePath)
        {
            if (RecentConstructionSave == null)
            {
                RecentConstructionSave = new List<string>();
            }
            int found = -1;
            for (int i = 0; i < RecentConstructionSave.Count; i++)
            {
                if (RecentConstructionSave[i] == fullFilePath)
                {
                    found = i;
                    break;
                }
            }
            if (found > -1)
            {
                RecentConstructionSave.RemoveAt(found);
            }
            RecentConstructionSave.Add(fullFilePath);
        }

        public static string LastCutCut { get; set; }
        public static string LastCutFill { get; set; }
        public static string LastFillCut { get; set; }
        public static string LastFillFill { get; set; }

        public static string DefaultConstructionFolder { get; set; }
        public static string DefaultProjectFolder { get; set; }
        public static string Default066Folder { get; set; }

        public static Languages SelectedLanguage { get; set; }

        public static int LenghtOfPointLines { get; set; }
        public static Levelline CrownOfTheRoadDefaultPoints { get; set; }
        public static int GroundlevelDefaultLevel { get; set; }
        public static int HumuslineDefaultLevel { get; set; }
        public static int CrownOfTheRoadDefaultLevel { get; set; }

        public static List<string> RecentConstructionSave { get; set; }
        public static List<string> ListOfStartUpCNSFiles { get; set; }

        public static Languages AvailableLanguages { get; set; }

        public static bool DrawBackGroundMMGrid { get; set; }

        public static string LeftPrefix { get; set; }
        public static string RightPrefix { get; set; }
        public static string MiddlePrefix { get; set; }
        public static bool ApplyPrefix { get; set; }

        public static int NumberOfDecimalPlaces { get; set; }





        public static Dictionary<string, int> PolylineNamesAndLevellinePairs { get; set; }

        public static Size LastMainWindowSize { get; set; }
        public static int LastSplitterValue { get; set; }

        /// <summary>
        /// Created once at type initialization and shared by all users of the class.
        /// </summary>
        public static System.Drawing.Font TreeViewMonospaceFont = new System.Drawing.Font("Courier New", 10f);
        public static System.Drawing.Font TreeViewNormalFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f);

        static AppSettings()
        {
            readFromRegistry();
        }

        /// <summary>
        /// Assigns the defaults: black styles of size 1 with text size 12 for points, lines, arcs
        /// and polylines, and red size 2 with text size 10 for selections.
        /// </summary>
        private static void readFromRegistry()
        {
            int fontSize = 12;
            Point = new StyleBase(Color.Black, 1, Color.Black, fontSize);
            Line = new StyleBase(Color.Black, 1, Color.Black, fontSize);
            Arc = new StyleBase(Color.Black, 1, Color.Black, fontSize);
            Polyline = new StyleBase(Color.Black, 1, Color.Black, fontSize);
            Selected = new StyleBase(Color.Red, 2, Color.Red, 10);

            PointDraw = PointDrawStyle.X;

            Recent066Files = new List<string>();
            RecentConstructionLoad = new List<string>();
            RecentConstructionSave = new List<string>();
            RecentProjectDirectories = new List<string>();

            LastCutCut = "";
            LastCutFill = "";
            LastFillCut = "";
            LastFillFill = "";

            string myDirPath = "";
            // The default folders are subfolders of the documents directory from DirectoryManager,
            // each ending in a backslash so file names can be appended directly.
            myDirPath = DirectoryManager.Instance.DocumentsProfilerDir;
            DefaultConstructionFolder = myDirPath + "\\test construction\\";
            DefaultProjectFolder = myDirPath + "\\ProFiler Projekte\\";
            Default066Folder = myDirPath + "\\test 066\\";

            SelectedLanguage = Languages.English;

            List<Format066Holder.Point2D> crownOfRoadPoints = new List<Point2D> { DefaultValues.PointL, DefaultValues.PointA, DefaultValues.PointR };
            CrownOfTheRoadDefaultPoints = new Levelline(10, "Default", crownOfRoadPoints);
            // Ground, crown-of-road and humus lines default to levels 10, 20 and 30.
            CrownOfTheRoadDefaultLevel = 20;
            GroundlevelDefaultLevel = 10;
            HumuslineDefaultLevel = 30;

            RecentConstructionLoad = new List<string>();
            RecentConstructionSave = new List<string>();
            ListOfStartUpCNSFiles = new List<string>();

            LevelLineDraw = new StyleBase(Color.Black, 1, Color.Black, 10);

            PointDrawLenght = 4;

            LeftPrefix = BasicObjectsNames.LeftPrefix;
            RightPrefix = BasicObjectsNames.RightPrefix;
            MiddlePrefix = BasicObjectsNames.MiddlePrefix;
            ApplyPrefix = false;

            DrawBackGroundMMGrid = true;

            NumberOfDecimalPlaces = 2;

            LastMainWindowSize = new Size(1316, 738);
            LastSplitterValue = 471;

            PolylineNamesAndLevellinePairs = new Dictionary<string, int>();
            // Layer names get consecutive levellines from 21, so the fourteen entries run from 21
            // (Asphaltdecke) to 34 (Asphaltragschicht). Add throws on a duplicate name.
            int levellineNumber = 21;
            PolylineNamesAndLevellinePairs.Add("Asphaltdecke", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Betondecke", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Pflasterdecke", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Plattenbelag", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Tragdeckschicht", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Frostschutzschicht", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Schottertragschicht", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Kiestragschicht", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Verfestigung", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Verfestigung mit hydraulischem Bindemittel", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Hydraulisch Gebunde Tragschicht", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Betontragschicht", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Dränbetontragschicht", levellineNumber++);
            PolylineNamesAndLevellinePairs.Add("Asphaltragschicht", levellineNumber++);
        }

        static string[] ZerroesArrays = null;
        /// <summary>
        /// Wraps TryParse with the invariant culture: "1.5" parses to 1.5 and "1,5" fails. On
        /// failure it returns false and sets value to 0, because the ref argument is passed on as
        /// out.
        /// </summary>
        public static bool CheckDoubleFromString(string s, ref double value)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Parses the same way, but invalid text throws FormatException and null throws
        /// ArgumentNullException.
        /// </summary>
        public static double GetDoubleFromString(string s)
        {
            return Double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds a fixed-decimal pattern from NumberOfDecimalPlaces: with 2 the format is "0.00"
        /// and 3.14159 becomes "3.14", always with a dot. The zero table has six entries, so only 0
        /// to 5 places work; other values throw IndexOutOfRangeException.
        /// </summary>
        public static string FormatDoubleForDisplay(double d)
        {
            if (ZerroesArrays == null)
            {
                // Built on first use and reused afterwards.
                ZerroesArrays = new string[] { "", "0", "00", "000", "0000", "00000" };
            }
            string formatString = "0." + ZerroesArrays[NumberOfDecimalPlaces];
            return d.ToString(formatString, CultureInfo.InvariantCulture);
        }

        private static void writeToRegistry()
        {
        }

        public static void Dispose()
        {
            writeToRegistry();
        }

    }
}
