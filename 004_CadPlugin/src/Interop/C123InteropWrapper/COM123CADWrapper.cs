using Interop.C123YardXRXLib;

namespace C123InteropWrapper
{
    /// <summary>
    /// The project's wrapper over the C123Yard module's COM objects that the sewage network editor
    /// works with (longitudinal sections, their terrains and rows, the drawing's section list, road
    /// axes). Creating it creates the COM objects; a COMException (module not registered) goes to
    /// the caller (LSCOMWrapper.CreateWrapper shows it).
    /// </summary>
    public class COM123CADWrapper : System.IDisposable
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

        /// <summary>
        /// Releases the COM objects; every caller holds the wrapper in a using block.
        /// </summary>
        public void Dispose()
        {
            foreach (var o in new object[] { Sect, SectTerrain, SectTableRow, Dwg, RoadAxis })
                if (o != null && System.Runtime.InteropServices.Marshal.IsComObject(o))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
        }
    }
}
