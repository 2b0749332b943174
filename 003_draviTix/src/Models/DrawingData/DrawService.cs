/*
 * Turns loaded NAS data into AutoCAD entities. LoadFrom sorts the nodes into parcel and building
 * wrappers, per-type polyline buckets that follow the selected order, and point-id carriers.
 * DrawData then writes all of them into the document inside one transaction, in a fixed sequence:
 * polylines with their hatches, parcel hatches and precision blocks, building hatches and texts,
 * parcel texts, position circles, point blocks for three point types, and finally point-id texts.
 * Every created entity goes into a CreatedEntitiesCollection built from the same order. At each
 * step, NASDefinitionManager.Instance is asked by definition id whether a type is drawn.
 */
using _draviTix.Models.Drawing.Drawers;
using _draviTix.Models.DrawingData.Drawers;
using _draviTix.Models.NAS;
using _draviTix.Models.NAS.Models.Core;
using _draviTix.Models.NAS.Models.NonDrawables.Core;
using Autodesk.AutoCAD.ApplicationServices;
using CadPlugin.Common;
using MyLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SharedUtilities.Geometry.PointCheck;
using _draviTix.CADHelpers;

namespace _draviTix.Models.DrawingData
{
    /// <summary>
    /// Holds state between LoadFrom and DrawData, so LoadFrom must run first: order stays null
    /// until then, and both DrawData and DrawPolylines read it.
    /// </summary>
    class DrawService
    {
        public const string XDataPolylineId = "TALNORIO_ParcelId";
        public const string XDataTextId = "TALNORIO_TextId";
        public const string XDataTextPointId = "TALNORIO_TextPointId";
        public const string XDataNASItemId = "TALNORIO_NASId";
        public const string XDataHatchId = "TALNORIO_PolylineId";
        public const string XDataNumber = "TALNORIO_Number";
        public const string XDataLineGuideId = "TALNORIO_LineGuideId";
        public const string XDataLineSplitId = "TALNORIO_LineSplitId";
        public const string XDataTextType = "TALNORIO_TextType";
        public const string XDataTextType_Number = "ParcelNumber";
        public const string XDataTextType_Description = "PointDescription";
        private List<CADParcel> parcels = new List<CADParcel>();
        private List<CADBuilding> buildings = new List<CADBuilding>();
        private List<IPunktkennung> punktkennungs = new List<IPunktkennung>();
        /// <summary>
        /// Unlike the other collections, LoadFrom appends to this one rather than replacing it, so
        /// a second call keeps the nodes from the first load.
        /// </summary>
        private List<NASItem> items = new List<NASItem>();
        /// <summary>
        /// Keys are the ids of the selected order plus "Other". Each value collects the drawn
        /// polylines of that type, and DrawPolylines walks the keys in order to decide creation
        /// sequence.
        /// </summary>
        private Dictionary<string, List<NAS_Polyline_Default>> itemsOrderer = new Dictionary<string, List<NAS_Polyline_Default>>();
        private SelectedOrder order;

        public IEnumerable<CADParcel> Parcels => parcels;

        public void LoadFrom(LoadedNAS data, SelectedOrder order)
        {
            this.order = order;
            processParcels(data);
            processBuildings(data);



            //Create empty item collections for each nas type...
            itemsOrderer = order.Order.Select(x => x.Id).ToDictionary(x => x, x => new List<NAS_Polyline_Default>());
            //...And an extra one for joint of the remaining item types
            var nameOther = "Other";
            // ToDictionary above throws ArgumentException if the order holds the same id twice.
            itemsOrderer[nameOther] = new List<NAS_Polyline_Default>();
            //Fill the nas item collections
            foreach(var item in data.Nodes.OfType<NAS_Polyline_Default>())
            {
                // A polyline is bucketed only when it has draw control and its definition id is
                // marked drawn. Types absent from the order go to "Other", so every kept polyline
                // lands in exactly one list.
                if (item.HasDrawControl && NASDefinitionManager.Instance.GetIsDrawn(item.Definition.Name.Id))
                {
                    string key = item.Definition.Name.Id;
                    if (!itemsOrderer.ContainsKey(key))
                        itemsOrderer[nameOther].Add(item);
                    else
                        itemsOrderer[key].Add(item);
                }
            }


            items.AddRange(data.Nodes.ToList());
            // Collects nodes of any concrete type that implement IPunktkennung; DrawPunktkennungs
            // later casts each of them to NASItemNode.
            punktkennungs = data.Nodes.Select(x => x as IPunktkennung).Where(x => x != null).ToList();
        }

