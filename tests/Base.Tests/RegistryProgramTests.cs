using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Base.Tests
{
    /// <summary>
    /// 010 and 012 run as their own processes, as users start them. Mono keeps HKLM in files under
    /// MONO_REGISTRY_PATH, here a fresh folder shared by this process and the programs it starts.
    /// </summary>
    public class RegistryProgramTests
    {
        /// <summary>
        /// Each run gets a new root, so registry files from earlier runs are never read.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), "base-tests-" + Guid.NewGuid().ToString("N"));
        static readonly string Bin = Path.GetDirectoryName(typeof(RegistryProgramTests).Assembly.Location);

        static RegistryProgramTests()
        {
            Directory.CreateDirectory(Root);
            // Set in the static constructor, before this process first touches the registry.
            // Processes started later inherit it.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
        }

        static string Run(string exe, string workingDir, string user = null)
        {
            // With a user given, the program runs through runuser as that user, otherwise directly
            // under mono.
            var psi = new ProcessStartInfo(user == null ? "mono" : "runuser", (user == null ? "" : "-u " + user + " -- mono ") + "\"" + exe + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = workingDir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var process = Process.Start(psi))
            {
                // One empty line and then end of input, so a prompt waiting for a key returns
                // instead of blocking.
                process.StandardInput.WriteLine();
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                // The run may take at most a minute; on timeout, the output so far is shown.
                Assert.True(process.WaitForExit(60000), output);
                return output;
            }
        }

        [Fact]
        public void ClearDemandLoadingWithRightsDeletesTheKeysOfEachHost()
        {
            // The keys of each host are covered, including the Wow6432Node copy.
            var parents = new[]
            {
                @"Software\Autodesk\Autocad\R24.0\ACAD-4101:409\Applications",
                @"Software\Bricsys\ObjectDRX\V22\Applications",
                @"Software\Wow6432Node\Bricsys\ObjectDRX\V22\Applications",
            };
            foreach (var parent in parents)
                using (var key = Registry.LocalMachine.CreateSubKey(parent))
                    foreach (var name in new[] { "TALNORIO melrilia", "TALNORIO melrilia NET", "Other" })
                        key.CreateSubKey(name).Close();

            var output = Run(Path.Combine(Bin, "ClearDemandLoading.exe"), Bin);

            Assert.Contains("Automatic loading has been disabled!", output);
            Assert.DoesNotContain("Unable", output);
            foreach (var parent in parents)
                using (var key = Registry.LocalMachine.OpenSubKey(parent))
                    Assert.Equal("Other", Assert.Single(key.GetSubKeyNames()), ignoreCase: true);
        }

        [Fact]
        public void ClearDemandLoadingWithoutRightsAsksForAdmin()
        {
            // An unprivileged user cannot write this process's registry folder; the program is
            // copied where that user can read it.
            var dir = Path.Combine(Root, "user");
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(Bin, "ClearDemandLoading.exe"), Path.Combine(dir, "ClearDemandLoading.exe"));
            // The registry folder is created here, owned by this process, so the user "nobody"
            // cannot write it.
            Directory.CreateDirectory(Path.Combine(Root, "registry"));

            var output = Run(Path.Combine(dir, "ClearDemandLoading.exe"), dir, "nobody");

            Assert.Contains("Please run as admin!", output);
            Assert.DoesNotContain("disabled", output);
        }

        [Fact]
        public void OpenExplorerAsksExplorerToOpenRunSetupInTheLocationDir()
        {
            var location = Path.Combine(Root, "setup") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(location);
            // An empty file is enough, since the program only passes on its path.
            File.WriteAllText(location + "RunSetup.exe", "");
            using (var key = Registry.LocalMachine.CreateSubKey(@"Software\talnorio"))
                key.SetValue("LocationDir", location);

            var output = Run(Path.Combine(Bin, "OpenExplorer.exe"), Bin);

            // The whole output is this one line naming RunSetup.exe in LocationDir.
            Assert.Equal("explorer: open " + location + "RunSetup.exe", output.Trim());
        }
    }
}
