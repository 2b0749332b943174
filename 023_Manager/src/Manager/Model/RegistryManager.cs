using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Win32;

namespace Manager.Model
{
    /// <summary>
    /// Activation data kept in the registry under HKCU\Software\talnorio\Activation: the mode
    /// last used, the data of each mode (subkeys Online: Username, Password1; Offline: Password1,
    /// the activation key), the autoconnect choice and the date of the last run.
    /// </summary>
    public class RegistryManager
    {
        private const string KeyPath = @"Software\talnorio\Activation";
        private const string OnlineKey = "Online";
        private const string OfflineKey = "Offline";
        private static readonly string[] OnlineNames = { "Username", "Password1" };
        private static readonly string[] OfflineNames = { "Password1" };
        private static RegistryManager instance;

        public static RegistryManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new RegistryManager();

                return instance;
            }
        }

        private RegistryManager()
        {
        }

        /// <summary>
        /// Data of the mode last saved; false when nothing was saved yet. Every name of that mode is
        /// in the dictionary (empty when not stored).
        /// </summary>
        public bool GetData(out Dictionary<string, string> data, ref bool online)
        {
            data = new Dictionary<string, string>();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                string mode = key?.GetValue("Mode") as string;
                if (mode != OnlineKey && mode != OfflineKey)
                    return false;

                online = mode == OnlineKey;
                using (RegistryKey sub = key.OpenSubKey(mode))
                {
                    foreach (string name in online ? OnlineNames : OfflineNames)
                        data[name] = sub?.GetValue(name) as string ?? "";
                }
            }
            return true;
        }

        /// <summary>Stores the given values for the mode and makes it the mode last used.</summary>
        public void SaveCurrentData(Dictionary<string, string> data, bool online)
        {
            string mode = online ? OnlineKey : OfflineKey;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                using (RegistryKey sub = key.CreateSubKey(mode))
                {
                    foreach (var pair in data)
                        sub.SetValue(pair.Key, pair.Value ?? "");
                }
                key.SetValue("Mode", mode);
            }
        }

        public string EncodeString(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
        }

        /// <summary>Reverses EncodeString; a value that is not encoded gives "".</summary>
        public string DecodeString(string text)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(text ?? ""));
            }
            catch (FormatException)
            {
                return "";
            }
        }

        public bool IsOnlineAutoconnect()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
                return (key?.GetValue("Autoconnect") as int? ?? 0) != 0;
        }

        public void SaveOnlineAutoconnect(bool autoconnect)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
                key.SetValue("Autoconnect", autoconnect ? 1 : 0, RegistryValueKind.DWord);
        }

        /// <summary>True on the first call of a day; records today as the day of the last run.</summary>
        public bool IsFirstRunToday()
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                string lastRun = key.GetValue("LastRun") as string;
                key.SetValue("LastRun", today);
                return lastRun != today;
            }
        }
    }
}