        /// <summary>
        /// Replaces the parcel list: it is empty when AX_Flurstueck is switched off, and otherwise
        /// holds one CADParcel wrapping each NAS_Flurstueck node.
        /// </summary>
        private void processParcels(LoadedNAS data)
        {
            if (!NASDefinitionManager.Instance.GetIsDrawn("AX_Flurstueck"))
            {
                parcels = new List<CADParcel>();
                return;
            }
            parcels = data.Nodes.OfType<NAS_Flurstueck>().Select(x => new CADParcel() { Source = x}).ToList();
        }
        /// <summary>
        /// Same pattern as processParcels, keyed on AX_Gebaeude and wrapping NAS_Gebaude nodes.
        /// </summary>
        private void processBuildings(LoadedNAS data)
        {
            if (!NASDefinitionManager.Instance.GetIsDrawn("AX_Gebaeude"))
            {
                buildings = new List<CADBuilding>();
                return;
            }
            buildings = data.Nodes.OfType<NAS_Gebaude>().Select(x => new CADBuilding() { Source = x}).ToList();
        }

        public void DrawData(Document doc, bool debug = false)
        {
            var created = new CreatedEntitiesCollection(order);
            
            using (var tw = doc.StartTransaction(true))
            {
                var precisionBlockDrawer = new PrecisionBlockDrawer(tw);
                // Both drawer lists are built before any drawing so that their definition, text
                // and guide layers already exist when entities are placed on them.
                var tasksBuilding = CreateBuildingDrawers(debug, tw, created);
                var tasksParcel = CreateParcelDrawers(debug, tw, created);

                //------------------------
                DrawPolylines(debug, tw, created);
                //------------------------
                #region [ SEHException expected ]
                System.Diagnostics.Debug.WriteLine("*** SEHException expected in following region (caused by Hatch on invalid polyline)");
                // Per the debug messages around this block, parcel hatching can raise SEHException
                // on invalid polylines. All parcel hatches are drawn before any parcel precision
                // block.
                var parcelCount = tasksParcel.Count;
                for (int i = 0; i < parcelCount; i++)
                {
                    tasksParcel[i].DrawHatch(created);
                }
                for (int i = 0; i < parcelCount; i++)
                {
                    tasksParcel[i].DrawPrecisionBlock(precisionBlockDrawer, created);
                }
                System.Diagnostics.Debug.WriteLine("*** SEHException region end");
                #endregion
                for (int i = 0; i < tasksBuilding.Count; i++)
                {
                    tasksBuilding[i].DrawHatch(created);
                }
                for (int i = 0; i < tasksBuilding.Count; i++)
                {
                    tasksBuilding[i].DrawText(created, debug);
                }
                // One PointLocationCheck is shared by all parcel texts and disposed once they are
                // placed.
                using (var PointLctCheck = new PointLocationCheck())
                {
                    foreach (var task in tasksParcel)
                        task.DrawText(created, PointLctCheck, debug);
                }
                DrawPositions(debug, tw, created);
                // Each point type is drawn in its own pass, so AG blocks are created before AU,
                // and AU before TA.
                DrawPoint<NAS_AX_PunktortAG>(debug, tw, created, precisionBlockDrawer);
                DrawPoint<NAS_AX_PunktortAU>(debug, tw, created, precisionBlockDrawer);
                DrawPoint<NAS_AX_PunktortTA>(debug, tw, created, precisionBlockDrawer);
                DrawPunktkennungs(debug, tw, created);
            }

            var ents = new List<IEnumerable<ObjectId>>() { created.Texts, created.Circles, created.Polylines, created.Blocks };
            ents.AddRange(created.GetHatchesTopDown().ToList());
        }

        /// <summary>
        /// Every parcel drawer receives the first parcel's definition, so all parcels use that one
        /// definition's layers. The three layers are verified once here rather than per parcel.
        /// With no parcels, it returns an empty list and touches no layers.
        /// </summary>
        private List<CADDrawerParcel> CreateParcelDrawers(bool debug, TransactionWrapper tw, CreatedEntitiesCollection created)
        {
            if (!parcels.Any()) return new List<CADDrawerParcel>();

            var definition = parcels.First().Source.Definition;
            var definitionText = NASDefinitionManager.Instance.ParcelText;
            var guide = NASDefinitionManager.Instance.Guide;

            definition.VerifyLayerExists(tw.Doc);
            definitionText.VerifyLayerExists(tw.Doc);
            guide.VerifyLayerExists(tw.Doc);

            return parcels.Select(p => new CADDrawerParcel(tw, definition, definitionText, guide, p)).ToList();
        }
        /// <summary>
        /// Mirrors CreateParcelDrawers, using the first building's definition and the building text
        /// definition.
        /// </summary>
        private List<CADDrawerBuilding> CreateBuildingDrawers(bool debug, TransactionWrapper tw, CreatedEntitiesCollection created)
        {
            if (!buildings.Any()) return new List<CADDrawerBuilding>();

            var definition = buildings.First().Source.Definition;
            var definitionText = NASDefinitionManager.Instance.BuildingText;
            var guide = NASDefinitionManager.Instance.Guide;

            definition.VerifyLayerExists(tw.Doc);
            definitionText.VerifyLayerExists(tw.Doc);
            guide.VerifyLayerExists(tw.Doc);

            return buildings.Select(b => new CADDrawerBuilding(tw, definition, definitionText, guide, b)).ToList();
        }

