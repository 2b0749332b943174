/*
 * Option classes for the REB export: RebExportSettings holds per-record-type export flags,
 * coordinate values, the horizon name mappings and the position entries. GetExportHorizontName
 * turns a horizon name into its export name through the Horizonts list.
 */
using System.Collections.Generic;
using System.Linq;


namespace DTM.Save
{
    public class RebHorizont
    {
        public bool ShouldExport { get; set; }
        public string Name { get; set; }
        public string ExportName { get; set; }
    }

    public class HorizontItem
    {
        public string Name { get; } = "";
        public string OutputName { get; set; } = "";
        public HorizontItem(string name) => Name = name;

        /// <summary>
        /// String conversion shows OutputName rather than Name.
        /// </summary>
        public override string ToString()
        {
            return OutputName;
        }
    }

    public class RebPosition
    {
        public string Name1 { get; set; }
        public string OutputName1 { get; set; }
        public string Name2 { get; set; }
        public string OutputName2 { get; set; }
        public string Text { get; set; } = "";
    }


    public class RebExportSettings
    {
        public string Value00 { get; set; }

        public double KWXY { get; set; }
        public double KWZ { get; set; }

        /// <summary>
        /// Every record-type flag starts enabled.
        /// </summary>
        public bool Export00 { get; set; } = true;

        public bool Export45 { get; set; } = true;

        public bool Export49 { get; set; } = true;


        public bool Export57 { get; set; } = true;

        public bool Export58 { get; set; } = true;

        public bool Export59 { get; set; } = true;


        public bool Export99 { get; set; } = true;


        public List<RebHorizont> Horizonts { get; } = new List<RebHorizont>();

        public List<RebPosition> Positions { get; } = new List<RebPosition>();

        /// <summary>
        /// Returns the ExportName of the first horizon whose Name matches exactly; with no match
        /// the name itself is left-padded with spaces to at least two characters, e.g. "5" gives "
        /// 5" and "AB1" stays as it is.
        /// </summary>
        public string GetExportHorizontName(string horizont)
        {
            var result = Horizonts.FirstOrDefault(x => x.Name == horizont);
            if (result is null)
                return horizont.Substring(0).PadLeft(2);
            return result.ExportName;
        }
    }
}
