using System;

namespace _TALNORIOAttributes
{
    /// <summary>
    /// What a label shows. The first three flags are the label's elements that CreateLabel reads
    /// (7 = all three); the others name the attributes a caller labels.
    /// </summary>
    [Flags]
    public enum _123AttributesProperties
    {
        BOX = 1,
        BACKGROUND = 2,
        LEADER_LINE = 4,
        Name = 8,
        Level = 16,
        Depth = 32,
        Invert = 64,
        KKS = 128,
        FunctionalText = 256,
        Designation = 512,
        Height15 = 1024
    }
}
