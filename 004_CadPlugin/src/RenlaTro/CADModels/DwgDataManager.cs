/*
 * Keeps track of the sewage networks stored in one AutoCAD document and of which of them are
 * loaded for drawing. A NetworkData list holds the id and name of every known network. It is read
 * through SewageNetworkNod at construction. A dictionary keyed by network id holds a CadDrawer and
 * the network object for each loaded network. A network has to be loaded or added before it can be
 * drawn, hidden, highlighted or redrawn, and those calls throw when its id has no loaded entry.
 * Saving writes through SewageNetworkNod and keeps the listed name in step.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using KSopt.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.RenlaTro.CADModels
{
    class DwgDataManager : IDwgDataManager
    {
        #region Private classes & structs

        /// <summary>
        /// Pairs a loaded network with its drawer and remembers the one element highlighted in it,
        /// plus the grey rectangle drawn around that element. Highlight clears the previous element
        /// first, so each network has at most one highlighted element.
        /// </summary>
        class SingleNetwork
        {
            public CadDrawer Drawer { get; set; }
            public KSopt.Networks.SewageNetwork Network { get; set; }
            /// <summary>
            /// Null while nothing is highlighted, which is what makes Unhighlight a no-op.
            /// </summary>
            public IElementEntities Current { get { return _Highlighted; } }

            /// <summary>
            /// Id of the polyline created by the last Highlight; Unhighlight erases it and zooming
            /// uses it.
            /// </summary>
            private ObjectId Rectangle { get; set; }
            private ElementEntities _Highlighted { get; set; }
            /// <summary>
            /// Text entities only count toward the highlight and its rectangle when this is
            /// switched on.
            /// </summary>
            public bool HighlightText { get; set; } = false;
            public bool HighlightEntities { get; set; } = true;

            public SingleNetwork(CadDrawer drawer, KSopt.Networks.SewageNetwork network)
            {
                Drawer = drawer; Network = network;
            }

            /// <summary>
            /// Clears the old highlight, looks up the element's entities in the drawer, then
            /// highlights them. In one transaction it grows a bounding box over their extents and
            /// draws that box as a closed grey polyline. After committing, it either zooms to the
            /// box or centres the view on it.
            /// </summary>
            public void Highlight(Document doc, int elementId, bool track, bool zoomExtents)
            {
                Unhighlight(doc);

                _Highlighted = Drawer.GetEntities(elementId);
                // When the drawer has no entities for the element, nothing is drawn and the view
                // is left alone; Current stays null.
                if(_Highlighted == null)
                    return;

                var min = new Point3d();
                var max = new Point3d();

                using (TransactionWrapper tr = doc.StartTransaction())
                {
                    {
                        double minX, minY, maxX, maxY, topZ;
                        // Everything stays zero until the first extents arrive. With both switches
                        // off or no entities, the rectangle collapses to the origin.
                        maxY = maxX = minY = minX = topZ = 0;
                        bool initialized = false;

                        // Grows the box one extents at a time. For example, (0,0)-(2,1) followed
                        // by (1,-1)-(4,3) gives (0,-1)-(4,3), and topZ becomes the highest
                        // MaxPoint.Z seen.
                        Action<Extents3d> checkExtents = (ext) =>
                        {
                            if (!initialized)
                            {
                                minX = ext.MinPoint.X;
                                minY = ext.MinPoint.Y;
                                maxX = ext.MaxPoint.X;
                                maxY = ext.MaxPoint.Y;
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

                        //highlight text
                        if (HighlightText)
                        {
                            foreach (var _e in Current.Texts)
                            {
                                var e = tr.GetObjectWrite<Entity>(_e, false);
                                var extents = e.GeometricExtents;
                                checkExtents(extents);
                                e.Highlight();
                            }
                        }

                        //highlight entities
                        if (HighlightEntities)
                        {
                            foreach (var _e in Current.Entities)
                            {
                                var e = tr.GetObjectWrite<Entity>(_e, false);
                                var extents = e.GeometricExtents;
                                checkExtents(extents);
                                e.Highlight();
                            }
                        }

                        // The rectangle is a 2D polyline lifted to topZ, so it lies at the top of
                        // the highlighted geometry.
                        var rect = tr.CreateEntity<Polyline>();
                        rect.AddPoints(
                            new Point2d(minX, minY),
                            new Point2d(maxX, minY),
                            new Point2d(maxX, maxY),
                            new Point2d(minX, maxY)
                            );
                        rect.Closed = true;
                        rect.Color = Color.FromColor(System.Drawing.Color.LightGray);
                        rect.Elevation = topZ;
                        Rectangle = rect.ObjectId;
                        min = new Point3d(minX, minY, topZ);
                        max = new Point3d(maxX, maxY, topZ);
                    }
                    tr.Commit();
                }
                // zoomExtents takes precedence over track; the rectangle's id is what gets zoomed
                // to, with 10 passed as the margin.
                if (zoomExtents)
                {
                    CADZoomHelper.ZoomToEntities(doc, new[] { Rectangle }, 10);
                }
                else if (track)
                {
                    // Centre of the box is min plus half of (max - min); min (0,0,5) and max
                    // (4,2,5) give (2,1,5).
                    var direction = min.GetVectorTo(max);
                    var target = min.Add(direction.MultiplyBy(0.5));
                    doc.Editor.SetViewCenter(target);
                }
            }

            /// <summary>
            /// Removes the highlight from every entity and text of the current element, skipping
            /// erased ones, erases the rectangle and forgets the element.
            /// </summary>
            public void Unhighlight(Document doc)
            {
                if (Current != null)
                {
                    using (TransactionWrapper tr = doc.StartTransaction())
                    {
                        // Both lists are cleared regardless of the two switches; Union also drops
                        // ids listed in both.
                        foreach (var _e in Current.Entities.Union(Current.Texts))
                        {
                            var e = tr.GetObjectWrite<Entity>(_e, true);
                            if(!e.IsErased)
                                e.Unhighlight();
                        }
                        tr.GetObjectWrite<Entity>(Rectangle, false).Erase();
                        tr.Commit();
                    }
                    // Reset only after the commit, so a second call finds nothing to do.
                    _Highlighted = null;
                }
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Loaded networks only, keyed by network id; an id absent here is not drawable.
        /// </summary>
        private Dictionary<int, SingleNetwork> networks = new Dictionary<int, SingleNetwork>();
        /// <summary>
        /// Every network recorded in the document, loaded or not; this is what NetworksInfo exposes
        /// and what id assignment scans.
        /// </summary>
        private List<NetworkData> _allNetworks = null;
        #endregion

        #region Properties

        public Document CurrentDocument { get; }
        public IEnumerable<NetworkData> NetworksInfo => _allNetworks;
        private SewageNetworkNod networkNodManager { get; }
        protected virtual XDataManager xdata { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the managers for the document and reads the stored network list; no network is
        /// loaded yet.
        /// </summary>
        public DwgDataManager(Document doc)
        {
            CurrentDocument = doc;
            networkNodManager = new SewageNetworkNod(doc);
            xdata = new XDataManager(doc);
            _allNetworks = networkNodManager.GetAllNetworks().ToList();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Delegates to the loaded network's SingleNetwork, so the network must be loaded.
        /// </summary>
        public void Highlight(SewageNetwork network, int elementId, bool track, bool zoomExtents = false)
        {
            networks[network.Id]?.Highlight(CurrentDocument, elementId, track, zoomExtents);
        }

        public void Unhighlight(SewageNetwork network)
        {
            networks[network.Id]?.Unhighlight(CurrentDocument);
        }

        /// <summary>
        /// Clears any highlight before saving; the network stays loaded.
        /// </summary>
        public void CloseNetwork(SewageNetwork network)
        {
            networks[network.Id]?.Unhighlight(CurrentDocument);
            SaveNetwork(network);
        }

        /// <summary>
        /// Picks one more than the highest listed id. For example, ids 0, 3 and 1 give 4, and an
        /// empty list gives 0.
        /// </summary>
        public void AssignNetworkId(SewageNetwork network)
        {
            var id = 0;
            foreach (var net in NetworksInfo)
                if(id <= net.Id)
                    id = net.Id + 1;
            network.Id = id;
        }

        /// <summary>
        /// The id must be assigned first, because the dictionary key and the listing entry both use
        /// it. Null settings fall back to a fresh DrawingSettings.
        /// </summary>
        public void AddAndSaveNewNetwork(SewageNetwork network, DrawingSettings initialSettings = null)
        {
            AssignNetworkId(network);
            var drawer = new CadDrawer(CurrentDocument, network, networkNodManager, xdata, initialSettings ?? new DrawingSettings());
            // Dictionary.Add throws if the id is already loaded.
            networks.Add(network.Id, new SingleNetwork(drawer, network));
            // Listed before saving, so SaveNetwork only refreshes the name here.
            _allNetworks.Add(new NetworkData(network.Id, network.Name));
            
            SaveNetwork(network);
        }

        /// <summary>
        /// Tells apart an id that is unknown to the document from one that is known but not loaded
        /// yet; both throw.
        /// </summary>
        public SewageNetwork GetNetwork(int id)
        {
            if(!DoesNetworkExist(id))
                throw new SewageNetworkManagerException(string.Format("Network with id {0} does not exist in the system!", id));
            if(!HasNetworkBeenLoaded(id))
                throw new SewageNetworkManagerException(string.Format("Network {0} exists, but first has to be loaded!", id));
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

        /// <summary>
        /// Returns null for a network that is not loaded instead of throwing.
        /// </summary>
        public DrawingSettings GetSettings(int networkId)
        {
            if (HasNetworkBeenLoaded(networkId))
                return networks[networkId].Drawer.Settings;

            return null;
        }

        public void SetNetworkVisible(SewageNetwork network)
        {
            SetNetworkVisible(network, null);
        }

        /// <summary>
        /// Removes all drawn entities first, optionally applies new settings, then draws every
        /// element except fake shafts, so the drawing matches the network exactly.
        /// </summary>
        public void SetNetworkVisible(SewageNetwork network, DrawingSettings newSettings)
        {
            FailIfNetworkNotLoaded(network);

            var drawer = networks[network.Id].Drawer;
            drawer.DeleteAllVisibleEntities();
            if (newSettings != null)
                drawer.UpdateSettings(newSettings);
            var elems = FilterElements(network.GetAllElements());
            drawer.DrawElements(elems);
        }

        public void SetNetworkHidden(SewageNetwork network)
        {
            FailIfNetworkNotLoaded(network);
            networks[network.Id].Drawer.DeleteAllVisibleEntities();
        }


        /// <summary>
        /// Adds a listing entry for a network not yet listed, otherwise updates the listed name,
        /// then persists the network through the dictionary manager.
        /// </summary>
        public void SaveNetwork(SewageNetwork network)
        {
            // Update name
            if (!DoesNetworkExist(network.Id))
            {
                _allNetworks.Add(new NetworkData(network.Id, network.Name));
            }
            else _allNetworks.Find(x => x.Id == network.Id).Name = network.Name;
            networkNodManager.SaveNetwork(network);
        }

        /// <summary>
        /// Throws if already loaded. When the dictionary manager returns no network, nothing is
        /// added and the id stays unloaded. The drawer starts with null settings and then reads its
        /// layout from the stored data.
        /// </summary>
        public void LoadNetwork(int id)
        {
            if(HasNetworkBeenLoaded(id))
                throw new SewageNetworkManagerException("Network has been loaded already!");
            var network = networkNodManager.LoadNetwork(id);
            if (network != null)
            {
                var drawer = new CadDrawer(CurrentDocument, network, networkNodManager, xdata, null);
                drawer.LoadLayoutFromNod();
                networks.Add(id, new SingleNetwork(drawer, network));
            }
        }

        public void DeleteNetwork(int id)
        {
            // Removes the listing, the stored data and the drawn entities; a network not loaded yet
            // is loaded first, so that its drawing goes with it.
            if (!HasNetworkBeenLoaded(id))
                LoadNetwork(id);
            // FindIndex gives -1 when the id is not listed, in which case the listing is left
            // untouched.
            var nwIndex = _allNetworks.FindIndex(x => x.Id == id);
            if (nwIndex > -1)
                _allNetworks.RemoveAt(nwIndex);
            networkNodManager.DeleteNetwork(id);
            // Checked again because LoadNetwork adds nothing when no stored network is found, and
            // then there is no drawer to clear.
            if (HasNetworkBeenLoaded(id))
                networks[id].Drawer.DeleteAllVisibleEntities();
            networks.Remove(id);
        }

        public void DeleteAllNetworks()
        {
            // Copied with ToList because DeleteNetwork removes entries from the list being walked.
            foreach (var nw in NetworksInfo.ToList())
                DeleteNetwork(nw.Id);
        }

        #endregion

        #region Private helper methods

        private void FailIfNetworkNotLoaded(ISewageNetwork network)
        {
            if (!HasNetworkBeenLoaded(network.Id))
                throw new SewageNetworkManagerException("Network doesn't exist! Please add it first.");
        }

        /// <summary>
        /// Null elements mean the whole network; fake shafts are filtered out before the drawer
        /// removes their entities.
        /// </summary>
        public void SetElementHidden(ISewageNetwork network, IEnumerable<SewageElement> elements = null)
        {
            FailIfNetworkNotLoaded(network);
            var elems = FilterElements(elements ?? network.GetAllElements());
            networks[network.Id].Drawer.DeleteVisibleEntities(elems);
        }

        /// <summary>
        /// Draws the given elements, or all of them, without deleting the rest first.
        /// </summary>
        public void RefreshVisualElements(ISewageNetwork network, IEnumerable<SewageElement> elements = null)
        {
            FailIfNetworkNotLoaded(network);
            var elems = FilterElements(elements ?? network.GetAllElements());
            networks[network.Id].Drawer.DrawElements(elems);
        }

        /// <summary>
        /// Hands every non-fake element to DrawWithDelete on the drawer.
        /// </summary>
        public void RedrawAll(ISewageNetwork network)
        {
            FailIfNetworkNotLoaded(network);
            var elems = FilterElements(network.GetAllElements());
            networks[network.Id].Drawer.DrawWithDelete(elems);
        }

        public void UpdateSettings(ISewageNetwork network, DrawingSettings settings)
        {
            FailIfNetworkNotLoaded(network);
            networks[network.Id].Drawer.UpdateSettings(settings);
        }

        #endregion

        /// <summary>
        /// Excludes FakeShaft elements. The result is lazy, so it is evaluated when the drawer
        /// enumerates it.
        /// </summary>
        private IEnumerable<SewageElement> FilterElements(IEnumerable<SewageElement> elems)
        {
            return elems.Where(x => x is FakeShaft == false);
        }
    }
}
