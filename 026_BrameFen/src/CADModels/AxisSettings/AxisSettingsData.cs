using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels.AxisSettings
{
    /// <summary>
    /// The road axis (a polyline) the KS-Neu blocks align to: chosen in AxisSelectionView, kept by
    /// AxisSettingsNod under "AxisPlId".
    /// </summary>
    public class AxisSettingsData
    {
        public ObjectId AxisPlId { get; set; } = ObjectId.Null;

        public bool IsSelected => !AxisPlId.IsNull;
    }
}
