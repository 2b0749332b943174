/*
 * Collects hatch pattern names from the folder that holds acad.pat. Every other .pat file there
 * counts as one custom pattern, named by its file name. When loadDefault is set, pattern names
 * inside acad.pat are read from its header lines.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using System.IO;

namespace CadPlugin.Common
{
    internal class CADHatchHelpers
    {
        public static void GetAllHatchPatterns(ref List<string> defaultPatterns, ref List<string> customPatterns, bool loadDefault = true) {
            // Results are appended to the caller's lists, which must not be null. Any exception,
            // or acad.pat not being found, ends the scan silently with whatever was added so far.
            try {
                string afileName = "acad.pat";
                string fileName = HostApplicationServices.Current.FindFile(afileName, null, FindFileHint.PatternFile);
                if (string.IsNullOrEmpty(fileName)) return;
                string path = Path.GetDirectoryName(fileName);
                List<string> hatchInfo = new List<string>();
                string[] files = Directory.GetFiles(path, "*.pat");

                foreach (var file in files) {
                    string f = Path.GetFileName(file);
                    if (f != afileName) {
                        customPatterns.Add(Path.GetFileNameWithoutExtension(f));
                        continue;
                    }

                    if (!loadDefault) continue;
                    using (FileStream fs = new FileStream(file, FileMode.Open)) {
                        StreamReader sr = new StreamReader(fs);

                        while (true) {
                            string line = sr.ReadLine();

                            if (sr.EndOfStream) break;
                            if (string.IsNullOrEmpty(line)) continue;

                            if (line[0] == '*') {
                                // Header lines look like *NAME, description, and the length passed
                                // to Substring is the comma index minus one. For example, *ANSI31,
                                // ANSI Iron has its comma at index 7 and yields ANSI31; lines
                                // without a comma are skipped.
                                int hatchNameEnds = line.IndexOf(',') -1;
                                if (hatchNameEnds < 0) continue;

                                string hatchName = line.Substring(1, hatchNameEnds);
                                defaultPatterns.Add(hatchName);
                            }
                        }
                    }
                }

            } catch {}

        }

    }
}
