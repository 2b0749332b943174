/*
 * Builds one lookup from damage code to icon path, relative to the sewage images directory. It
 * reads a semicolon-separated definition file in the pipe image folder, then one in the shaft
 * image folder, and both feed the same dictionary, so a shaft line whose code already came from
 * the pipe file replaces that entry. Missing folders, files or icons are skipped and raise one
 * flag, which leads to a single warning box after both files are read. The method still returns
 * whatever it could load.
 */
using GlobalConfig;
using MyLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CadPlugin.Inventories.DataDrawers
{
    class CadImageAssociationsLoader
    {
        /// <summary>
        /// Each value keeps its subfolder prefix, so callers prepend only the images directory;
        /// e.g. the pipe-file line "BAB;crack.png" with an existing icon gives res["BAB"] =
        /// "PipeDamages\crack.png".
        /// </summary>
        public static Dictionary<string, string> Load()
        {
            Dictionary<string, string> res = new Dictionary<string, string>();
            string subDir = @"PipeDamages\";
            string shaftSubDir = @"ShaftDamages\";
            string filename = "definition.txt";
            string pipeImagesDir = DirectoryManager.Instance.InstallationSewageImagesDir + subDir;
            string shaftImagesDir = DirectoryManager.Instance.InstallationSewageImagesDir + shaftSubDir;
            string pipeDefinitionsFile = pipeImagesDir + filename;
            string shaftDefinitionsFile = shaftImagesDir + filename;
            bool everythingFine = true;
            // A missing folder only raises the flag and writes no log entry; the file checks below
            // then report the definition file as not found.
            if (!Directory.Exists(pipeImagesDir) || !Directory.Exists(shaftImagesDir)) everythingFine = false;
            if (File.Exists(pipeDefinitionsFile))
            {
                // FileShare.ReadWrite lets the file be read while another process holds it open
                // for writing.
                using (FileStream fs = new FileStream(pipeDefinitionsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    StreamReader sr = new StreamReader(fs);
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        // Lines shorter than five characters are dropped together with '#' lines,
                        // before any splitting.
                        if (line.Length < 5 || line[0] == '#') continue; // Kommentar :)
                        string[] spl = line.Split(new char[] { ';' });
                        // Fields past the second are ignored, and a line without ';' is dropped
                        // without a log entry.
                        if (spl.Length < 2)
                        {
                            continue;
                        }
                        string code = spl[0];
                        string icon = spl[1];
                        // The icon is looked up in the pipe folder itself, and the entry is stored
                        // only when that file exists.
                        if (!File.Exists(pipeImagesDir + icon))
                        {
                            everythingFine = false;
                            MyTraceSource.Warning("Icon \"" + icon + " \" for pipe code " + code + " not found!");
                            continue;
                        }
                        // A repeated code overwrites the earlier entry instead of throwing.
                        res[code] = subDir + icon;
                    }
                }
            }
            else
            {
                MyTraceSource.Warning("File \"" + pipeDefinitionsFile + "\" has not been found!");
                everythingFine = false;
            }
            if (File.Exists(shaftDefinitionsFile))
            {
                using (FileStream fs = new FileStream(shaftDefinitionsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    StreamReader sr = new StreamReader(fs);
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        if (line.Length < 5 || line[0] == '#') continue; // Kommentar :)
                        string[] spl = line.Split(new char[] { ';' });
                        if (spl.Length < 2)
                        {
                            continue;
                        }
                        string code = spl[0];
                        string icon = spl[1];
                        // Shaft icons are checked against the shaft folder, and the stored value
                        // gets the shaft prefix.
                        if (!File.Exists(shaftImagesDir + icon))
                        {
                            everythingFine = false;
                            MyTraceSource.Warning("Icon \"" + icon + " \" for pipe code " + code + " not found!");
                            continue;
                        }
                        res[code] = shaftSubDir + icon;
                    }
                }
            }
            else
            {
                MyTraceSource.Warning("File \"" + shaftDefinitionsFile + "\" has not been found!");
                everythingFine = false;
            }
            if (!everythingFine) MessageBox.Show("Some problems appeared with loading Sewage Damage icons. Check log file for details.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return res;
        }
    }
}
