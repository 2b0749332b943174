using System;
using System.Collections.Generic;

namespace SewageCommands.CreateShaftBlock
{
    /// <summary>
    /// The drawing's blocks for the shaft dialog: every block by name with its attribute tags, and
    /// the names of the blocks the user selected (the survey points).
    /// </summary>
    public class ExistingBlocks
    {
        public Dictionary<String, IEnumerable<String>> AllBlocks { get; } = new Dictionary<string, IEnumerable<string>>();

        public List<String> SelectedBlockNames { get; } = new List<string>();
    }
}
