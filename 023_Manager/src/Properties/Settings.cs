namespace Manager.Properties
{
    using System.Configuration;

    /// <summary>
    /// Settings of the licence manager (Settings.settings). LicenceServerUrl is the address of the
    /// licence server for online activation; the host program's configuration file may set it in
    /// its applicationSettings section "Manager.Properties.Settings".
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:18123/")]
        public string LicenceServerUrl
        {
            get { return (string)this["LicenceServerUrl"]; }
        }
    }
}
