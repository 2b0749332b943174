/*
 * Draws or refreshes the block that labels a shaft: a round or rectangular block chosen by the
 * shaft's shape, scaled to its diameter, placed at CenterSMP and filled with attribute values
 * taken from the shaft and the network. CreateOrUpdate reuses the block in BlockId while it can
 * still be opened; otherwise it inserts a new one and stores that id. Rectangular blocks are
 * turned to follow an adjoining pipe. Delete removes the attribute label and the block and clears
 * BlockId, after which GetAllIds yields nothing.
 */
using CADGraphics;
using CadPlugin.Common;
using BrameFen.CADModels.AttributeSettings;
using Isybau2015;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.PlottingServices;
using MyUtilities.Extensions;
using MyUtilities.Geometry;
using BrameFen.Extensions;
using CadPlugin.RenlaTro.Isybau;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using System.Collections.Generic;
using System.Linq;
using G305_Aufbauform = Isybau2015.Isybau2015.ReferenceTableEnums.G305_Aufbauform;

namespace BrameFen.CADModels.Labels
{
    public class ShaftLabel
    {
        /// <summary>
        /// The round and rectangular (Eckig) definitions are the two choices; the one needed is
        /// loaded from the blocks folder when it is missing.
        /// </summary>
        public const string BlockName = "AW_Schacht";
        private const string blockNameRect = "AW_Schacht_Eckig";

        public int Id { get; }
        /// <summary>
        /// Null until the first CreateOrUpdate, and again after Delete.
        /// </summary>
        public ObjectId BlockId { get; private set; }

        public ShaftLabel(int shaftId)
        {
            Id = shaftId;
        }

        public ShaftLabel(int shaftId, ObjectId existingBlockId)
        {
            Id = shaftId;
            BlockId = existingBlockId;
        }


        public void CreateOrUpdate(TransactionWrapper tw, string layerName, Shaft shaft, ISewageNetwork network, MainShaftAttributeModifier attributesModifier, Color nameColor = null, bool is2d = false)
        {
            // The collected values are written only after scaling, positioning and rotation, near
            // the end of the method.
            Dictionary<string, string> values = new Dictionary<string, string>();

            ShaftAttributeModifier attrModifier = attributesModifier.AttributeModifier;

            attrModifier.AddAttribute(values, "BEZEICHNUNG", shaft.Name);
            attrModifier.AddAttribute(values, "DECKELHOEHE", shaft.CenterDMP.Z);
            attrModifier.AddAttribute(values, "SOHLHOEHE", shaft.CenterSMP.Z);
            attrModifier.AddAttribute(values, "TIEFE", shaft.TotalDepth);
            attrModifier.AddAttribute(values, "E", shaft.PipeInHeight);
            attrModifier.AddAttribute(values, "A", shaft.PipeOutHeight);
            attrModifier.AddAttribute(values, "DURCHMESSER", shaft.Diameter);
            // The drainage type is derived from the shaft's place in the network, not from the
            // shaft alone.
            attrModifier.AddAttribute(values, "ENTWAESSERUNGS-ART", EntwaesserungConverter.ToIsybauString(ShaftEntwaesserungsart.GetWaterTypeForShaft(shaft, network)));


            string blockFileName = shaft.Shape == G305_Aufbauform.Eckig ? blockNameRect : BlockName;

            if (!CADBlockHelper.DoesBlockNameExist(tw, blockFileName))
                CADBlockHelper.LoadBlockFromBlocksFolder(tw.Doc, blockFileName);
            MyUtilities.Geometry.Point3d pos = shaft.CenterSMP;
            BlockReference blockWith = null;
            // An id that cannot be opened for write is treated as absent, and a new block is
            // inserted.
            if (!BlockId.IsNull)
            {
                try
                {
                    blockWith = tw.GetObjectWrite<BlockReference>(BlockId);
                }
                catch
                {
                    blockWith = null;
                }
            }
            if (blockWith == null)
            {
                blockWith = CADBlockHelper.CreateBlockReference(tw, blockFileName, pos.GetAs2d().ToCADPoint());
            }
            // The name attribute is recoloured only when nameColor is given; otherwise an empty
            // dictionary is passed.
            var nameDict = new System.Collections.Generic.Dictionary<string, Color>();
            if (nameColor != null)
                nameDict.Add("BEZEICHNUNG", nameColor);
            CADBlockHelper.UpdateBlockReference(tw, blockWith, null, nameDict);
            // Scaling to the shaft's diameter applies to a reused block and a new block alike.
            CADBlockHelper.ScaleBlockReferenceTo(tw.Tr, blockWith, shaft.Diameter, false);
            BlockId = blockWith.Id;
            blockWith.Layer = layerName;
            // The position is set to the full 3D point and then flattened to Z 0 in 2D mode.
            blockWith.Position = pos.ToCADPoint();
            if (is2d)
            {
                blockWith.Position = blockWith.Position.GetOnZ(0);
            }
            attrModifier.AdjustAttributeVisibility(blockWith, tw);
            //Rotation of the square shaft:
            if (shaft.Shape == G305_Aufbauform.Eckig)
            {
                // The incoming pipe's last segment is preferred; without a previous pipe, the
                // outgoing pipe's first segment is used, and with neither no rotation is applied.
                PipeSegment pipeSegment = null;
                Pipe pipe = network.GetPrevious(shaft) as Pipe;
                if (pipe == null)
                {
                    pipe = network.GetNext(shaft) as Pipe;
                    pipeSegment = pipe?.Segments.FirstOrDefault();
                }
                else
                    pipeSegment = pipe.Segments.LastOrDefault();
                if (pipeSegment != null)
                {
                    // Only the XY direction of the segment counts, and it is turned by -90 before
                    // the block is aligned to it.
                    MyUtilities.Geometry.Vector2d pipeVect = pipeSegment.Start.GetVectorTo(pipeSegment.End).GetAs2d();
                    pipeVect = pipeVect.Rotate(-90d);
                    blockWith.Rotate(tw, BlockRotationParameters.CreateAlignDirection(pipeVect.ToCADVector()));
                }
            }
            // After the values are set, the label for name, level and depth is registered on the
            // block.
            CADBlockHelper.SetAttributesValues(blockWith, tw, values);
            _TALNORIOAttributes.BlockAttributesFacade.CreateLabel(tw.Doc, tw.Db, new[] { BlockId }, _TALNORIOAttributes._123AttributesProperties.Name | _TALNORIOAttributes._123AttributesProperties.Level | _TALNORIOAttributes._123AttributesProperties.Depth);
        }
        /// <summary>
        /// Yields zero or one id.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ObjectId> GetAllIds()
        {
            if (BlockId.IsNull)
                yield break;
            yield return BlockId;
        }

        public void Delete(TransactionWrapper tw)
        {
            // The label registration is removed before the block is erased; with a null BlockId
            // only the reset happens, so repeated calls do nothing more.
            if (!BlockId.IsNull)
            {
                _TALNORIOAttributes.BlockAttributesFacade.DeleteLabel(tw.Doc, tw.Db, new[] { BlockId });
                tw.GetObjectWrite<Entity>(BlockId, true).Erase();
            }
            BlockId = ObjectId.Null;
        }
    }
}
