/*
 * Settings for one attribute applied to newly inserted shaft blocks. Name is fixed by the
 * constructor, while Prefix, Suffix and DecimalCount stay editable, as the attribute dialog uses
 * them. Each constructor chains to the previous one and adds one value.
 */
using MyUtilities.Extensions;
using Newtonsoft.Json;



namespace SewageCommands.CreateShaftBlock
{
    // contains the name, prefix and suffix of the attributes that shall be added to new inserted blocks
    public class ShaftBlockAttributeSettings
    {
        /// <summary>
        /// Json.NET builds instances through this constructor and then fills the remaining
        /// properties through their setters.
        /// </summary>
        [JsonConstructor]
        public ShaftBlockAttributeSettings(string name) => Name = name;
        public ShaftBlockAttributeSettings(string name, string prefix) : this(name) => Prefix = prefix;
        public ShaftBlockAttributeSettings(string name, string prefix, string suffix) : this(name, prefix) => Suffix = suffix;
        public ShaftBlockAttributeSettings(string name, string prefix, string suffix, int decimals) : this(name, prefix, suffix) => DecimalCount = decimals;

        public string Name { get; private set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public int DecimalCount { get; set; }

        public ShaftBlockAttributeSettings Clone()
        {
            return new ShaftBlockAttributeSettings(Name, Prefix, Suffix, DecimalCount);
        }
    }
}
