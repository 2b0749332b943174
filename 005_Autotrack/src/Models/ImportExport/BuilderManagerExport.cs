/*
 * Writes the vehicle builders of a BuilderManager to a text file and reads them back. Export puts
 * a Header text (description line, version line, SectionMarker line) in front of the JSON of a
 * BuilderForExport loaded from the manager. Import and ImportPreview use getVehiclesJson to find
 * the marker and deserialize the text after it. Import adds the result to a manager at once.
 * ImportPreview returns it so that ApplyPreview can add it later to the BuilderManager taken from
 * the DI container. Export failures are logged and shown in a message box; import failures are
 * logged, or returned as false or null.
 */
using Autotrack.Exceptions;
using Autotrack.Models.VehicleBuilders;
using MyLog;
using Ninject;
using Ninject.Syntax;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FileFormatException = Autotrack.Exceptions.FileFormatException;

namespace Autotrack.Models.ImportExport
{
    /// <summary>
    /// File format:
    /// Header:
    /// "Description of the file"
    /// "Version:major.minor"
    /// "##START##"
    /// JSON of Vehicles
    /// </summary>
    class BuilderManagerExport
    {
        /// <summary>
        /// Header.ToString writes this as a line of its own, and getVehiclesJson searches for it.
        /// Everything after the first line that starts with it is treated as JSON.
        /// </summary>
        public const string SectionMarker = "##START##";


        /// <summary>
        /// Main entry point to export current set of vehicle builders to the specified file.
        /// </summary>
        public void Export(string fileName, BuilderManager mgr)
        {
            try
            {
                var hdr = new Header();
                var export = new BuilderForExport();
                export.LoadFrom(mgr);

                // The header text ends in a line break, so the JSON starts on the line after the
                // marker.
                var s = hdr.ToString() + Serializer.Serialize(export);
                var path = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                File.WriteAllText(fileName, s);
            }
            catch (Exception ex)
            {
                // Any failure, from loading and serializing to creating the folder or writing the
                // file, is only logged and shown; the caller gets no return value or exception.
                var s = $"Unable to export Autotrack Vehicles file to \n{fileName}\n{ex.Message}";
                MyTraceSource.Warning(s);
                MessageBox.Show(s);
            }
        }


        /// <summary>
        /// Main entry point to import vehcicles into Builder manager.
        /// </summary>
        public bool Import(string fileName, BuilderManager mgr)
        {
            if (!File.Exists(fileName))
                return false;
            // A file with no marker line gives null, and one with nothing after the marker gives
            // an empty string. Both throw just below, outside the try, so Import does not turn
            // them into false.
            string json = getVehiclesJson(fileName);
            if (string.IsNullOrEmpty(json))
                throw new FileFormatException("Vehicles json is empty");
            try
            {
                var v = Serializer.Deserialize<BuilderForExport>(json);
                v.AddTo(mgr);
                return true;
            }
            catch (Exception ex)
            {
                // Deserialization and AddTo failures are logged with no message box, and the
                // method returns false.
                string s = $"Unable to import Autotrack Vehicles file from \n{fileName}\n{ex.Message}";
                MyTraceSource.Warning(s);
            }

            return false;
        }

        public BuilderForExport ImportPreview(string fileName)
        {
            if (!File.Exists(fileName))
                return null;
            string json = getVehiclesJson(fileName);
            if (string.IsNullOrEmpty(json))
                throw new FileFormatException("Vehicles json is empty");
            try
            {
                // A parse failure is swallowed and returns null, the same result as a missing
                // file.
                return Serializer.Deserialize<BuilderForExport>(json);
            }
            catch (Exception)
            {
            }

            return null;
        }


        public void ApplyPreview(BuilderForExport data)
        {
            // The manager comes from the plugin's container, not from a parameter as in Import.
            var mgr = myPlugin.DI.Get<BuilderManager>();
            data.AddTo(mgr);
        }


        static string getVehiclesJson(string fileName)
        {
            try
            {
                var allLines = File.ReadAllLines(fileName);
                var jsonLines = new System.Collections.Generic.List<string>();
                string jsonText = null;
                for (int i = 0; i < allLines.Length; i++)
                {
                    var v = allLines[i];
                    if (!v.StartsWith(SectionMarker))
                        jsonLines.Add(v);
                    else
                    {
                        var vehiclesLines = allLines.Skip(i + 1).ToArray();
                        jsonText = string.Join("\r\n", vehiclesLines);
                        break;
                    }
                }

                return jsonText;
            }
            catch
            {
                // A read failure returns null, which callers handle like a file with no marker.
                return null;
            }
        }


        /// <summary>
        /// Handles header an all his parameters.
        /// </summary>
        private class Header
        {
            /// <summary>
            /// For "Version:0.1" the length is 11, Substring(8) gives "0.1", and the split sets
            /// major 0 and minor 1. A line under 11 characters or with no dot throws
            /// FileFormatException, and non-numeric parts make int.Parse throw.
            /// </summary>
            public void Parse(string[] lines)
            {
                foreach (var line in lines)
                {
                    var trimmed = line.Trim();
                    if (line.StartsWith("Version:"))
                    {
                        if (line.Length < 11)
                            throw new FileFormatException("Problem with version: " + line);
                        var version = line.Substring(8);
                        var versions = version.Split('.');
                        if (versions.Length < 2)
                            throw new FileFormatException("Problem with version");
                        VersionMajor = int.Parse(versions[0]);
                        VersionMinor = int.Parse(versions[1]);
                    }
                    else if (line.StartsWith("Description: "))
                        Description = line.Substring(13);
                }
            }


            public override string ToString()
            {
                // The trailing empty element makes the text end with CRLF after the marker. With
                // the defaults the second line is "Version:0.1".
                var s = string.Join("\r\n", new[]
                {
                    "Description " + Description,
                    $"Version:{VersionMajor}.{VersionMinor}",
                    SectionMarker,
                    string.Empty
                });
                return s;
            }

            public string Description { get; set; } = "123Track files with vehicle definitions.";

            public int VersionMajor { get; set; } = 0;

            public int VersionMinor { get; set; } = 1;
        }
    }
}
