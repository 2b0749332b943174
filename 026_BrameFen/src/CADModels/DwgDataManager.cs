/*
 * Keeps two views of the sewage networks stored in the drawing: a list of every stored network's
 * id and name, and a dictionary of the networks loaded into memory, each with its own drawer and
 * highlight state. A network must be loaded, through LoadNetwork or AddAndSaveNewNetwork, before
 * it can be drawn, hidden, highlighted or redrawn. Otherwise those methods throw
 * SewageNetworkManagerException. Saving updates the list and then writes the network to storage.
 * Deleting removes the network from the list, from storage and from the drawing. Picking an entity
 * reads the network id from its extension data, or from that of the block holding it, and loads
 * that network if needed.
 */
using _TALNORIOAttributes;
using CadPlugin.Common;
using KSopt.Exceptions;
using BrameFen.CADModels.NamedObjectsDictionary;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels
{
    public class DwgDataManager : IDwgDataManager
    {
        public Document CurrentDocument { get; }

        /// <summary>
        /// Pairs a loaded network with its drawer and tracks the one element currently highlighted,
        /// along with the rectangle drawn around it.
        /// </summary>
        private class SingleNetwork
        {
            public IElementEntities Current { get => _Highlighted; }
            public bool HighlightText { get; set; } = false;
            public bool HighlightEntities { get; set; } = true;
            public CadDrawer Drawer { get; set; }
            public SewageNetwork Network { get; set; }

            /// <summary>
            /// Id of the gray outline created by Highlight; Unhighlight erases it, so exactly one
            /// outline exists while an element is highlighted.
            /// </summary>
            private ObjectId Rectangle { get; set; }
            private ElementEntities _Highlighted { get; set; }

            public SingleNetwork(CadDrawer drawer, SewageNetwork network)
            {
                Drawer = drawer;
                Network = network;
            }

            public void Highlight(Document doc, int elementId, bool track, bool zoomExtents)
            {
                // first unhighlight
                Unhighlight(doc);
                // Clearing the previous highlight first means at most one element and one outline
                // are shown at a time.
                _Highlighted = Drawer.GetEntities(elementId);

                // When the drawer has no entities for the id, the method ends with nothing
                // highlighted, because the old highlight was already removed.
                if (_Highlighted == null)
                    return;

                Point3d p1 = new Point3d();
                Point3d p2 = new Point3d();
                using (TransactionWrapper tw = doc.StartTransaction(forWrite: false))
                {
                    double maxY = 0, maxX = 0, minY = 0, minX = 0;
                    double topZ = 0;
                    bool initialized = false;
                    // Grows a 2D bounding box over each extents passed in and keeps the highest Z.
                    // For example, (0,0)-(2,2) followed by (1,-1)-(3,1) gives (0,-1)-(3,2).
                    Action<Extents3d> SetSizes = (ext) => 
                    { 
                        if (!initialized)
                        {
                            minX = ext.MinPoint.X;
                            minY = ext.MinPoint.Y;
                            maxX = ext.MaxPoint.X;
                            maxY = ext.MaxPoint.Y;
                            // use highest z so that text not inside polyline
                            topZ = ext.MaxPoint.Z;
                            initialized = true;
                        }
                        else
                        {
                            if (minX > ext.MinPoint.X)
                                minX = ext.MinPoint.X;
                            if (minY > ext.MinPoint.Y)
                                minY = ext.MinPoint.Y;
                            if (maxX < ext.MaxPoint.X)
                                maxX = ext.MaxPoint.X;
                            if (maxY < ext.MaxPoint.Y)
                                maxY = ext.MaxPoint.Y;

                            if (topZ < ext.MaxPoint.Z)
                                topZ = ext.MaxPoint.Z;
                        }
                    };

                    // If neither flag is set, or the element has no ids, the bounds stay at zero
                    // and the outline collapses to a point at the origin.
                    if (HighlightText)
                        foreach (var text in Current.Texts)
                        {
                            Entity entity = tw.GetObjectWrite<Entity>(text);
                            Extents3d ext = entity.GeometricExtents;
                            SetSizes(ext);
                            entity.Highlight();
                        }
                    
                    if (HighlightEntities)
                        foreach (var entityId in Current.Entities)
                        {
                            Entity entity = tw.GetObjectWrite<Entity>(entityId);
                            Extents3d ext = entity.GeometricExtents;
                            SetSizes(ext);
                            entity.Highlight();
                        }

                    // The outline is a closed four-corner polyline at the highest Z found, so it
                    // sits above the highlighted geometry.
                    var polyline = tw.CreateEntity<Polyline>();
                    polyline.AddPoints(new Point2d[] {
                        new Point2d(minX, minY),
                        new Point2d(maxX, minY),
                        new Point2d(maxX, maxY),
                        new Point2d(minX, maxY)
                    });
                    polyline.Closed = true;
                    polyline.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.LightGray);
                    polyline.Elevation = topZ;
                        
                    // The id is saved for the zoom below and for the erase in Unhighlight.
                    Rectangle = polyline.ObjectId;

                    p1 = new Point3d(minX, minY, topZ);
                    p2 = new Point3d(maxX, maxY, topZ);

                    tw.Commit();
                }

                // Zooming to the outline takes precedence; tracking only recenters the view and
                // keeps the current zoom.
                if (zoomExtents)
                {
                    CADZoomHelper.ZoomToEntities(doc, new ObjectId[] { Rectangle }, 10);
                }
                else if (track)
                {
                    // Midpoint of the box corners: p1 (0,0,5) and p2 (10,4,5) give (5,2,5).
                    Point3d p = p1.Add(p1.GetVectorTo(p2).MultiplyBy(0.5));
                    doc.Editor.SetViewCenter(p);
                }
            }

            public void Unhighlight(Document doc)
            {
                // With nothing highlighted this does nothing, so repeated calls are harmless.
                if (Current != null)
                {
                    using (TransactionWrapper tw = doc.StartTransaction(forWrite: false))
                    {
                        // Union drops ids that appear in both lists, so no entity is unhighlighted
                        // twice. Erased entities are skipped.
                        foreach (var entityId in Current.Entities.Union(Current.Texts))
                        {
                            Entity entity = tw.GetObjectWrite<Entity>(entityId);
                            if (!entity.IsErased)
                                entity.Unhighlight();
                        }

                        var entity1 = tw.GetObjectWrite<Entity>(Rectangle);
                        entity1.Erase();
                        
                        tw.Commit();
                    }
                    // Clearing the field marks that no element is highlighted and that no outline
                    // remains to erase.
                    _Highlighted = null;
                }
            }
        }

        /// <summary>
        /// Only loaded networks, keyed by network id. A network can be in _allNetworks without
        /// being here.
        /// </summary>
        Dictionary<int, SingleNetwork> networks { get; } = new Dictionary<int, SingleNetwork>();
        SewageNetworkNod networkNodManager { get; }
        protected virtual EntityDataManager xdata { get; set; }

        /// <summary>
        /// Id and name of every stored network, read once from storage in the constructor and then
        /// kept in step by the add, save and delete methods.
        /// </summary>
        List<NetworkData> _allNetworks = null;
        public IEnumerable<NetworkData> NetworksInfo
        {
            get => _allNetworks;
        }

        public DwgDataManager(Document doc)
        {
            CurrentDocument = doc;
            networkNodManager = new SewageNetworkNod(doc);
            xdata = DI.Get<EntityDataManager>();
            _allNetworks = networkNodManager.GetAllNetworks().ToList();
        }

        public void Highlight(SewageNetwork network, int elementId, bool track, bool zoomExtents = false)
        {
            // The network must be loaded: the dictionary indexer throws for an unknown id, and the
            // ?. only guards against a null entry.
            networks[network.Id]?.Highlight(CurrentDocument, elementId, track, zoomExtents);
        }

        public void Unhighlight(SewageNetwork network)
        {
            networks[network.Id]?.Unhighlight(CurrentDocument);
        }

        public void CloseNetwork(SewageNetwork network)
        {
            // The highlight is removed before saving, so the outline rectangle is never left in
            // the drawing.
            networks[network.Id]?.Unhighlight(CurrentDocument);
            SaveNetwork(network);
        }

        public void AssignNetworkId(SewageNetwork network)
        {
            // Any id the network already has is replaced.
            network.Id = NetworkIdManager.Instance.GetNewId(); 
        }

        public void AddAndSaveNewNetwork(SewageNetwork network, DrawingSettings initialSettings = null)
        {
            AssignNetworkId(network);

            // Without initial settings, a default DrawingSettings is used.
            CadDrawer drawer = new CadDrawer(CurrentDocument, network, networkNodManager, initialSettings ?? new DrawingSettings());
            // Dictionary.Add throws if the new id is already loaded.
            networks.Add(network.Id, new SingleNetwork(drawer, network));
            _allNetworks.Add(new NetworkData(network.Id, network.Name));

            // The id is already in the list here, so SaveNetwork only updates the name and then
            // writes the network to storage.
            SaveNetwork(network);
        }

        public SewageNetwork GetNetwork(int id)
        {
            // The two checks give separate errors: one for an id that is not stored, and one for
            // an id that is stored but not yet loaded.
            if (!DoesNetworkExist(id))
                throw new SewageNetworkManagerException($"Network with id {id} does not exist in the system!");

            if (!HasNetworkBeenLoaded(id))
                throw new SewageNetworkManagerException($"Network {id} exists, but first has to be loaded!");

            return networks[id].Network;
        }

        public bool DoesNetworkExist(int id)
        {
            return _allNetworks.Exists(x => x.Id == id);
        }

        public bool HasNetworkBeenLoaded(int id)
        {
            return networks.ContainsKey(id);
        }

        public DrawingSettings GetSettings(int networkId)
        {
            // Returns null for a network that is not loaded, rather than throwing.
            if (HasNetworkBeenLoaded(networkId))
                return networks[networkId].Drawer.Settings;

            return null;
        }

        public void SetNetworkVisible(SewageNetwork network)
        {
            SetNetworkVisible(network, null);
        }

        public void SetNetworkVisible(SewageNetwork network, DrawingSettings newSettings)
        {
            FailIfNetworkNotLoaded(network);
            CadDrawer drawer = networks[network.Id].Drawer;

            // Drawn entities are cleared first so the redraw does not duplicate them. The settings
            // are changed before drawing so the new ones apply.
            drawer.DeleteAllVisibleEntities();
            if (newSettings != null)
                drawer.UpdateSettings(newSettings);

            IEnumerable<SewageElement> toDraw = FilterElements(network.GetAllElements());

            drawer.DrawElements(toDraw);
        }

        public void SetNetworkHidden(SewageNetwork network)
        {
            FailIfNetworkNotLoaded(network);
            CadDrawer drawer = networks[network.Id].Drawer;

            drawer.DeleteAllVisibleEntities();
        }

        public void SaveNetwork(SewageNetwork network)
        {
            // Adds the network to the list if it is new, otherwise renames the entry, then
            // persists the whole network.
            if (!DoesNetworkExist(network.Id))
            {
                _allNetworks.Add(new NetworkData(network.Id, network.Name));
            }
            else
            {
                int idx = _allNetworks.FindIndex(x => x.Id == network.Id);
                _allNetworks[idx].Name = network.Name;
            }

            networkNodManager.SaveNetwork(network);
        }

        public void LoadNetwork(int id)
        {
            if (HasNetworkBeenLoaded(id))
                throw new SewageNetworkManagerException("Network has been loaded already!");

            // If storage returns null, nothing is registered, and the network stays unloaded
            // without an error.
            SewageNetwork network = networkNodManager.LoadNetwork(id);
            if (network != null)
            {
                // The drawer starts with null settings and takes its layout from storage in the
                // next call.
                var drawer = new CadDrawer(CurrentDocument, network, networkNodManager, null);
                drawer.LoadLayoutFromNod();
                networks.Add(id, new SingleNetwork(drawer, network));
            }
        }

        /// <summary>
        /// A network stored but not loaded is loaded first, so that its drawing goes with it.
        /// </summary>
        public void DeleteNetwork(int id)
        {
            if (!HasNetworkBeenLoaded(id))
                LoadNetwork(id);

            int idx = _allNetworks.FindIndex(x => x.Id == id);
            if (idx > -1)
                _allNetworks.RemoveAt(idx);

            networkNodManager.DeleteNetwork(id);

            // LoadNetwork may have left the network unloaded, so drawn entities are deleted only
            // when a drawer exists. Remove on a missing key is harmless.
            if (HasNetworkBeenLoaded(id))
                networks[id].Drawer.DeleteAllVisibleEntities();
            networks.Remove(id);
        }

        public void DeleteAllNetworks()
        {
            // ToList takes a snapshot, because DeleteNetwork removes entries from the same list;
            // enumerating the live list would throw.
            foreach (var network in NetworksInfo.ToList())
            {
                DeleteNetwork(network.Id);
            }
        }

        private void FailIfNetworkNotLoaded(ISewageNetwork network)
        {
            if (!HasNetworkBeenLoaded(network.Id))
                throw new SewageNetworkManagerException("Network doesn't exist! Please add it first.");
        }

        public void SetElementHidden(ISewageNetwork network, IEnumerable<SewageElement> elements = null)
        {
            FailIfNetworkNotLoaded(network);

            // A null element list means every element of the network.
            IEnumerable<SewageElement> toDraw = FilterElements(elements ?? network.GetAllElements());

            networks[network.Id].Drawer.DeleteVisibleEntities(toDraw);
        }

        public void RefreshVisualElements(ISewageNetwork network, IEnumerable<SewageElement> elements = null)
        {
            FailIfNetworkNotLoaded(network);

            IEnumerable<SewageElement> toDraw = FilterElements(elements ?? network.GetAllElements());

            // Draws without clearing first. RedrawAll below uses DrawWithDelete to replace what is
            // already drawn.
            networks[network.Id].Drawer.DrawElements(toDraw);
        }

        public void RedrawAll(ISewageNetwork network)
        {
            FailIfNetworkNotLoaded(network);

            IEnumerable<SewageElement> toDraw = FilterElements(network.GetAllElements());

            networks[network.Id].Drawer.DrawWithDelete(toDraw);
        }

        public void UpdateSettings(ISewageNetwork network, DrawingSettings settings)
        {
            FailIfNetworkNotLoaded(network);
            networks[network.Id].Drawer.UpdateSettings(settings);
        }

        private IEnumerable<SewageElement> FilterElements(IEnumerable<SewageElement> elems)
        {
            return elems;
        }

        public NetworkData GetNetworkForEntity(ObjectId? id = null)
        {
            // Without an id, the user is asked to pick an entity. A cancelled or failed pick
            // leaves id null, and the method returns null.
            if (id == null)
            {
                PromptEntityOptions options = new PromptEntityOptions("Select network object:");
                options.AllowNone = false;
                var selectResult = CADEditorHelper.GetEntitySafe(CurrentDocument.Editor, options);

                if (selectResult.Status == PromptStatus.OK)
                {
                    id = selectResult.ObjectId;
                }
            }

            if (id != null)
            {
                // find extended data
                var data = xdata.LoadData(CurrentDocument, id.Value);
                // The picked object may be a part inside a block, so the block reference holding
                // it is checked for the data.
                if (data == null)
                {
                    // search for the block containing this object
                    ObjectId? brId = BlockAttributesFacade.GetBlockReferenceForObject(
                        CurrentDocument, CurrentDocument.Database, id.Value);

                    if (brId != null)
                    {
                        data = xdata.LoadData(CurrentDocument, brId.Value);
                    }
                }

                if (data == null)
                    return null;

                // load network
                if (!DoesNetworkExist(data.NetworkId))
                    return null;

                // Loading here means the returned network can be used at once; only networks
                // present in the stored list get this far.
                if (!HasNetworkBeenLoaded(data.NetworkId))
                    LoadNetwork(data.NetworkId);

                return _allNetworks.FirstOrDefault(x => x.Id == data.NetworkId);
            }

            return null;
        }
    }
}
