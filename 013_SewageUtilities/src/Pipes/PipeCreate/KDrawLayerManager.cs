using Autodesk.AutoCAD.DatabaseServices;

namespace SewageUtilities.Pipes.PipeCreate
{
    /// <summary> The layers KDraw draws on, added to the drawing when missing. </summary>
    public static class KDrawLayerManager
    {
        public static readonly string PipeLayerName = "123_Kanal_Haltung";
        public static readonly string pipeColoredLayerName = "123_Kanal_Haltung_Farbe";
        public static readonly string pipeTextLayerName = "123_Kanal_Haltung_Text";
        public static readonly string pipe3dPolyLayerName = "123_Kanal_Haltung_3D";

        /// <summary>
        /// The caller owns the transaction and passes the layer table open for read or write.
        /// </summary>
        public static void InitializeLayers(Transaction tr, LayerTable lt)
        {
            foreach (var name in new[] { PipeLayerName, pipeColoredLayerName, pipeTextLayerName, pipe3dPolyLayerName })
            {
                if (lt.Has(name))
                    continue;
                // Upgraded only for the first missing layer; later iterations find the table
                // writable.
                if (!lt.IsWriteEnabled)
                    lt.UpgradeOpen();
                var layer = new LayerTableRecord { Name = name };
                lt.Add(layer);
                // A new record must be added to the transaction, or it is not committed with it.
                tr.AddNewlyCreatedDBObject(layer, true);
            }
        }
    }
}
