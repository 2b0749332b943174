/*
 * Reads the logging section from the global configuration into a ConfigData. It starts from
 * built-in defaults and overwrites them from the section's child elements. The factory uses the
 * result to choose the file location, size limit, prefix, level and text or HTML output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace MyLog
{
    class ConfigData
    {
        public string Name { get; set; }
        public string FilePath { get; set; }
        public int MaxSizeMB { get; set; }
        public bool ShowTimestamp { get; set; }
        public string Prefix { get; set; }

        public SourceLevels Level { get; set; }

        public bool SaveAsXml { get; set; }
    }

    class ConfigFileLoader 
    {
        /// <summary>
        /// Returns null rather than the defaults when reading fails. If a config, name, size_mb,
        /// prefix, timestamp or log_level element is missing, the indexer returns null and the next
        /// member access throws; the catch turns that into null. Only html is optional.
        /// </summary>
        public static ConfigData Load()
        {
            var data = new ConfigData()
            {
                Name = "TALNORIO log.txt",
                FilePath = GlobalConfig.DirectoryManager.Instance.DocumentsLogDir,
                MaxSizeMB = 50,
                Prefix = "TRACE: ",
                ShowTimestamp = true,
                Level = SourceLevels.All,
                SaveAsXml = false
            };

            try
            {
                var doc = GlobalConfig.ConfigManager.Instance.GetSection(GlobalConfig.ConfigManager.Instance.LogConfigSection);
                var conf = doc["config"];
                var name = conf["name"].InnerText;
                if(!String.IsNullOrEmpty(name))
                {
                    data.Name = name;
                }
                var size = 0;
                // Text that cannot be parsed as a size falls back to 100, not to the default of 50
                // set above.
                if (!int.TryParse(conf["size_mb"].InnerText, out size))
                    size = 100;
                data.MaxSizeMB = size;
                data.Prefix = conf["prefix"].InnerText;
                data.ShowTimestamp = conf["timestamp"].InnerText.Trim().ToLower() == "yes";
                var level = conf["log_level"].InnerText;
                var levels = new HashSet<string>(level.Split(',').Select(x => x.ToLower().Trim()).ToArray());
                // 'off' wins over 'all' when both are listed. Otherwise the named levels are OR-ed
                // together. SourceLevels values are cumulative, so 'warning' alone already admits
                // Critical, Error and Warning, and a list with no known name leaves the level at
                // Off.
                if (levels.Contains("off"))
                    data.Level = SourceLevels.Off;
                else if (levels.Contains("all"))
                    data.Level = SourceLevels.All;
                else
                {
                    data.Level = SourceLevels.Off;
                    if (levels.Contains("verbose"))
                        data.Level |= SourceLevels.Verbose;
                    if (levels.Contains("information"))
                        data.Level |= SourceLevels.Information;
                    if (levels.Contains("warning"))
                        data.Level |= SourceLevels.Warning;
                    if (levels.Contains("error"))
                        data.Level |= SourceLevels.Error;
                    if (levels.Contains("critical"))
                        data.Level |= SourceLevels.Critical;
                }

                var html = conf.SelectSingleNode("html");
                if(html!=null)
                {
                    // Only the exact text 'true' after trimming selects HTML output; 'True' does
                    // not.
                    data.SaveAsXml = html.InnerText.Trim() == "true";
                }
            }
            catch
            { 
                return null;
            }
            return data;
        }
    }
}
