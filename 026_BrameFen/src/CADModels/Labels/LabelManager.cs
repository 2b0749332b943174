using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using BrameFen.CADModels.AttributeSettings;
using BrameFen.CADModels.AxisSettings;
using BrameFen.CADModels.Layouts;
using BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods;
using CadPlugin.Common;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrameFen.CADModels.Labels
{
    /// <summary>
    /// All labels of one network: pipe and shaft labels of the main path, connection pipe labels
    /// (texts, AP blocks, station texts), connection start shaft blocks and the KH-Neu blocks.
    /// Which kinds are drawn follows the drawing settings; the ids of what is drawn are kept in
    /// the network's "DwgData/Labels" dictionary (LabelsNOD), so the labels are found again after
    /// the drawing is saved and opened.
    /// </summary>
    public class LabelManager
    {
        public const string LayerSuffix = "_Labels";

        private readonly List<PipeLabel> pipeLabels = new List<PipeLabel>();
        private readonly List<ShaftLabel> shaftLabels = new List<ShaftLabel>();
        private readonly List<ConnectionPipeLabel> connectionPipeLabels = new List<ConnectionPipeLabel>();
        private readonly List<ConnectionPipeAPLabel> connectionPipeAPLabels = new List<ConnectionPipeAPLabel>();
        private readonly List<ConnectionPipeStationLabel> connectionPipeStationLabels = new List<ConnectionPipeStationLabel>();
        private readonly List<ConnectionShaftStartLabel> connectionStartShaftLabels = new List<ConnectionShaftStartLabel>();

        public IEnumerable<PipeLabel> PipeLabels => pipeLabels;
        public IEnumerable<ShaftLabel> ShaftLabels => shaftLabels;
        public IEnumerable<ConnectionPipeLabel> ConnectionPipeLabels => connectionPipeLabels;
        public IEnumerable<ConnectionPipeAPLabel> ConnectionPipeAPLabels => connectionPipeAPLabels;
        public IEnumerable<ConnectionPipeStationLabel> ConnectionPipeStationLabels => connectionPipeStationLabels;
        public IEnumerable<ConnectionShaftStartLabel> ConnectionStartShaftLabel => connectionStartShaftLabels;
        public KHNeuBlocksLabels KhNeuBlocks { get; } = new KHNeuBlocksLabels();

        /// <summary> Takes labels read from the drawing; a null list leaves that kind as it is. </summary>
        public void AssignExisting(IEnumerable<PipeLabel> pipes,
                                   IEnumerable<ShaftLabel> shafts,
                                   IEnumerable<ConnectionPipeLabel> connectionPipes,
                                   IEnumerable<ConnectionPipeAPLabel> connectionPipesAP,
                                   IEnumerable<ConnectionPipeStationLabel> connectionPipesStation,
                                   IEnumerable<ConnectionShaftStartLabel> connectionStartShafts)
        {
            Assign(pipeLabels, pipes);
            Assign(shaftLabels, shafts);
            Assign(connectionPipeLabels, connectionPipes);
            Assign(connectionPipeAPLabels, connectionPipesAP);
            Assign(connectionPipeStationLabels, connectionPipesStation);
            Assign(connectionStartShaftLabels, connectionStartShafts);
        }

        private static void Assign<T>(List<T> target, IEnumerable<T> source)
        {
            if (source == null)
                return;
            target.Clear();
            target.AddRange(source);
        }

        /// <summary>
        /// Reads the network's labels from the drawing, draws or removes each kind as the settings
        /// say, and stores them again.
        /// </summary>
        public void Refresh(Document doc, ObjectId networkDictionary, SewageNetwork network, DrawingSettings settings)
        {
            var nods = new DwgDataNODManager(doc, networkDictionary);
            nods.GetSection<LabelsNOD>().Load(this);
            var axis = new AxisSettingsData();
            nods.GetSection<AxisSettingsNod>().Load(axis);
            using (var tw = doc.StartTransaction())
            {
                Update(tw, "Sewage network -" + network.Id + LayerSuffix, network, settings, axis);
                tw.Commit();
            }
            nods.GetSection<LabelsNOD>().Save(this);
        }

        public void Update(TransactionWrapper tw, string layerName, SewageNetwork network, DrawingSettings settings, AxisSettingsData axis)
        {
            tw.Db.AddLayerIfDoesntExist(layerName);
            bool is2d = settings.LayoutDraw == LayoutModes.Layout2d;

            Sync(pipeLabels, settings.DrawPipeLabel ? network.GetMainPathPipes() : null, p => p.Id, id => new PipeLabel(id), l => l.Id,
                (l, p) => l.CreateOrUpdate(tw, layerName, p, (Shaft)network.GetPrevious(p), (Shaft)network.GetNext(p), is2d, settings.LabelScale),
                l => l.Delete(tw));

            var mainModifier = new MainShaftAttributeModifier();
            Sync(shaftLabels, settings.DrawShaftLabel ? network.GetMainPathShafts() : null, s => s.Id, id => new ShaftLabel(id), l => l.Id,
                (l, s) => l.CreateOrUpdate(tw, layerName, s, network, mainModifier, null, is2d),
                l => l.Delete(tw));

            // Connection pipes end on a main pipe (at a station) or in a shaft (input pipes).
            var toPipes = network.GetAllConnectionPipes().ToList();
            var connections = toPipes.Concat(network.GetAllInputPipes()).ToList();
            Sync(connectionPipeLabels, settings.DrawConnectionPipeLabel ? connections : null, p => p.Id, id => new ConnectionPipeLabel(id), l => l.Id,
                (l, p) => l.CreateOrUpdate(tw, layerName, p, network.GetConnectionStartShaft(p), is2d, settings.LabelConnectionScale),
                l => l.Delete(tw));
            Sync(connectionPipeAPLabels, settings.DrawConnectionAPLabel ? connections : null, p => p.Id, id => new ConnectionPipeAPLabel(id), l => l.Id,
                (l, p) => l.CreateOrUpdate(tw, layerName, p, (SewageElement)network.GetEndPipe(p) ?? network.GetEndShaft(p),
                    network.GetConnectionPosition(p.Id), network.GetConnectionStartShaft(p), is2d),
                l => l.Delete(tw));
            Sync(connectionPipeStationLabels, settings.DrawConnectionStationLabel ? toPipes : null, p => p.Id, id => new ConnectionPipeStationLabel(id), l => l.Id,
                (l, p) => l.CreateOrUpdate(tw, layerName, p, network.GetEndPipe(p), network.GetConnectionPosition(p.Id), is2d, settings.LabelConnectionScale),
                l => l.Delete(tw));

            var connectionModifier = new ConnectionShaftAttributeModifier();
            var startShafts = connections.Select(network.GetConnectionStartShaft).OfType<ConnectionStartShaft>();
            Sync(connectionStartShaftLabels, settings.DrawConnStartShaftBlocks ? startShafts : null, s => s.Id, id => new ConnectionShaftStartLabel(id), l => l.Id,
                (l, s) => l.CreateOrUpdate(tw, layerName, s, network, connectionModifier, null, is2d),
                l => l.Delete(tw));

            if (settings.DrawKSNeuBlocks)
                KhNeuBlocks.Update(tw, layerName, network, is2d, axis ?? new AxisSettingsData());
            else
                KhNeuBlocks.DeleteAll(tw);
        }

        /// <summary> Erases every label of the network. </summary>
        public void DeleteAll(TransactionWrapper tw)
        {
            foreach (var l in pipeLabels) l.Delete(tw);
            foreach (var l in shaftLabels) l.Delete(tw);
            foreach (var l in connectionPipeLabels) l.Delete(tw);
            foreach (var l in connectionPipeAPLabels) l.Delete(tw);
            foreach (var l in connectionPipeStationLabels) l.Delete(tw);
            foreach (var l in connectionStartShaftLabels) l.Delete(tw);
            pipeLabels.Clear();
            shaftLabels.Clear();
            connectionPipeLabels.Clear();
            connectionPipeAPLabels.Clear();
            connectionPipeStationLabels.Clear();
            connectionStartShaftLabels.Clear();
            KhNeuBlocks.DeleteAll(tw);
        }

        /// <summary>
        /// One label per element (made when missing, then drawn); labels of elements no longer
        /// given are deleted. No elements (null) deletes all labels of the kind.
        /// </summary>
        private static void Sync<TLabel, TElement>(List<TLabel> labels, IEnumerable<TElement> elements,
            Func<TElement, int> elementId, Func<int, TLabel> create, Func<TLabel, int> labelId,
            Action<TLabel, TElement> update, Action<TLabel> delete)
        {
            var wanted = (elements ?? Enumerable.Empty<TElement>()).ToList();
            var ids = new HashSet<int>(wanted.Select(elementId));
            foreach (var label in labels.Where(x => !ids.Contains(labelId(x))).ToList())
            {
                delete(label);
                labels.Remove(label);
            }
            foreach (var element in wanted)
            {
                var label = labels.FirstOrDefault(x => labelId(x) == elementId(element));
                if (label == null)
                    labels.Add(label = create(elementId(element)));
                update(label, element);
            }
        }
    }
}
