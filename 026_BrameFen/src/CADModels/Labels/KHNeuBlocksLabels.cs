/*
 * Keeps five attribute blocks per shaft on the main path of a sewage network: the SMP, DMP, cover,
 * RAP in and RAP out blocks. Update loads the block definitions and sets a static layer name
 * through CheckBlocks, and on a full update it drops the labels of shafts no longer on the path.
 * Then, for each shaft, it fills attribute dictionaries from the shaft and its incoming and
 * outgoing pipes and creates or moves each block through that shaft's BlockLabelData. AxisContext
 * can shift the cover toward an axis curve. DeleteAll and RemoveNonExisting erase blocks and
 * forget their shafts.
 */
using CadPlugin.Common;
using MyUtilities.Geometry;
using BrameFen.CADModels.AxisSettings;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;

namespace BrameFen.CADModels.Labels
{
    public class KHNeuBlocksLabels
    {
        public const string SMPBlockName = "Schacht_SMP";
        public const string DMPBlockName = "Schacht_DMP";
        public const string CoverBlockName = "Schacht_Abdeckung";
        public const string RAPInBlockName = "Schacht_RAP_E";
        public const string RAPOutBlockName = "Schacht_RAP_A";
        /// <summary>
        /// The suffix is appended to the layer passed to Update, and every newly created block goes
        /// on that suffixed layer.
        /// </summary>
        public const string LayerSuffix = "_KHBlocks";

        public IEnumerable<BlockLabelData> Blocks => objects;

        /// <summary>
        /// Holds one entry per shaft; Update looks entries up by ShaftId and adds one when a shaft
        /// has none yet.
        /// </summary>
        private readonly List<BlockLabelData> objects = new List<BlockLabelData>();

        /// <summary>
        /// Stores the block ids for one shaft in an array indexed by IndexType, with ObjectId.Null
        /// marking a slot that has no block.
        /// </summary>
        public class BlockLabelData
        {
            public int ShaftId { get; }
            public readonly ObjectId[] Ids;
            public BlockLabelData(int shaftId)
            {
                ShaftId = shaftId;
                // The array length follows the number of IndexType values, five here, so each enum
                // value maps straight to one slot.
                Ids = Enumerable.Repeat(ObjectId.Null, Enum.GetValues(typeof(IndexType)).Length).ToArray();
            }

            /// <summary>
            /// Returns the block for a slot; it creates the block on the layer from the last
            /// CheckBlocks call when the slot is empty, otherwise it moves the existing block to
            /// point and rewrites its attributes from dic.
            /// </summary>
            public BlockReference GetOrCreateBlock(IndexType index,
                                             TransactionWrapper tw,
                                             Point3d point,
                                             Dictionary<string, string> dic = null)
            {
                string blockName = "";
                switch (index)
                {
                    case IndexType.SMP:
                        blockName = SMPBlockName;
                        break;
                    case IndexType.DMP:
                        blockName = DMPBlockName;
                        break;
                    case IndexType.Cover:
                        blockName = CoverBlockName;
                        break;
                    case IndexType.RAPIn:
                        blockName = RAPInBlockName;
                        break;
                    case IndexType.RAPOut:
                        blockName = RAPOutBlockName;
                        break;
                }
                // An id that is set but erased is still not null, so it is checked as well and the
                // block is recreated.
                var id = Ids[(int)index];
                BlockReference block;
                if (id.IsNull || id.IsErased)
                {
                    // A new block gets its attributes from dic during creation and is placed at
                    // the 2D point before SetPosition applies the full 3D point; the layer is only
                    // assigned here, not when an existing block is reused.
                    block = CadPlugin.Common.CADBlockHelper.CreateBlockReference(tw, blockName, point.To2d(), dic);
                    CadPlugin.Common.CADBlockHelper.SetPosition(block, point);
                    block.Layer = LayerName;
                    Ids[(int)index] = block.Id;
                }
                else
                {
                    block = tw.GetObjectWrite<BlockReference>(id);
                    CadPlugin.Common.CADBlockHelper.SetPosition(block, point);
                    CadPlugin.Common.CADBlockHelper.SetAttributesValues(block, tw, dic);
                }
                return block;
            }
            /// <summary>
            /// The slot is reset to Null before the check, so it ends empty whether or not there
            /// was a live block to erase.
            /// </summary>
            public void Delete(IndexType index, TransactionWrapper tw)
            {
                var id = Ids[(int)index];
                Ids[(int)index] = ObjectId.Null;
                if (id.IsErased || id.IsNull)
                    return;
                tw.GetObjectWrite<Entity>(id).Erase();
            }
            public void DeleteAll(TransactionWrapper tw)
            {
                for (int i = 0; i < Ids.Length; i++)
                {
                    var id = Ids[i];
                    Ids[i] = ObjectId.Null;
                    if (id.IsNull || id.IsErased)
                        continue;
                    tw.GetObjectWrite<Entity>(id).Erase();
                }
            }

