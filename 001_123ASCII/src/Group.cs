using System.Collections.Generic;
using System.ComponentModel;

namespace _123ASCII
{
    /// <summary>
    /// Points drawn alike: their layer and block, and the block's attributes filled from the row.
    /// </summary>
    public class Group
    {
        [DisplayName("Gruppe")]
        public string GroupName { get; set; }
        public string Layer { get; set; }
        [DisplayName("Block")]
        public string BlockName { get; set; }

        [Browsable(false)]
        public BindingList<MyAttribute> Attributes { get; } = new BindingList<MyAttribute>();

        public Group(string name, string layer)
        {
            GroupName = name;
            Layer = layer;
            BlockName = "";
        }

        /// <summary>The attribute of the tag; null when the group has none.</summary>
        public MyAttribute GetAttribute(string tag)
        {
            foreach (var attribute in Attributes)
                if (attribute.Tag == tag)
                    return attribute;
            return null;
        }

        /// <summary>Gives the group an attribute for each tag of its block it lacks.</summary>
        internal void AddAttributes(IEnumerable<string> tags)
        {
            foreach (var tag in tags)
                if (GetAttribute(tag) == null)
                    Attributes.Add(new MyAttribute { Tag = tag });
        }
    }

    /// <summary>
    /// One attribute of a block: Prefix + (Value when FixedValue, else the row's cell at Column) + Sufix.
    /// </summary>
    public class MyAttribute
    {
        public string Tag { get; set; }
        [DisplayName("Spalte")]
        public int Column { get; set; } = -1;
        [DisplayName("Fester Wert")]
        public bool FixedValue { get; set; }
        [DisplayName("Wert")]
        public string Value { get; set; } = "";
        [DisplayName("Präfix")]
        public string Prefix { get; set; } = "";
        [DisplayName("Suffix")]
        public string Sufix { get; set; } = "";
    }
}
