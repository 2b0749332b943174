using System;
using Microsoft.Win32;

namespace SewageCommands
{
    /// <summary> The module's remembered choices: values under HKCU\Software\talnorio\Sewage. </summary>
    public static class RegistryManager
    {
        const string KeyName = @"Software\talnorio\Sewage";

        /// <summary> Null when the value is not there. </summary>
        public static String GetValue(String name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(KeyName))
                return key?.GetValue(name) as string;
        }

        public static void SetValue(String name, String value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyName))
                key.SetValue(name, value ?? "");
        }
    }
}
