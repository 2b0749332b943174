using System;
using System.Collections.Generic;

namespace SewageCommands.CreateShaftBlock
{
    /// <summary>
    /// One block chosen in the shaft dialog, with the format settings of its attributes by tag.
    /// </summary>
    public class ShaftBlockSettings
    {
        public ShaftBlockSettings(string blockName) => BlockName = blockName;

        public string BlockName { get; }

        public Dictionary<String, ShaftBlockAttributeSettings> Attributes { get; } = new Dictionary<string, ShaftBlockAttributeSettings>();
    }
}