        /// <summary>
        /// Rotates the text along the polyline segment nearest to its location. Truncating the
        /// parameter of the closest point gives the segment's start vertex, and the vector from
        /// that vertex to the closest point gives the segment direction. The angle from the X axis
        /// is folded into -π/2..π/2 so the text does not read upside down: 2.5 rad becomes about
        /// -0.64 rad, and -2 rad becomes about 1.14 rad.
        /// </summary>
        public static void AlignText(Polyline pl, MText text)
        {
            Point3d closestPoint = pl.GetClosestPointTo(text.Location, false);
            var paramAt = pl.GetParameterAtPoint(closestPoint);
            var pointAt = pl.GetPointAtParameter((int)paramAt);
            Vector2d closestVector = pointAt.GetVectorTo(closestPoint).To2d();
            var angle = MyUtilities.Geometry.Vector2d.XAxis.GetAngleRad(closestVector.FromCADVector());
            if (angle > Math.PI / 2)
                angle -= Math.PI;
            if (angle < -Math.PI / 2)
                angle += Math.PI;

            text.Rotation = angle;
        }

        /// <summary>
        /// Draws a circle of diameter 0.5 at each position whose definition is marked drawn,
        /// skipping items without a position. Each layer is verified only the first time its name
        /// is met.
        /// </summary>
        private void DrawPositions(bool debug, TransactionWrapper tw, CreatedEntitiesCollection created)
        {
            var positions = items.OfType<NAS_Position_Default>().ToList();
            if (!positions.Any()) return;
            // Maps every definition id to its draw flag; items are skipped when their flag is
            // false.
            var drawns = positions.Select(x => x.Definition?.Name.Id ?? "").Distinct().ToDictionary(x => x, x => NASDefinitionManager.Instance.GetIsDrawn(x));

            var layers = new HashSet<string>();
            foreach (var item in positions)
            {
                if (!drawns.TryGetValue(item.Definition.Name.Id ?? "", out var isDrawn) || !isDrawn) continue;
                
                var position = item.Position;
                if (position == null) continue;

                var layerName = item.Definition.LayerName;
                if (!layers.Contains(layerName))
                {
                    item.Definition.VerifyLayerExists(tw.Doc);
                    layers.Add(layerName);
                }

                var circle = tw.CreateEntity<Circle>(layerName);
                circle.Center = item.Position.Value.ToCADPoint();
                circle.Diameter = 0.5;
                created.Add(circle);
            }
        }

        /// <summary>
        /// First colours every layer used by the point-id nodes red, creating it when absent; nodes
        /// with no layer name share a layer called "[none]". Then each drawn node gets an MText at
        /// the first input node that carries a position, and nodes with no such input are skipped.
        /// </summary>
        private void DrawPunktkennungs(bool debug, TransactionWrapper tw, CreatedEntitiesCollection created)
        {
            var poses = punktkennungs;
            if (poses == null) return;
            var drawns = poses.Select(x => (x as NASItem)?.Definition?.Name.Id ?? "").Distinct().ToDictionary(x => x, x => NASDefinitionManager.Instance.GetIsDrawn(x));
            var groups = poses
                .Select(x => (NASItemNode)x)
                .GroupBy(x => x.Definition.LayerName ?? "[none]");
            var color = System.Drawing.Color.Red;
            foreach (var group in groups)
            {
                CADLayerHelper.AddLayerIfDoesntExist(tw.Db, group.Key);
                var layerId = tw.LayerTable[group.Key];
                var layer = tw.GetObjectWrite<LayerTableRecord>(layerId, false);
                layer.Color = Autodesk.AutoCAD.Colors.Color.FromColor(color);
            }

            for (int i = 0; i < poses.Count; i++)
            {
                var item = poses[i];

                var node = (NASItemNode)item;

                if (!drawns.TryGetValue(node.Definition.Name.Id ?? "", out var isDrawn) || !isDrawn) continue;

                var position = node.InputNodes.Values.Select(x => x.Item1 as IPunktkennungPosition).FirstOrDefault(x => x?.Position != null);

                ItemDefinition Def = node.Definition;

                if (position == null) continue;
                var pos = position.Position.Value;

                var mtext = tw.CreateEntity<MText>(Def.LayerName);
                mtext.Location = pos.ToCADPoint();
                var str = item.Punktkennung ?? "";
                // Ids longer than six characters keep their last seven: for a 10-character id, the
                // substring starts at index 3.
                if (str.Length > 6) str = str.Substring(str.Length - 1 - 6);
                // \Q20; is the MText format code that slants the following characters by 20
                // degrees.
                str = @"\Q20;" + str;
                mtext.Contents = str;
                mtext.ColorIndex = 192;
                mtext.TextHeight = 1;
                created.Add(mtext);
            }
        }

