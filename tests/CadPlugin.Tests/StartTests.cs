using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;
using Microsoft.CSharp;
using Xunit;

namespace CadPlugin.Tests
{
    /// <summary>
    /// 004's plug-in start, run by the host program as a user starts it: CadPlugin.dll in a
    /// plug-in folder of its own (a copy of bin/) with the module DLLs beside it, a home folder of
    /// its own (the log, and the HKCU registry Mono keeps under it).
    /// </summary>
    public class StartTests
    {
        static readonly string Bin = Path.GetDirectoryName(typeof(StartTests).Assembly.Location);

        /// <summary>
        /// A plug-in folder: bin/'s files; a module another part builds and bin/ does not hold yet
        /// is an empty assembly of that name (the start only loads it). HKCU\Software\talnorio
        /// names the folder as LocationDir.
        /// </summary>
        internal static string PluginFolder(string name, params string[] without)
        {
            string dir = Path.Combine(Path.GetTempPath(), "cadplugin-tests-" + name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var file in Directory.GetFiles(Bin))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            foreach (var module in new[] { "Axis acad", "DTM acad", "Inventary" })
                if (!File.Exists(Path.Combine(dir, module + ".dll")))
                {
                    var result = new CSharpCodeProvider().CompileAssemblyFromSource(
                        new CompilerParameters { OutputAssembly = Path.Combine(dir, module + ".dll") }, "class Empty { }");
                    Assert.Empty(result.Errors);
                }
            foreach (var module in without)
                File.Delete(Path.Combine(dir, module));
            // Mono's file registry for HKCU under the home folder
            string key = Path.Combine(dir, "home", ".mono", "registry", "CurrentUser", "software", "talnorio");
            Directory.CreateDirectory(key);
            File.WriteAllText(Path.Combine(key, "values.xml"),
                "<values>\n<value name=\"LocationDir\"\ntype=\"string\">" + dir + "/</value>\n</values>\n");
            return dir;
        }

