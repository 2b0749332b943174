using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SewageCommands.CreateShaftBlock
{
    /// <summary>
    /// The attribute settings last used per dialog box, kept as JSON in the user setting of the
    /// cache's name (Properties.CreateShaftSettings, e.g. "Shaft_cache").
    /// </summary>
    public static class DataStore
    {
        public static IEnumerable<ShaftBlockAttributeSettings> LoadAttributes(String cacheName)
        {
            var json = Properties.CreateShaftSettings.Default[cacheName] as string;
            if (string.IsNullOrEmpty(json))
                return null;
            return JsonConvert.DeserializeObject<List<ShaftBlockAttributeSettings>>(json);
        }

        /// <summary> Saved to file with the settings (the dialog calls Save). </summary>
        public static void SaveAttributes(String cacheName, IEnumerable<ShaftBlockAttributeSettings> attributes)
        {
            Properties.CreateShaftSettings.Default[cacheName] = JsonConvert.SerializeObject(attributes);
        }
    }
}
