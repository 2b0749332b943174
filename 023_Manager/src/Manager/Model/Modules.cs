namespace Manager.Model
{
    /// <summary>
    /// Licensed modules, numbered as the rows of the module status table (Lageplan, Achstrassierung,
    /// Längenschnitt, Querschnitte, Alkis NAS, Inventary, Dc, Refurbish) and as the module numbers
    /// the plug-ins ask the licence module about.
    /// </summary>
    public enum Modules
    {
        R123 = 0,
        A123 = 1,
        L123 = 2,
        R123_POST = 3,
        MAPGRAPH = 4,
        REPORT123 = 5,
        WSC123 = 6,
        REFURBISH = 7
    }
}
