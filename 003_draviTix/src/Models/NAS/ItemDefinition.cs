using Autodesk.AutoCAD.ApplicationServices;
using CadPlugin.Common;

namespace _draviTix.Models.NAS
{
    /// <summary>
    /// The name of a NAS object type (e.g. "AX_Flurstueck") and whether its objects are drawn. The
    /// selected order lists these, and each definition carries its own.
    /// </summary>
    public class NASTypeName
    {
        public NASTypeName(string id, bool draw)
        {
            Id = id;
            Draw = draw;
        }

        public string Id { get; }
        public bool Draw { get; set; }
    }

    /// <summary>
    /// How the objects of one NAS type are drawn: their layers (outline, hatch, outlines that could
    /// not be hatched) and colours.
    /// </summary>
    public class ItemDefinition
    {
        public ItemDefinition(string id, bool draw, System.Drawing.Color color, System.Drawing.Color hatchColor, bool isPredefined = true)
        {
            Name = new NASTypeName(id, draw);
            Color = color;
            HatchColor = hatchColor;
            IsPredefined = isPredefined;
        }

        public NASTypeName Name { get; }

        /// <summary> Types the program knows by itself; the others are added as they are found in a file. </summary>
        public bool IsPredefined { get; }

        public string LayerName => "NAS_" + Name.Id;
        public string LayerNameHatch => LayerName + "_Hatch";
        public string LayerNameInvalidPolyline => LayerName + "_Invalid";

        public System.Drawing.Color Color { get; set; }
        public System.Drawing.Color HatchColor { get; set; }

        /// <summary> Adds the outline and hatch layers to the document when missing. </summary>
        public void VerifyLayerExists(Document doc)
        {
            CADLayerHelper.AddLayerIfDoesntExist(doc.Database, LayerName);
            CADLayerHelper.AddLayerIfDoesntExist(doc.Database, LayerNameHatch);
        }

        public void VerifyPolylineErrorLayerExists(Document doc)
        {
            CADLayerHelper.AddLayerIfDoesntExist(doc.Database, LayerNameInvalidPolyline);
        }
    }
}