            /// <summary>
            /// The numeric values double as indices into Ids, so they have to stay contiguous from
            /// 0.
            /// </summary>
            public enum IndexType
            {
                SMP = 0,
                DMP = 1,
                Cover = 2,
                RAPIn = 3,
                RAPOut = 4,
            }
        }

        /// <summary>
        /// Wraps an optional axis curve read from the drawing; when the id is null or erased, or
        /// cannot be opened as a Curve, Polyline stays null and covers are left where they were.
        /// </summary>
        private class AxisContext
        {
            public TransactionWrapper tw { get; }
            public Curve Polyline { get; }
            private bool polylineExists { get; }
            public AxisContext(TransactionWrapper tw, ObjectId plId)
            {
                this.tw = tw;
                // checking if there is AxiSPLId
                if (!plId.IsNull && !plId.IsErased)
                {
                    try
                    {
                        Polyline = tw.GetObjectRead<Curve>(plId);
                    }
                    catch
                    {
                        Polyline = null;
                        System.Diagnostics.Debug.WriteLine($"Object selected as Axis polyline can't be used. ObjectId: {plId}");
                    }
                }
                polylineExists = Polyline != null;
            }
            /// <summary>
            /// Moves the cover horizontally from the shaft centre toward the nearest point of the
            /// axis curve, keeping the cover's own height.
            /// </summary>
            public Point3d AdjustCover(Point3d smpPoint,
                                       Point3d dmpPoint,
                                       Point3d currentCover,
                                       double shaftDiameter,
                                       double coverDiameter)
            {
                if (!polylineExists)
                    return currentCover;
                var xyPoint = smpPoint.GetOnZ(currentCover.Z);
                var vecPoint = Polyline.GetClosestPointTo(xyPoint, false);
                var vecN = xyPoint.GetVectorTo(vecPoint).GetWithZ(0).GetNormal();
                var oldVecN = smpPoint.GetVectorTo(currentCover).GetWithZ(0);
                // The offset leaves the cover edge 0.1 inside the shaft edge: for a shaft diameter
                // of 1.0 and a cover diameter of 0.6, d = 0.5 - 0.1 - 0.3 = 0.1, so the cover
                // centre lies 0.1 from the shaft centre toward the axis.
                var d = (shaftDiameter / 2) - 0.1 - (coverDiameter / 2);

                var newCovSmp = xyPoint.Add(vecN * d);
                newCovSmp = newCovSmp.GetOnZ(currentCover.Z);

                return newCovSmp;
            }
        }
        private static bool blocksChecked;
        /// <summary>
        /// Set by CheckBlocks and read by GetOrCreateBlock when it creates a block; being static,
        /// it is shared by all instances and holds the value from the most recent Update.
        /// </summary>
        static string LayerName;
        /// <summary>
        /// Replaces the current entries with the given ones; a null argument leaves the list empty.
        /// </summary>
        public void Assign(IEnumerable<BlockLabelData> ids)
        {
            objects.Clear();
            if (ids != null) objects.AddRange(ids);
        }