        /// <summary>
        /// Handles one point type per call. Points that have a position and a drawn definition are
        /// handed to the shared PrecisionBlockDrawer together with the collection.
        /// </summary>
        void DrawPoint<T>(bool debug, TransactionWrapper tw,
                          CreatedEntitiesCollection created, 
                          PrecisionBlockDrawer precisionBlockDrawer) where T : NAS_AX_Punktort
        {
            var poses = items.OfType<T>().ToList();
            if (!poses.Any()) return;
            var drawns = poses.Select(x => x.Definition?.Name.Id ?? "").Distinct().ToDictionary(x => x, x => NASDefinitionManager.Instance.GetIsDrawn(x));

            var layers = new HashSet<string>();
            foreach (var item in poses)
            {
                if (!item.Position.HasValue) continue;
                if (!drawns.TryGetValue(item.Definition.Name.Id ?? "", out var isDrawn) || !isDrawn) continue;
                
                precisionBlockDrawer.DrawBlock(item, created);
            }
        }

        /// <summary>
        /// orderList holds the order ids followed by "Other" in the last slot, which relies on
        /// itemsOrderer having exactly one key more than the order. Walking it backwards creates
        /// "Other" first and the first order entry last: with order [A, B], the sequence is Other,
        /// B, A.
        /// </summary>
        private void DrawPolylines(bool debug, TransactionWrapper tw, CreatedEntitiesCollection created)
        {
            //Should node be drawn?
            var drawns = itemsOrderer.ToDictionary(x => x.Key, x => NASDefinitionManager.Instance.GetIsDrawn(x.Key));

            //Ordering the layer creation
            var layers = new HashSet<string>();
            var orderList = new string[itemsOrderer.Keys.Count];
            for (int i = 0; i < order.Order.Count; i++)
            {
                var idx = order.Order[i];
                orderList[i] = idx.Id;
            };
            orderList[orderList.Length - 1] = "Other";//Id from above dictionary

            //backwards
            for (int i = orderList.Length - 1; i >= 0; i--)
            {
                var key = orderList[i];
                var list = itemsOrderer[key];
                if (!drawns.ContainsKey(key ?? "")) continue;
                
                foreach (var item in list)
                {
                    ItemDefinition Def = item.Definition;
                    // This flag on the definition name is checked per item, in addition to the
                    // manager's draw flag used when bucketing.
                    if (!Def.Name.Draw) continue;

                    //Adding layer if it doesn't exist
                    var layer = Def.LayerName;
                    if(!layers.Contains(layer))
                    {
                        item.Definition.VerifyLayerExists(tw.Doc);
                        layers.Add(layer);
                    }

                    // The hatch is created before its polyline and passed to TryCreateHatch, which
                    // yields null when hatching fails. In that case the polyline is still
                    // recorded, but no hatch is.
                    Hatch hatch = tw.CreateEntity<Hatch>((string)null);
                    Polyline polyline = PolylineDrawer.Create(tw, layer, Def.Color, item.Segments);

                    // The NAS id is written on the polyline and, when hatching succeeds, on its
                    // hatch too, linking both back to the source item.
                    polyline.SaveNASId(tw, item);
                    
                    created.Add(polyline);

                    polyline.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Def.Color);
                    hatch = HatchHelper.TryCreateHatch(tw, polyline.Id, Def.HatchColor, hatch);
                    if (hatch != null)
                    {
                        hatch.Layer = Def.LayerNameHatch;
                        hatch.SaveNASId(tw, item);
                        created.AddHatch(Def.Name, hatch);
                    }
                    else
                    {
                        // A failed hatch is treated as an invalid polyline. The polyline moves to
                        // the definition's invalid-polyline layer only when
                        // SeparateInvalidPolylines is on, and a warning is logged only when
                        // WriteLog is on.
                        if (MyCommands.SeparateInvalidPolylines)
                        {
                            Def.VerifyPolylineErrorLayerExists(tw.Doc);
                            polyline.Layer = Def.LayerNameInvalidPolyline;
                        }
                        if (MyCommands.WriteLog) MyTraceSource.Warning($"Invalid points. '{item.Id}'");

                    }
                }
            }
        }
    }
}
