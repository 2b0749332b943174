/*
 * Holds attribute tag names as compile-time string constants, mostly taken over from
 * ATTRIBUT_TAGS, so callers name tags through one class.
 */
namespace CadPlugin.Inventories.DrawerControllers.Helpers
{
    /// <summary>
    /// Tags of the attributes the point drawers of the connection and special structure types
    /// fill in their blocks.
    /// </summary>
    static class Attributes
    {
        /// <summary>
        /// Being const, each value is copied in when this assembly is compiled, so a changed
        /// ATTRIBUT_TAGS value needs a rebuild here.
        /// </summary>
        public const string BEZEICHNUNG = ATTRIBUT_TAGS.BEZEICHNUNG;
        public const string TYPE = ATTRIBUT_TAGS.TYPE;
        public const string ART = ATTRIBUT_TAGS.ART;
        /// <summary>
        /// Spelled out here rather than taken from ATTRIBUT_TAGS, so it does not follow changes
        /// there.
        /// </summary>
        public const string ARTANSCHLUSS = "ARTANSCHLUSS";
        public const string HOEHE = ATTRIBUT_TAGS.HOEHE;
        public const string BETREIBER = ATTRIBUT_TAGS.BETREIBER;
        public const string DATE_INSP = ATTRIBUT_TAGS.DATE_INSP;
        public const string DECKELHOEHE = ATTRIBUT_TAGS.DECKELHOEHE;
        public const string SOHLHOEHE = ATTRIBUT_TAGS.SOHLHOEHE;
        public const string TIEFE = ATTRIBUT_TAGS.TIEFE;
        public const string DURCHMESSER = ATTRIBUT_TAGS.DURCHMESSER;
        public const string FUNKTION = ATTRIBUT_TAGS.FUNKTION;
        public const string MATERIAL = ATTRIBUT_TAGS.MATERIAL;
        public const string STATUS = ATTRIBUT_TAGS.STATUS;
    }
}