        internal static string Start(string dir, string script, params string[] plugins)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "acad.exe") + "\" \"" + Path.Combine(dir, "CadPlugin.dll")
                + "\" \"" + Path.Combine(dir, "CadPlugin.Tests.dll") + "\"" + string.Concat(plugins.Select(p => " \"" + p + "\"")))
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir };
            start.EnvironmentVariables["HOME"] = Path.Combine(dir, "home");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var host = Process.Start(start))
            {
                host.StandardInput.Write(script);
                host.StandardInput.Close();
                var errors = host.StandardError.ReadToEndAsync();   // read beside the output: a full pipe would stop the host
                string output = host.StandardOutput.ReadToEnd() + errors.Result;
                Assert.True(host.WaitForExit(60000), output);
                return output;
            }
        }

        static string Log(string dir) => string.Concat(Directory.GetFiles(Path.Combine(dir, "home", "TALNORIO", "Log")).Select(File.ReadAllText));

        static string Registry(string dir) =>
            File.ReadAllText(Path.Combine(dir, "home", ".mono", "registry", "CurrentUser", "software", "talnorio", "values.xml"));

        [Fact]
        public void StartLoadsTheModulesCompilesTheInventoryCommandAndLoadsTheMenuOnce()
        {
            string dir = PluginFolder("start");
            Directory.CreateDirectory(Path.Combine(dir, "Support"));
            File.WriteAllText(Path.Combine(dir, "Support", "talnorio 3.8-black.cuix"), "");

            string output = Start(dir, "Islands\n*cancel*\n123Inventary\n*cancel*\nCPDI\nCPRESOURCES\nquit\n");

            Assert.DoesNotContain("\nException: ", output);                    // start, Initialize, Terminate
            Assert.Contains("Dialog \"Plangleiche Knoten\"", output);          // Islands acad loaded, its command registered
            // the class compiled at run time calls MyCommands' 123Inventary, refused by the check
            Assert.Contains("Command: 123Inventary\nDialog \"TALNORIO Aktivierung\": *cancel*\n TALNORIO ist nicht aktiv.", output);
            Assert.Contains("DI document is the active one: True", output);
            Assert.Contains("Resource assembly: CadPlugin", output);
            string log = Log(dir);
            Assert.Contains("Asembly loaded: Islands acad", log);              // buffered, written once MyLog started
            Assert.DoesNotContain("Unable to load cui file", log);             // talnorio 3.8-black.cuix found
            Assert.Contains("CuiLoaded", Registry(dir));

            // Loaded once: the next start leaves the menu alone, even when its file is gone.
            File.Delete(Path.Combine(dir, "Support", "talnorio 3.8-black.cuix"));
            Start(dir, "quit\n");
            Assert.DoesNotContain("Unable to load cui file", Log(dir));
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Every command whose name the check maps to a module opens the licence manager and
        /// prints its refusal; BlockRefresh's name is mapped to none and it is refused silently; an
        /// unguarded command runs (123VersionInfo lists the loaded assemblies' versions).
        /// </summary>
        [Fact]
        public void EveryGuardedCommandIsRefusedThroughTheLicenceManager()
        {
            var module = typeof(MyCommands).GetMethod("GetCommandModule", BindingFlags.NonPublic | BindingFlags.Static);
            var guarded = typeof(MyCommands).GetMethods()
                .SelectMany(m => m.GetCustomAttributes(typeof(CommandMethodAttribute), false).Cast<CommandMethodAttribute>())
                .Select(a => a.GlobalName).Where(n => (int)module.Invoke(null, new object[] { n }) != -1)
                .Except(new[] { "123AttRegenAll" }).ToArray();   // mapped, but its command does not check
            string dir = PluginFolder("refusals");

            string output = Start(dir, string.Concat(guarded.Select(n => n + "\n*cancel*\n")) + "CPMAKE\nCPBLOCKREFRESH\n123VersionInfo\nquit\n");

            foreach (var name in guarded)
                Assert.Contains("Command: " + name + "\nDialog \"TALNORIO Aktivierung\": *cancel*\n TALNORIO ist nicht aktiv.\nCommand: ", output);
            Assert.Contains("Command: CPBLOCKREFRESH\nCommand: 123VersionInfo\nCadPlugin, Version=3.8.0.0", output);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void StartWithoutARequiredModuleLeavesThePluginDeadAndWithoutOptionalFilesGoesOn()
        {
            string dir = PluginFolder("noaxis", "Axis acad.dll");
            string output = Start(dir, "CPDI\nquit\n");
            Assert.Contains("The type initializer for 'CadPlugin.MyPlugin' threw an exception", output);
            Directory.Delete(dir, true);

            // Without the inventory library there is no 123Inventary; the menu file named in the
            // registry is missing too.
            dir = PluginFolder("noinventory", "Inventary.dll");
            output = Start(dir, "123Inventary\nquit\n");
            Assert.DoesNotContain("TypeInitializationException", output);
            Assert.Contains("Unknown command \"123INVENTARY\"", output);
            Assert.Contains("Unable to load cui file", Log(dir));
            Assert.Contains("CuiLoaded", Registry(dir));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ModulesComeFromTheLibrariesSubfolderWhenThereIsOne()
        {
            string dir = PluginFolder("libraries");
            string libraries = Path.Combine(dir, "Libraries");
            Directory.CreateDirectory(libraries);
            foreach (var module in new[] { "Islands acad.dll", "Axis acad.dll", "DTM acad.dll" })
                File.Move(Path.Combine(dir, module), Path.Combine(libraries, module));

            string output = Start(dir, "Islands\n*cancel*\nquit\n");

            Assert.DoesNotContain("TypeInitializationException", output);
            Assert.Contains("Dialog \"Plangleiche Knoten\"", output);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The logger MyLog kept only in the Libraries subfolder is found there when the start
        /// begins to log: the plug-in starts and writes its log.
        /// </summary>
        [Fact]
        public void LoggerFromTheLibrariesSubfolderIsFoundWhenTheStartLogs()
        {
            string dir = PluginFolder("mylog");
            string libraries = Path.Combine(dir, "Libraries");
            Directory.CreateDirectory(libraries);
            foreach (var module in new[] { "Islands acad.dll", "Axis acad.dll", "DTM acad.dll", "MyLog.dll" })
                File.Move(Path.Combine(dir, module), Path.Combine(libraries, module));

            string output = Start(dir, "Islands\n*cancel*\nquit\n");

            Assert.DoesNotContain("TypeInitializationException", output);
            Assert.Contains("Dialog \"Plangleiche Knoten\"", output);
            Assert.Contains("Asembly loaded: Islands acad", Log(dir));
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The strip hatches (123Hatches' OurHatches) as the drawing's first command: the plug-in's
        /// handler adds its toolbar dictionaries when the command ends, before BOUNDARY appends
        /// the boundary; the boundary is hatched.
        /// </summary>
        [Fact]
        public void HatchesAsTheFirstCommandHatchTheBoundaryAroundThePoint()
        {
            string dir = PluginFolder("hatches");
            string output = Start(dir, "open " + Path.Combine(Bin, "CadPlugin.Tests", "areas.dwg") + "\nOurHatches\n2,2\n\n\nlist\nquit\n");

            Assert.DoesNotContain("Object reference", output);
            Assert.Contains("\nHATCH ", output);
            Directory.Delete(dir, true);
        }
    }
}
