/*
 * Holds fixed string values as static readonly fields for the linetype toolbar code to share, so
 * every reader sees the same value for each name. The class has no instance state and its
 * constructor does nothing, so its members are read through the type itself.
 */
namespace CadPlugin.LinetypeToolbars
{
    public class ExtensionDictionaryEntries
    {
        public ExtensionDictionaryEntries()
        {
        }

        public static readonly string ObjectPersonalId = "TALNORIO_LT_PersonalHandle";


        public static readonly string ObjectGroupTypeDescription = "TALNORIO_LT_GroupObject";


        /// <summary>
        /// These four description values are short plain strings without the shared leading text
        /// that the longer values in this class carry.
        /// </summary>
        public static readonly string DescriptionAreaPolyline = "AreaPolyline";

        public static readonly string DescritptionAttributePolyline = "AttPolyline";

        public static readonly string DescriptionAttributeHatch = "AttHatch";

        public static readonly string DescriptionAttributeText = "AttText";


        public static readonly string AttributePrefix = "TALNORIO_LT_AttPrefix";

        public static readonly string AttributeSuffix = "TALNORIO_LT_AttSuffix";

        public static readonly string AttributeCurrentText = "TALNORIO_LT_AttCurrText";
        

        public static readonly string AttributeTextLinkId = "TALNORIO_LT_AttText_Link";

        public static readonly string AttributePolylineLinkId = "TALNORIO_LT_AttPoly_Link";

        public static readonly string AreaPolylineLinkId = "TALNORIO_LT_AreaPoly_Link";


        public static readonly string TableId = "TALNORIO_LT_Table";
    }
}