        /// <summary>
        /// Loads all five block definitions and makes sure the suffixed layer exists; Update calls
        /// it first so LayerName is set before any block is created.
        /// </summary>
        private void CheckBlocks(TransactionWrapper tw, string layerName)
        {
            CadPlugin.Common.CADBlockHelper.LoadBlockFromBlocksFolder(tw.Doc, SMPBlockName);
            CadPlugin.Common.CADBlockHelper.LoadBlockFromBlocksFolder(tw.Doc, DMPBlockName);
            CadPlugin.Common.CADBlockHelper.LoadBlockFromBlocksFolder(tw.Doc, CoverBlockName);
            CadPlugin.Common.CADBlockHelper.LoadBlockFromBlocksFolder(tw.Doc, RAPInBlockName);
            CadPlugin.Common.CADBlockHelper.LoadBlockFromBlocksFolder(tw.Doc, RAPOutBlockName);
            var tmpLayerName = layerName + LayerSuffix;
            LayerName = tmpLayerName;
            CadPlugin.Common.CADLayerHelper.AddLayerIfDoesntExist(tw.Db, tmpLayerName);
        }

        public void Update(TransactionWrapper tw,
                           string layerName,
                           ISewageNetwork network,
                           bool drawIn2d,
                           AxisSettingsData axisData,
                           IEnumerable<Shaft> shaftsToUpdate = null)
        {
            CheckBlocks(tw, layerName);
            // Without an explicit list, every shaft on the main path is updated and labels of
            // shafts not on it are removed; a given list updates only those shafts and leaves all
            // other labels alone.
            var shafts = shaftsToUpdate ?? network.GetMainPathShafts().ToList();

            if (shaftsToUpdate == null)
                RemoveNonExisting(tw, shafts);

            var smpDic = new Dictionary<string, string>();
            var dmpDic = new Dictionary<string, string>();
            var coverDic = new Dictionary<string, string>();
            var inDic = new Dictionary<string, string>();
            var outDic = new Dictionary<string, string>();

            // Multiplies by 1000 and rounds to an integer, for example 0.3 gives 300; it is used
            // for diameters and for the height difference.
            Func<double, int> adaptToExport = (dn) => (int)Math.Round(dn * 1000);

            BlockReference block;
            BlockLabelData label;
            var axisContext = new AxisContext(tw, axisData.AxisPlId);
            foreach (var shaft in shafts)
            {
                // The dictionaries are reused across shafts, so they are cleared each time to keep
                // the previous shaft's values out of this shaft's blocks.
                smpDic.Clear();
                dmpDic.Clear();
                coverDic.Clear();
                inDic.Clear();
                outDic.Clear();

                var pipeIn = network.GetPrevious(shaft) as Pipe;
                var pipeOut = network.GetNext(shaft) as Pipe;
                var name = shaft.Name;
                label = objects.FirstOrDefault(x => x.ShaftId == shaft.Id);
                if (label == null)
                    objects.Add(label = new BlockLabelData(shaft.Id));

                // The angle is only computed when both pipes exist; the first output angle is
                // stored under WINKEL in dmpDic, which is later passed to the RAPOut block, and
                // copied to E1-WINKEL for the SMP block.
                if (pipeIn != null && pipeOut != null)
                {
                    var ouputPipes = SewageUtilities.Helpers.ShaftHelpers.CalculateOutputAngles(pipeIn.End, shaft.CenterSMP.GetAs2d(),
                       new SewageUtilities.Helpers.ShaftOutputPipe(pipeOut.Start));
                    dmpDic["WINKEL"] = ouputPipes.First().AngleDeg.ToStringInvariant(2);
                    outDic["E1-WINKEL"] = dmpDic["WINKEL"];
                }
                if (pipeIn != null)
                {
                    var rapPointIn = pipeIn.End.ToCADPoint(); ;
                    inDic["BEZEICHNUNG"] = name;
                    inDic["HOEHE"] = rapPointIn.Z.ToStringInvariant(2);
                    inDic["DURCHMESSER"] = adaptToExport(pipeIn.Diameter).ToString();
                    inDic["TYPE"] = "RAP";

                    // The inlet block goes to the end of the incoming pipe; its height and
                    // diameter are copied into outDic so the SMP block carries them too.
                    block = label.GetOrCreateBlock(BlockLabelData.IndexType.RAPIn, tw, rapPointIn, inDic);
                    outDic["E1-HOEHE"] = inDic["HOEHE"];
                    outDic["E1-DN"] = inDic["DURCHMESSER"];
                }
                else
                    label.Delete(BlockLabelData.IndexType.RAPIn, tw);
                if (pipeOut != null)
                {
                    var rapPointOut = pipeOut.Start.ToCADPoint();
                    dmpDic["BEZEICHNUNG"] = name;
                    dmpDic["HOEHE"] = rapPointOut.Z.ToStringInvariant(2);
                    dmpDic["DURCHMESSER"] = adaptToExport(pipeOut.Diameter).ToString();
                    dmpDic["TYPE"] = "RAP";
                    // The outlet block goes to the start of the outgoing pipe, and its height and
                    // diameter are copied into outDic as A-HOEHE and A-DN.
                    block = label.GetOrCreateBlock(BlockLabelData.IndexType.RAPOut, tw, rapPointOut, dmpDic);
                    outDic["A-HOEHE"] = dmpDic["HOEHE"];
                    outDic["A-DN"] = dmpDic["DURCHMESSER"];
                }
                else
                    label.Delete(BlockLabelData.IndexType.RAPOut, tw);

                var smpPoint = shaft.CenterSMP.ToCADPoint();
                outDic["BEZEICHNUNG"] = name;
                outDic["HOEHE"] = smpPoint.Z.ToStringInvariant(2);
                outDic["DURCHMESSER"] = adaptToExport(shaft.Diameter).ToString();
                outDic["MATERIAL"] = shaft.Material;
                outDic["OFG"] = shaft.CenterDMP.Z.ToStringInvariant(2);
                // Height difference between the two centres, for example a DMP Z of 102.5 and an
                // SMP Z of 100.0 give 2500.
                outDic["G-HOEHE-MM"] = adaptToExport(shaft.CenterDMP.Z - shaft.CenterSMP.Z).ToString();
                outDic["TYPE"] = "SMP";
                // The SMP block is written only after both pipe sections, so outDic already holds
                // the E1 and A values when it is passed in.
                block = label.GetOrCreateBlock(BlockLabelData.IndexType.SMP, tw, smpPoint, outDic);

                // The DMP block keeps the SMP plan position but takes the height of CenterDMP.
                var dmpPoint = shaft.CenterSMP.ToCADPoint().GetOnZ(shaft.CenterDMP.Z);
                smpDic["BEZEICHNUNG"] = name;
                smpDic["HOEHE"] = dmpPoint.Z.ToStringInvariant(2);
                smpDic["TYPE"] = "DMP";
                block = label.GetOrCreateBlock(BlockLabelData.IndexType.DMP, tw, dmpPoint, smpDic);

                // The cover starts at CenterDMP and is only moved when an axis curve could be
                // read.
                Point3d coverPoint = shaft.CenterDMP.ToCADPoint();
                coverPoint = axisContext.AdjustCover(smpPoint, dmpPoint, coverPoint, shaft.Diameter, shaft.DiameterCover);
                coverDic["BEZEICHNUNG"] = name;
                coverDic["HOEHE"] = coverPoint.Z.ToStringInvariant(2);
                coverDic["TYPE"] = "DMP";
                block = label.GetOrCreateBlock(BlockLabelData.IndexType.Cover, tw, coverPoint, coverDic);
            }
        }

        public void DeleteAll(TransactionWrapper tw)
        {
            foreach (var label in objects)
                label.DeleteAll(tw);
            objects.Clear();
        }
        /// <summary>
        /// Iterates over a copy because entries are removed from objects inside the loop.
        /// </summary>
        private void RemoveNonExisting(TransactionWrapper tw, IEnumerable<Shaft> shafts)
        {
            var shaftIds = new HashSet<int>(shafts.Select(x => x.Id));
            foreach (var label in objects.ToList())
            {
                if (!shaftIds.Contains(label.ShaftId))
                {
                    label.DeleteAll(tw);
                    objects.Remove(label);
                }
            }
        }
    }
}
