using Autodesk.AutoCAD.DatabaseServices;
using BrameFen.Properties;
using CadPlugin.Common;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace BrameFen.CADModels.AttributeSettings
{
    /// <summary> How one block attribute of a shaft label is shown. </summary>
    [DataContract]
    public class ShaftAttributeSetting
    {
        [DataMember] public bool IsVisible { get; set; } = true;
        [DataMember] public string Prefix { get; set; } = "";
        [DataMember] public string Suffix { get; set; } = "";
        [DataMember] public bool IsDouble { get; set; }
        [DataMember] public int DecimalPlaces { get; set; } = 2;
    }

    /// <summary>
    /// Writes the values of a label block's attributes as their settings say (prefix, number of
    /// decimals, suffix) and hides the attributes set invisible. An attribute met the first time
    /// gets the default setting: visible, two decimals.
    /// </summary>
    public class ShaftAttributeModifier
    {
        public Dictionary<string, ShaftAttributeSetting> AttributeSettings { get; }

        public ShaftAttributeModifier(Dictionary<string, ShaftAttributeSetting> settings = null)
        {
            AttributeSettings = settings ?? new Dictionary<string, ShaftAttributeSetting>();
        }

        private ShaftAttributeSetting Get(string name, bool isDouble)
        {
            if (!AttributeSettings.TryGetValue(name, out ShaftAttributeSetting setting))
                AttributeSettings[name] = setting = new ShaftAttributeSetting { IsDouble = isDouble };
            return setting;
        }

        public void AddAttribute(Dictionary<string, string> values, string name, string value)
        {
            var setting = Get(name, false);
            values[name] = setting.Prefix + value + setting.Suffix;
        }

        public void AddAttribute(Dictionary<string, string> values, string name, double value)
        {
            var setting = Get(name, true);
            string text = setting.IsDouble
                ? value.ToString("F" + setting.DecimalPlaces, CultureInfo.InvariantCulture)
                : value.ToString(CultureInfo.InvariantCulture);
            values[name] = setting.Prefix + text + setting.Suffix;
        }

        public void AdjustAttributeVisibility(BlockReference block, TransactionWrapper tw)
        {
            foreach (ObjectId id in block.AttributeCollection)
            {
                var attribute = tw.GetObjectWrite<AttributeReference>(id);
                if (AttributeSettings.TryGetValue(attribute.Tag, out ShaftAttributeSetting setting))
                    attribute.Invisible = !setting.IsVisible;
            }
        }

        internal static string Serialize<T>(T settings)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(stream, settings);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        internal static T Deserialize<T>(string text) where T : class
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
        }
    }

    /// <summary> The main path shafts' attribute settings, kept in the user settings (KSOpt2.AttributeProperties). </summary>
    public class MainShaftAttributeModifier
    {
        public ShaftAttributeModifier AttributeModifier { get; }

        public MainShaftAttributeModifier()
        {
            AttributeModifier = new ShaftAttributeModifier(
                ShaftAttributeModifier.Deserialize<Dictionary<string, ShaftAttributeSetting>>(KSOpt2.Default.AttributeProperties));
        }

        public void SaveSettings()
        {
            KSOpt2.Default.AttributeProperties = ShaftAttributeModifier.Serialize(AttributeModifier.AttributeSettings);
            KSOpt2.Default.Save();
        }
    }

    /// <summary>
    /// The connection start shafts' attribute settings, one set per shaft kind code, kept in the
    /// user settings (KSOpt2.AttributeConnectionShaftProperties).
    /// </summary>
    public class ConnectionShaftAttributeModifier
    {
        private readonly Dictionary<string, Dictionary<string, ShaftAttributeSetting>> byCode;

        public ConnectionShaftAttributeModifier()
        {
            byCode = ShaftAttributeModifier.Deserialize<Dictionary<string, Dictionary<string, ShaftAttributeSetting>>>(KSOpt2.Default.AttributeConnectionShaftProperties)
                ?? new Dictionary<string, Dictionary<string, ShaftAttributeSetting>>();
        }

        public ShaftAttributeModifier GetForCode(string code)
        {
            if (!byCode.TryGetValue(code, out var settings))
                byCode[code] = settings = new Dictionary<string, ShaftAttributeSetting>();
            return new ShaftAttributeModifier(settings);
        }
    }
}
