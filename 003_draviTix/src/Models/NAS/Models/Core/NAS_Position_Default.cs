using MyUtilities.Geometry;

namespace _draviTix.Models.NAS.Models.Core
{
    /// <summary> A NAS object with a point geometry (gml:Point), drawn as a small circle. </summary>
    public class NAS_Position_Default : NASItemNode
    {
        public Point3d? Position { get; set; }
    }

    /// <summary> An object that carries a point id ("punktkennung"), e.g. a boundary point. </summary>
    public interface IPunktkennung
    {
        string Punktkennung { get; }
    }

    /// <summary> An object whose position places the point id of the object it belongs to. </summary>
    public interface IPunktkennungPosition
    {
        Point3d? Position { get; }
    }

    /// <summary>
    /// A point object with a point id (AX_Grenzpunkt, AX_Aufnahmepunkt, ...); its position comes
    /// from the point locations (AX_Punktort…) that refer to it.
    /// </summary>
    public class NAS_Punktkennung_Default : NASItemNode, IPunktkennung
    {
        public string Punktkennung { get; set; }
    }
}
