/*
 * Holds layer names and entity ids, kept in separate lists for debug and regular output.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Marking.Models {
    internal class SectionEntities
    {
        public List<string> DebugLayers { get; } = new();
        public List<string> Layers { get; } = new();
        public List<ObjectId> DebugEntities { get; } = new();
        public List<ObjectId> Entities { get; } = new();
    }
}
