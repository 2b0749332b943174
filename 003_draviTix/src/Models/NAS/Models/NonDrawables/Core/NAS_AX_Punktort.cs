using _draviTix.Models.NAS.Models.Core;
using MyUtilities.Geometry;

namespace _draviTix.Models.NAS.Models.NonDrawables.Core
{
    /// <summary>
    /// A point location (AX_PunktortAG/AU/TA): the position of the point object it belongs to
    /// ("istTeilVon"), with the accuracy class of the coordinates ("genauigkeitsstufe"); drawn as a
    /// precision block.
    /// </summary>
    public abstract class NAS_AX_Punktort : NASItemNode, IPunktkennungPosition
    {
        public Point3d? Position { get; set; }
        public string Genauigkeitsstufe { get; set; }
    }

    public class NAS_AX_PunktortAG : NAS_AX_Punktort { }
    public class NAS_AX_PunktortAU : NAS_AX_Punktort { }
    public class NAS_AX_PunktortTA : NAS_AX_Punktort { }
}
