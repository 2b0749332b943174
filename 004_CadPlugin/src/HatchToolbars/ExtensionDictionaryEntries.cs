/*
 * Holds the fixed key strings under which the hatch toolbar stores data in entity extension
 * dictionaries, and the role values stored under the group-type key. The export code uses these
 * keys to check that a picked object is an area polyline, to follow link ids between related
 * objects, and to find table names. As these strings are saved in drawings, changing one leaves
 * data written under the old key unreadable.
 */
namespace CadPlugin.HatchToolbars
{
    public class ExtensionDictionaryEntries
    {

        public static readonly string ObjectPersonalId = "TALNORIO_HT_PersonalHandle";
        public static readonly string ObjectGroupTypeDescription = "TALNORIO_HT_GroupObject";

        /// <summary>
        /// Role values are compared with what is stored under ObjectGroupTypeDescription; the
        /// export accepts only DescriptionAreaPolyline.
        /// </summary>
        public static readonly string DescriptionAreaPolyline = "AreaPolyline";
        
        public static readonly string DescriptionAreaHatch = "AreaHatch";

        public static readonly string DescritptionAttributePolyline = "AttPolyline";
        public static readonly string DescriptionAttributeHatch = "AttHatch";
        public static readonly string DescriptionAttributeText = "AttText";

        public static readonly string AttributePrefix = "TALNORIO_HT_AttPrefix";
        public static readonly string AttributeSuffix = "TALNORIO_HT_AttSuffix";
        public static readonly string AttributeCurrentText = "TALNORIO_HT_AttCurrText";

        /// <summary>
        /// The link keys hold object ids. The area polyline carries AttributeTextLinkId and
        /// AreaHatchLinkId, and the attribute text carries the attribute hatch and polyline links.
        /// </summary>
        public static readonly string AttributeTextLinkId = "TALNORIO_HT_AttText_Link";
        public static readonly string AttributeHatchLinkId = "TALNORIO_HT_AttHatch_Link";
        public static readonly string AttributePolylineLinkId = "TALNORIO_HT_AttPoly_Link";

        public static readonly string AreaPolylineLinkId = "TALNORIO_HT_AreaPoly_Link";
        public static readonly string AreaHatchLinkId = "TALNORIO_HT_AreaHatch_Link";

        /// <summary>
        /// Stored on the attribute text; its values are table names, each a key in the toolbar's
        /// Tables dictionary.
        /// </summary>
        public static readonly string TableId = "TALNORIO_HT_Table";
    }
}
