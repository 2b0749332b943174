using Interop.C123YardXRXLib;

namespace C123InteropWrapper
{
    /// <summary>
    /// The project's wrapper over the C123Yard module's COM objects that the sewage network editor
    /// works with (longitudinal sections, their terrains and rows, the drawing's section list, road
    /// axes). Creating it creates the COM objects; a COMException (module not registered) goes to
    /// the caller (LSCOMWrapper.CreateWrapper shows it).
    /// </summary>
    public class COM123CADWrapper
    {
        public Co123Sect Sect { get; }
        public Co123SectTerrain SectTerrain { get; }
        public Co123SectTableRow SectTableRow { get; }
        public CoDwg Dwg { get; }
        public I123RoadAxis RoadAxis { get; }

        public COM123CADWrapper()
        {
            Sect = new Co123SectClass();
            SectTerrain = new Co123SectTerrainClass();
            SectTableRow = new Co123SectTableRowClass();
            Dwg = new CoDwgClass();
            RoadAxis = new Co123RoadAxisClass();
        }
    }
}
