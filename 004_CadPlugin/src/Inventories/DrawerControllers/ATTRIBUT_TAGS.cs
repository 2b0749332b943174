namespace CadPlugin.Inventories.DrawerControllers
{
    /// <summary>
    /// Tags of the attributes the point drawers fill in the inventory blocks.
    /// </summary>
    static class ATTRIBUT_TAGS
    {
        /// <summary>
        /// Changing a value changes which block attribute gets filled, so it must match the tag in
        /// the block.
        /// </summary>
        public const string BEZEICHNUNG = "BEZEICHNUNG";
        public const string TYPE = "TYPE";
        public const string ART = "ART";
        public const string HOEHE = "HOEHE";
        public const string BETREIBER = "BETREIBER";
        public const string DATE_INSP = "DATE_INSP";
        public const string DECKELHOEHE = "DECKELHOEHE";
        public const string SOHLHOEHE = "SOHLHOEHE";
        public const string TIEFE = "TIEFE";
        public const string DURCHMESSER = "DURCHMESSER";
        public const string FUNKTION = "FUNKTION";
        public const string MATERIAL = "MATERIAL";
        public const string STATUS = "STATUS";
        public const string DMP = "DMP";
    }
}
