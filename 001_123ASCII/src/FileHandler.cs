using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace _123ASCII
{
    /// <summary>
    /// The import's files in TALNORIO/123ASCII in the documents folder: the last coordinate file
    /// used (LastInputFile.txt) and the saved format files (*.fmt, four lines: comment characters;
    /// divider 0 = column widths, 1 = blanks, 2 = a character; the widths or the character; the
    /// decimal places of each column, separated by spaces).
    /// </summary>
    public class FileHandler
    {
        public static FileHandler Instance { get; } = new FileHandler();

        private static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TALNORIO", "123ASCII");

        private static string LastInputFile => Path.Combine(Folder, "LastInputFile.txt");

        public string GetLastUsedInputFile() => File.Exists(LastInputFile) ? File.ReadAllText(LastInputFile).Trim() : null;

        public void SetLastUsedInputFile(string file)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(LastInputFile, Path.GetFullPath(file));
        }

        public List<string> GetFormatFiles() =>
            Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.fmt").OrderBy(f => f).ToList() : new List<string>();

        public void GetFormatFileData(string file, out string comment, out int divider, out string parameter, out int[] decimalPlaces)
        {
            string[] lines = File.ReadAllLines(file);
            comment = lines[0];
            divider = int.Parse(lines[1].Trim());
            parameter = lines.Length > 2 ? lines[2] : "";
            decimalPlaces = lines.Length > 3 ? lines[3].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray() : null;
        }
    }
}
