/*
 * Holds the context that one layout's entities share: document, network id, entity data manager,
 * settings, dictionary id and layer name. Colours for pipes and shafts come from a
 * LayoutColorSource built once from the settings given to the constructor.
 */
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.Common;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

namespace BrameFen.CADModels.Layouts
{
    internal class LayoutHelper
    {
        #region Public Properties

        public Document Doc { get; }
        public int NetworkId { get; }
        public EntityDataManager XData { get; }
        public ILayoutSettings Settings { get; }
        public ObjectId LayoutDBDictionaryId { get; }
        public string LayerName { get; set; }
        private LayoutColorSource ColorSource { get; }

        #endregion Public Properties

        #region Constructor

        public LayoutHelper(Document doc, int networkId, string layerName, EntityDataManager xData, ILayoutSettings settings, ObjectId layoutDBDic)
        {
            Doc = doc;
            NetworkId = networkId;
            XData = xData;
            Settings = settings;
            LayoutDBDictionaryId = layoutDBDic;
            LayerName = layerName;

            ColorSource = new LayoutColorSource(settings);
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Deletes the layer named by LayerName at the time of the call, since the name can be
        /// reassigned after construction.
        /// </summary>
        public void DeleteLayer()
        {
            CadPlugin.Common.CADLayerHelper.DeleteLayers(Doc.Database, new[] { LayerName });
        }

        public Color GetColor(Pipe p) => ColorSource.GetColor(p);

        public Color GetColor(Shaft s) => ColorSource.GetColor(s);



        #endregion Public Methods
    }
}
