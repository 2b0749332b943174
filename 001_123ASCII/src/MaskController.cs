using System.Collections.Generic;

namespace _123ASCII
{
    /// <summary>
    /// The column assignment made in the mask form: coordinate columns, what the points are drawn
    /// as, the groups and the line connections.
    /// </summary>
    public class MaskController
    {
        public int XCoordinate = -1;
        public int YCoordinate = -1;
        public int ZCoordinate = -1;
        public MaskType Type = MaskType.Points;
        public BlockGoup GroupBlock = BlockGoup.Block;
        /// <summary>The group of every point when GroupBlock is Block.</summary>
        public Group SingleGroup = new Group("Alle Punkte", "0");
        /// <summary>One group per value of the grouping column when GroupBlock is Group.</summary>
        public List<Group> Groups = new List<Group>();
        public int SelectedGroupingColumn = -1;
        public LineConnectionSettings LineConnectionSettings = new LineConnectionSettings();

        /// <summary>The group named so (the last of that name), or null.</summary>
        public Group GetGroup(string name)
        {
            Group group = null;
            foreach (Group g in Groups)
                if (g.GroupName == name)
                    group = g;
            return group;
        }

        /// <summary>The name of the group the row belongs to.</summary>
        internal string GetGroupName(List<string> cells)
        {
            if (Type == MaskType.Blocks && GroupBlock == BlockGoup.Group)
                return cells.Count > SelectedGroupingColumn ? cells[SelectedGroupingColumn] : "";
            return SingleGroup.GroupName;
        }
    }
}
