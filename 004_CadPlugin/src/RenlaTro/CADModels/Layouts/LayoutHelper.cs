/*
 * Carries the per-network context that every layout mode shares: the document, network id, XData
 * manager, settings and layout dictionary id. It also owns the network's layer; the constructor
 * creates it and DeleteLayer removes it.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.RenlaTro.CADModels.SewageColors;

namespace CadPlugin.RenlaTro.CADModels.Layouts
{
    class LayoutHelper
    {
        public Document Doc { get; }
        public int NetworkId { get; }
        public XDataManager XData { get; }
        /// <summary>
        /// Read through Settings on each access, so replaced colours show up at once.
        /// </summary>
        public IColors Colors => Settings.Colors;
        public ILayoutSettings Settings { get; }
        public ObjectId LayoutDBDictionaryId { get; }
        public string LayerName { get; set; }
        public LayoutHelper(Document doc, int networkId, XDataManager xData, ILayoutSettings settings, ObjectId layoutDBDic)
        {
            Doc = doc;
            NetworkId = networkId;
            XData = xData;
            Settings = settings;
            LayoutDBDictionaryId = layoutDBDic;
            // Network 7 gives "Sewage network -7"; the name can be reassigned, and DeleteLayer
            // uses the current value.
            LayerName = "Sewage network -" + NetworkId;

            doc.Database.AddLayerIfDoesntExist(LayerName);
        }

        public void DeleteLayer()
        {
            Doc.Database.DeleteLayers(LayerName);
        }


    }
}
