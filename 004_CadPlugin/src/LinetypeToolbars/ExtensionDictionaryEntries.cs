namespace CadPlugin.LinetypeToolbars
{
    /// <summary>
    /// Key names used in entity extension dictionaries; changing a value leaves data stored under
    /// the old key unread.
    /// </summary>
    public class ExtensionDictionaryEntries
    {
        // Object must have a personal handle: the entity must own his handle.
        public static readonly string ObjectPersonalId = "TALNORIO_LT_PersonalHandle";
        // Type of polyline:
        public static readonly string ObjectGroupTypeDescription = "TALNORIO_LT_GroupObject";
        /// <summary>
        /// Values stored under ObjectGroupTypeDescription to tell the kind of grouped object apart.
        /// </summary>
        public static readonly string DescriptionAreaPolyline = "AreaPolyline";
        public static readonly string DescritptionAttributePolyline = "AttPolyline";
        public static readonly string DescriptionAttributeHatch = "AttHatch";
        public static readonly string DescriptionAttributeText = "AttText";
        // Attribute data
        public static readonly string AttributePrefix = "TALNORIO_LT_AttPrefix";
        public static readonly string AttributeSuffix = "TALNORIO_LT_AttSuffix";
        public static readonly string AttributeCurrentText = "TALNORIO_LT_AttCurrText";
        // Area polyline holds a link to the attribute text.
        public static readonly string AttributeTextLinkId = "TALNORIO_LT_AttText_Link";
        // AttributeText holds a link to the attribute boundaries.
        public static readonly string AttributePolylineLinkId = "TALNORIO_LT_AttPoly_Link";
        // Boundary polyline link holds a link to the area boundaries.
        public static readonly string AreaPolylineLinkId = "TALNORIO_LT_AreaPoly_Link";
        // Table: Handle of NOD Dic Entry
        public static readonly string TableId = "TALNORIO_LT_Table";

        public ExtensionDictionaryEntries()
        {
        }
    }
}
