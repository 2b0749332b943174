/*
 * Checks whether the process can write to HKEY_LOCAL_MACHINE, then deletes two named subkeys from
 * every "Applications" registry key found under three vendor registry trees. Main first creates
 * and deletes a test key as the privilege check, and stops with a message if that fails. Otherwise
 * it calls the three clear methods in turn, each in its own try block, so a failure in one does
 * not stop the others. All three clear methods walk their tree and hand each candidate parent key
 * to removeDemandLoadKeys, which does the only deletions.
 */
using System;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace ClearDemandLoading
{
    class Program
    {
        /// <summary>
        /// This name and the " NET" variant below are the two subkey names removed from every
        /// Applications key.
        /// </summary>
        const String applicationName = "TALNORIO melrilia";
        const String applicationNETName = applicationName + " NET";

        static void Main(string[] args)
        {
            const string testPath = @"Software\talnorio zaldefen test";
            RegistryKey rk = null;
            bool keysSet = true;
            try
            {
                // Creating and then deleting a key under LocalMachine throws without administrator
                // rights, so reaching the end of this block is the privilege test. The key is
                // deleted straight away, so nothing is left behind.
                using (rk = Registry.LocalMachine.CreateSubKey(testPath))
                {
                    Registry.LocalMachine.DeleteSubKey(testPath);
                }
            }
            catch
            {
                // Any exception counts as missing rights, not only access denied.
                keysSet = false;
            }

            if (!keysSet)
            {
                Console.WriteLine("Please run as admin!");
                Console.Write("\n Press any key...");
                Console.ReadLine();
            }
            else
            {
                try
                {
                    clearAutocad();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Unable to clear Autocad");
                }
                try
                {
                    // A failure here is swallowed silently, unlike the two neighbouring calls,
                    // which print a message.
                    clearAutocadLT();
                }
                catch (Exception ex)
                {
                }
                try
                {
                    clearBricscad();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Unable to clear Bricscad");
                }
                // Printed even if one or all of the clear calls threw.
                Console.WriteLine("Automatic loading has been disabled!");
                Console.WriteLine("To enable it please run SetupV7.exe\n");
                Console.Write("Press Enter...");
                Console.ReadLine();
            }
        }

        /// <summary>
        /// Opens the Applications child with write access and does nothing if it is absent.
        /// DeleteSubKey with false does not throw when the named key is missing, so running the
        /// tool twice is harmless. A named key that still has child keys makes DeleteSubKey throw,
        /// and that exception reaches the caller's try block.
        /// </summary>
        private static void removeDemandLoadKeys(RegistryKey applicationsParent)
        {
            using (RegistryKey applications = applicationsParent.OpenSubKey("Applications", true))
            {
                if (applications != null)
                {
                    applications.DeleteSubKey(applicationName, false);
                    applications.DeleteSubKey(applicationNETName, false);
                }
            }
        }

        /// <summary>
        /// Walks two levels below mainPath and passes every second-level key to
        /// removeDemandLoadKeys. For example, mainPath\X\Y gets mainPath\X\Y\Applications cleared.
        /// Parent keys are opened read-only, because only Applications needs write access.
        /// </summary>
        private static void clearAutocad()
        {
            const string mainPath = @"Software\Autodesk\Autocad";
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(mainPath))
            {
                if (rk != null)
                {
                    foreach (string subkeyName in rk.GetSubKeyNames())
                    {
                        using (RegistryKey subkey = rk.OpenSubKey(subkeyName))
                        {
                            if (rk != null)
                            {
                                foreach (string subsubkeyName in subkey.GetSubKeyNames())
                                {
                                    using (RegistryKey subsubkey = subkey.OpenSubKey(subsubkeyName))
                                    {
                                        removeDemandLoadKeys(subsubkey);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Goes only one level deep: each direct child of mainPath is treated as an Applications
        /// parent.
        /// </summary>
        private static void clearBricscad()
        {
            const string mainPath = @"Software\Bricsys\ObjectDRX";
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(mainPath))
            {
                if (rk != null)
                {
                    foreach (string subkeyName in rk.GetSubKeyNames())
                    {
                        using (RegistryKey subkey = rk.OpenSubKey(subkeyName))
                        {
                            removeDemandLoadKeys(subkey);
                        }
                    }
                }
                // On a 64-bit OS, also clears the 32-bit registry view of the same tree under
                // Wow6432Node. This runs whether or not the first tree existed.
                if (Environment.Is64BitOperatingSystem)
                {
                    const string mainPathWow = @"Software\Wow6432Node\Bricsys\ObjectDRX";
                    using (RegistryKey rkWow = Registry.LocalMachine.OpenSubKey(mainPathWow))
                    {
                        if (rkWow != null)
                        {
                            foreach (string subkeyName in rkWow.GetSubKeyNames())
                            {
                                using (RegistryKey subkey = rkWow.OpenSubKey(subkeyName))
                                {
                                    removeDemandLoadKeys(subkey);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Uses the same two-level walk as clearAutocad, over its own path.
        /// </summary>
        private static void clearAutocadLT()
        {
            const string mainPath = @"Software\Autodesk\AutocadLT";
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(mainPath);
            foreach (string subkeyName in rk.GetSubKeyNames())
            {
                using (RegistryKey subkey = rk.OpenSubKey(subkeyName))
                {
                    if (rk != null)
                    {
                        foreach (string subsubkeyName in subkey.GetSubKeyNames())
                        {
                            using (RegistryKey subsubkey = subkey.OpenSubKey(subsubkeyName))
                            {
                                removeDemandLoadKeys(subsubkey);
                            }
                        }
                    }
                }
            }
        }
    }
}
