/*
 * Builds and interprets paths in the document folder tree rooted at DocumentsDirectoryBase, whose
 * value is loaded from and written back to the application settings. Object folders run from the
 * base through the Sewage folder, a town_street folder, the object name and its sub type, with an
 * optional procedure folder, and are created on request; Sewage\Shared holds shared documents.
 * Other helpers test whether a path lies inside the base, cut the base off, and write or read
 * dd.MM.yyyy dates in folder names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Inventory.Properties;

namespace Inventory.Model.Documents
{
    class DirectoryStructure
    {
        public static readonly string StreetsDirectory;

        public static readonly string SharedDirectory;

        /// <summary>
        /// Assigning DocumentsDirectoryBase here goes through the setter, so the stored value gets
        /// a trailing backslash and the settings are saved as soon as the type is first used.
        /// </summary>
        static DirectoryStructure()
        {
            StreetsDirectory = "Sewage";
            SharedDirectory = StreetsDirectory + "\\" + "Shared";
            invalidCharacters = new HashSet<char>(Path.GetInvalidFileNameChars());

            DocumentsDirectoryBase = Settings.Default.LastDocumentsDirectory;
        }

        public static string DocumentsDirectoryBase
        {
            get
            {
                return __DocumentsDirectoryBase;
            }
            set
            {
                // The stored base always ends in a backslash, which the concatenations below and
                // the prefix length in GetDocumentsRelativePath rely on; "D:\Docs" is stored as
                // "D:\Docs\".
                __DocumentsDirectoryBase = value;

                if (!value.EndsWith("\\"))
                {
                    __DocumentsDirectoryBase += "\\";
                }

                Settings.Default.LastDocumentsDirectory = __DocumentsDirectoryBase;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Checks if directory is in SharedDirectory
        /// </summary>
        public static bool IsSharedDirectory(string absolutePath)
        {
            // Throws NotSupportedException for paths outside the base; both sides are lowercased,
            // so the prefix test ignores case.
            string relativePath = GetDocumentsRelativePath(absolutePath);

            relativePath = relativePath.ToLower();
            string sharedDir = (SharedDirectory).ToLower();

            return relativePath.StartsWith(sharedDir);
        }

        /// <summary>
        /// Gets folder path for object in format    sDirectoryBase\\StreetsDirectory\\TOWN_STRAßE\\OBJEKTNAME\\TYPE\\
        /// If procedureName != null adds subdirectory
        /// </summary>
        /// <param name="objectSubType">"Rohrleitung"</param>
        /// <param name="procedureName">if not null add this to path</param>
        /// <returns>sDirectoryBase\\StreetsDirectory\\TOWN_STRAßE\\OBJEKTNAME\\TYPE\\</returns>
        public static string GetObjectDirectoryAbsolutePath(string town, string street, string objectName, string objectSubType, string procedureName = null)
        {
            string streetTownString = town + "_" + street;
            // GetInvalidFileNameChars includes the backslash, so town, street and object name
            // cannot add folder levels; town "Bonn" and street "Main:St" give "Bonn_MainSt".
            // objectSubType and procedureName are used unchanged.
            streetTownString = RemoveNonAllowedCharacters(streetTownString);

            string cleanObjectName = RemoveNonAllowedCharacters(objectName);

            string ret = DocumentsDirectoryBase + StreetsDirectory + "\\" + streetTownString + "\\" +
                         cleanObjectName + "\\" + objectSubType + "\\";

            if (procedureName != null)
            {
                ret = ret + procedureName + "\\";
            }

            // CreateDirectory makes every missing folder in the chain, so callers always get back
            // an existing directory.
            if (!Directory.Exists(ret))
                Directory.CreateDirectory(ret);
            return ret;
        }

        public static string GetSewageSharedFolderAbsolutePath()
        {
            return DocumentsDirectoryBase + SharedDirectory + "\\";
        }

        public static bool IsDocumentsPath(string path)
        {
            // The added backslash lets the base folder itself, given without one, still match the
            // stored base prefix.
            if (!path.EndsWith("\\"))
            {
                path = path + "\\";
            }

            return path.StartsWith(DocumentsDirectoryBase, true, System.Globalization.CultureInfo.CurrentCulture);
        }

        public static string GetDocumentsRelativePath(string path)
        {
            if (!IsDocumentsPath(path))
                throw new NotSupportedException("Path is not subtree of documents path");

            // This is reached when the path is the base without its trailing backslash: with base
            // "D:\Docs\" and path "D:\Docs", 7 < 8 gives "".
            if (path.Length < DocumentsDirectoryBase.Length)
                return "";

            return path.Substring(DocumentsDirectoryBase.Length);
        }

        private static string __DocumentsDirectoryBase = "";

        private static string RemoveNonAllowedCharacters(string source)
        {
            return new string(source.Where(x => !invalidCharacters.Contains(x)).ToArray());
        }

        public static string GetDateString(DateTime dt)
        {
            // The dots are literal in this custom format, so 5 March 2015 gives "05.03.2015",
            // which GetDateFromFolderName recognizes.
            return dt.ToString("dd.MM.yyyy");
        }

        public static bool IsDateFolderName(string directory)
        {
            string date = GetDateFromFolderName(directory);
            if (date == null)
                return false;
            return true;
        }

        public static string GetDateFromFolderName(string directory)
        {
            if (String.IsNullOrEmpty(directory) || directory == "\\")
                return null;

            // Only the last path segment is searched, after dropping one trailing backslash:
            // "X\Rohrleitung\05.03.2015\" yields "05.03.2015".
            string ret = directory;
            if (ret[ret.Length-1] == '\\')
                ret = ret.Substring(0, ret.Length-1);
            ret = ret.Substring(ret.LastIndexOf('\\')+1);

            // The unanchored pattern returns the first dd.dd.dddd run anywhere in the segment and
            // checks only the digit shape, so "99.99.0000" also matches.
            string pattern = @"[0-9]{2}\.[0-9]{2}\.[0-9]{4}";
            Regex r = new Regex(pattern);
            Match m = r.Match(ret);

            if (m.Success)
                return m.Value;

            return null;
        }

        /// <summary>
        /// Filled from Path.GetInvalidFileNameChars in the static constructor and read by
        /// RemoveNonAllowedCharacters.
        /// </summary>
        private static HashSet<char> invalidCharacters;
    }
}
