/*
 * Keeps one sewage network drawn in a document and its drawing settings stored in the network's
 * dictionary. The constructor resolves the layout subdictionary and settles the settings. The
 * concrete layout object is chosen by the LayoutDraw mode and created lazily by the first draw or
 * settings update, or restored by LoadLayoutFromNod. Drawing and settings changes go through that
 * layout and are followed by a label refresh. Deleting all entities drops the layout, so the next
 * call builds a new one.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using BrameFen.CADModels.NamedObjectsDictionary;
using BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using System.Collections.Generic;
using CadPlugin.Common;

namespace BrameFen.CADModels
{
    class CadDrawer
    {
        public Document Document { get; }

        /// <summary>
        /// ObjectId of the layout subdictionary under the network's dictionary, created in the
        /// constructor if absent and handed to every LayoutHelper.
        /// </summary>
        public ObjectId LayoutId { get; private set; }

        private SewageNetworkNod networkNod { get; }

        /// <summary>
        /// Null until CreateLayout runs, and again after DeleteAllVisibleEntities.
        /// </summary>
        private Layouts.ILayout layout { get; set; }

        private DrawingSettings currentSettings { get; }

        public Layouts.LayoutModes CurrentMode { get; private set; }

        private DrawingSettingsNOD settingsNod { get; set; }

        private DwgDataNODManager dwgData { get; }

        /// <summary>
        /// Callers get a copy, so only UpdateSettings changes the drawing settings.
        /// </summary>
        public DrawingSettings Settings => currentSettings.Clone();

        private ISewageNetwork network { get; }

        private EntityDataManager xdata { get; }

        public CadDrawer(
            Document document,
            ISewageNetwork network,
            SewageNetworkNod networkNod,
            DrawingSettings initialSettings = null)
        {
            Document = document;
            this.networkNod = networkNod;
            this.network = network;
            // The editor keeps entity data through its one EntityDataManager (was XDataManager).
            this.xdata = CadPlugin.DI.Get<EntityDataManager>();

            // The layout subdictionary is opened or created and committed first, so LayoutId is
            // set before any layout exists.
            using (var transaction = document.StartTransaction())
            {
                var networkDic = transaction.GetObjectRead<DBDictionary>(networkNod.GetDictionaryForNetwork(network.Id));
                var dictionary = networkDic.OpenOrCreateSubDictionary(transaction, NodLayoutBase.LayoutDataEntry);
                LayoutId = dictionary.ObjectId;
                transaction.Commit();
            }

            // The settings are kept in the network's drawing data (its DwgData section tree).
            dwgData = new DwgDataNODManager(document, networkNod.GetDictionaryForNetwork(network.Id));
            settingsNod = dwgData.GetSection<DrawingSettingsNOD>();

            // Settings come from a copy of initialSettings, else from those stored in the drawing,
            // else defaults. They are saved back at once so the stored settings match what this
            // instance uses.
            var settings = initialSettings?.Clone();

            if (settings == null)
            {
                settings = settingsNod.Load() ?? new DrawingSettings();
            }

            currentSettings = settings;

            settingsNod.Save(currentSettings);
        }

        public void LoadLayoutFromNod()
        {
            // With redraw false nothing is deleted or drawn; the layout object is rebuilt around
            // what LoadFromNod reads.
            CreateLayout(redraw: false);
            layout.LoadFromNod();
        }

        public void DrawElements(IEnumerable<SewageElement> elements)
        {
            // Without a layout, CreateLayout runs with redraw, which deletes everything and draws
            // the whole network before the given elements are drawn.
            if (layout == null)
                CreateLayout();

            layout.DrawElements(elements);
            RefreshLabels();
        }

        public void DrawWithDelete(IEnumerable<SewageElement> elements)
        {
            if (layout == null)
                CreateLayout();

            layout.DrawElementsWithDelete(elements);
            RefreshLabels();
        }

        public void DeleteAllVisibleEntities()
        {
            // After this no layout exists, and the next draw or settings change builds a new one.
            layout?.DeleteLayout();
            layout = null;
            // The labels go with them (LabelManager.DeleteAll), read through the network's
            // dictionary found at the start: DwgDataManager.DeleteNetwork has already taken it
            // out of the drawing's dictionary.
            var labels = new Labels.LabelManager();
            var labelsNod = dwgData.GetSection<LabelsNOD>();
            labelsNod.Load(labels);
            using (var tw = Document.StartTransaction())
                labels.DeleteAll(tw);
            labelsNod.Save(labels);
        }

        public void DeleteVisibleEntities(IEnumerable<SewageElement> elements)
        {
            layout?.DeleteElements(elements);
        }

        private void CreateLayout(bool redraw = true)
        {
            // With redraw, all entities and labels of the old layout are removed first.
            if (redraw)
                DeleteAllVisibleEntities();

            var helper = new Layouts.LayoutHelper(Document, network.Id, "Sewage network -" + network.Id, xdata, currentSettings, LayoutId);
            // A mode not listed leaves layout as it was.
            switch (currentSettings.LayoutDraw)
            {
                case Layouts.LayoutModes.Layout2d:
                    layout = new Layouts.Layout2d(helper);
                    break;
                case Layouts.LayoutModes.Layout3d:
                    layout = new Layouts.Layout3d(helper);
                    break;
                case Layouts.LayoutModes.Layout3dVisual:
                    layout = new Layouts.Layout3dVisual(helper);
                    break;
                case Layouts.LayoutModes.DIN:
                    layout = new Layouts.LayoutDIN(helper);
                    break;
                default:
                    break;
            }

            // Redraw puts every element of the network into the new layout.
            if (redraw)
                layout.DrawElements(network.GetAllElements());
        }

        public void UpdateSettings(DrawingSettings newSettings)
        {
            var old = Settings.Clone();

            // AssignFrom changes currentSettings in place, the same instance passed to
            // LayoutHelper, rather than replacing it.
            currentSettings.AssignFrom(newSettings);

            // A missing layout or a changed LayoutDraw rebuilds the layout and redraws all
            // elements. Otherwise the existing layout adapts to the difference from the old
            // settings.
            if (layout == null || old.LayoutDraw != newSettings.LayoutDraw)
            {
                CreateLayout();
            }
            layout.UpdateDrawingSettings(old, network.GetAllElements());
            layout.RefreshColors(network);

            // newSettings itself is saved after currentSettings has taken its values.
            settingsNod.Save(newSettings);
            RefreshLabels();
        }

        /// <summary>
        /// Labels follow the network and the drawing settings; LabelManager keeps their ids in the
        /// network's dictionary.
        /// </summary>
        private void RefreshLabels()
        {
            // Only a concrete SewageNetwork gets its labels refreshed; any other ISewageNetwork
            // leaves them as they are.
            if (network is SewageNetwork sewageNetwork)
                new Labels.LabelManager().Refresh(Document, networkNod.GetDictionaryForNetwork(network.Id), sewageNetwork, currentSettings);
        }

        public ElementEntities GetEntities(int elementId)
        {
            // Null when no layout has been created yet.
            return layout?.GetEntities(elementId);
        }
    }
}
