/*
 * Maintains the CAD labels for a pipe that starts at a single shaft: one set of text and arrow
 * objects per pipe segment, plus a block reference when the pipe is vertical. CreateOrUpdate first
 * trims label sets for segments that no longer exist. Then, segment by segment, it fills a
 * PipeDataConnection with lengths and a line or arc position and hands it to PipeLabelDrawer, or
 * places the block through drawVertical instead. Object ids persist in segmentObjects and
 * blocksIds between calls, so repeated updates reuse the same drawing objects. GetAllIds and
 * Delete work only on the segment label sets.
 */
using CadPlugin.Common;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using MyLog;
using MyUtilities.Extensions;
using BrameFen.Extensions;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using SewageUtilities.PipeLabels;
using SewageUtilities.PipeLabels.LabelPositions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrameFen.CADModels.Labels
{
    public class ConnectionPipeLabel
    {
        /// <summary>
        /// Name of the block definition inserted for vertical pipes; drawVertical loads it from the
        /// blocks folder when the drawing lacks it.
        /// </summary>
        public const string BlockName = "Anschlusspunkt_AP";

        public int Id { get; }

        public IEnumerable<PipeLabelDrawer.LabelObjects> SegmentLabels => segmentObjects;
        public IEnumerable<ObjectId> Blocks => blocksIds;

        /// <summary>
        /// One entry per pipe segment, index-aligned with pipe.Segments after each update; entries
        /// start empty and are filled by PipeLabelDrawer.UpdateLabels.
        /// </summary>
        private List<PipeLabelDrawer.LabelObjects> segmentObjects { get; } = new List<PipeLabelDrawer.LabelObjects>();
        /// <summary>
        /// Holds at most one block reference id, the one used for vertical pipes; index 0 is the
        /// slot drawVertical reuses.
        /// </summary>
        private List<ObjectId> blocksIds = new List<ObjectId>();

        public ConnectionPipeLabel(int pipeId)
        {
            Id = pipeId;
        }

        /// <summary>
        /// Restores a label from stored object ids; a null collection leaves the matching list
        /// empty.
        /// </summary>
        public ConnectionPipeLabel(int pipeId, IEnumerable<PipeLabelDrawer.LabelObjects> segmentLabels, List<ObjectId> blocks)
        {
            Id = pipeId;
            if (segmentLabels != null)
                segmentObjects.AddRange(segmentLabels);
            if (blocks != null)
                blocksIds.AddRange(blocks);
        }

        public void CreateOrUpdate(TransactionWrapper tw, string layerName, Pipe pipe, Shaft start, bool drawIn2d, LabelTextScale scale)
        {
            // Label sets past the new segment count are erased from the drawing and removed from
            // the end first, so the list never holds more entries than the pipe has segments.
            int count = pipe.Segments.Count();
            for (int j = segmentObjects.Count - 1; j >= count; j--)
            {
                segmentObjects[j].DeleteAll(tw);
                segmentObjects.RemoveAt(j);
            }
            for (int i = 0; i < count; i++)
            {
                // Grows the list until index i exists, so a new pipe, or one with added segments,
                // starts those segments with empty label sets.
                while (i >= segmentObjects.Count)
                    segmentObjects.Add(new PipeLabelDrawer.LabelObjects());

                PipeSegment current = pipe.Segments.ElementAt(i);
                PipeData data = new PipeDataConnection().SetFrom(pipe, current);
                data.Length2d = current.Length2d;
                data.Length3d = current.Length3d;
                //First shaft label
                if (i == 0)
                {
                    // Only the first segment gets half the start shaft's diameter added, since
                    // this pipe has just a start shaft; for example, a 10.0 m segment at a shaft
                    // of 1.0 m diameter is labelled 10.5 m.
                    data.Length2d += start.Diameter / 2.0;
                    data.Length3d += start.Diameter / 2.0;
                }

                //Position for texts
                ILabelPosition lPos;
                //Arc position
                if (current.IsArc)
                    lPos = new PipeLabelArc(current.Start.ToCADPoint(), current.End.ToCADPoint(),
                    current.GetMiddlePoint().ToCADPoint(), drawIn2d);
                //Line position
                else
                    lPos = new PipeLabelLine(current.Start.ToCADPoint(), current.End.ToCADPoint(), drawIn2d);
                data.LabelPosition = lPos;
                data.Scale = scale;
                PipeLabelDrawer.LabelObjects ids = segmentObjects[i];
                // A vertical pipe gets the block label instead of segment texts; drawVertical runs
                // once per segment, but it always updates the same block at blocksIds[0].
                if (pipe.IsVertical())
                {
                    BlockReference block = drawVertical(tw, pipe);
                    block.Layer = layerName;
                    // drawVertical leaves the block at the full 3D start point, so the Z value is
                    // flattened afterwards for 2D drawings.
                    if (drawIn2d)
                        block.Position = block.Position.GetOnZ(0);

                }
                else
                    PipeLabelDrawer.UpdateLabels(tw, data, ids);
                // The layer is applied after drawing, so both new and reused texts land on the
                // requested layer; for a vertical pipe this only touches texts left over from
                // earlier updates.
                foreach (ObjectId id in ids.Texts)
                {
                    Entity entity = tw.GetObjectWrite<Entity>(id);
                    entity.Layer = layerName;

                }
                if (!ids.Arrow.IsNull)
                {
                    Entity entity = tw.GetObjectWrite<Entity>(ids.Arrow);
                    entity.Layer = layerName;

                }
            }
        }

        private BlockReference drawVertical(TransactionWrapper tw, Pipe p)
        {
            Dictionary<string, string> vals = new Dictionary<string, string>
            {
                ["BEZEICHNUNG"] = p.Name,
                ["TYPE"] = "AP",
                ["HOEHE"] = p.End.Z.ToStringInvariant(2)
            };
            // The definition must exist before CreateBlockReference can insert it.
            if (!CADBlockHelper.DoesBlockNameExist(tw, BlockName))
                CADBlockHelper.LoadBlockFromBlocksFolder(tw.Doc, BlockName);
            BlockReference block = null;
            if (blocksIds.Any())
            {
                // A stored id that can no longer be opened for write falls back to null, so a
                // fresh block is created below.
                try
                {
                    block = tw.GetObjectWrite<BlockReference>(blocksIds.First());
                }
                catch
                {
                    block = null;
                }
            }
            if (block == null)
                block = CADBlockHelper.CreateBlockReference(tw, BlockName, p.Start.GetAs2d().ToCADPoint());
            // Placeholder so that the assignment at index 0 works the first time.
            if (blocksIds.Count == 0)
                blocksIds.Add(ObjectId.Null);
            blocksIds[0] = block.Id;
            _TALNORIOAttributes.BlockAttributesFacade.CreateLabel(tw.Doc, tw.Db, new[] { block.Id }, _TALNORIOAttributes._123AttributesProperties.Name | _TALNORIOAttributes._123AttributesProperties.Invert);
            CADBlockHelper.SetAttributesValues(block, tw, vals);
            // The block is first inserted at the 2D start point and then moved here to the full 3D
            // start point.
            block.Position = p.Start.ToCADPoint();
            return block;
        }


        /// <summary>
        /// Yields each segment's arrow when it is set, then that segment's texts; the vertical-pipe
        /// block is only reachable through Blocks.
        /// </summary>
        public IEnumerable<ObjectId> GetAllIds()
        {
            foreach (PipeLabelDrawer.LabelObjects obj in segmentObjects)
            {
                if (!obj.Arrow.IsNull)
                    yield return obj.Arrow;
                foreach (ObjectId id in obj.Texts)
                    yield return id;
            }
        }

        /// <summary>
        /// Erases every segment's texts and arrow and empties the list; blocksIds is left as it is.
        /// </summary>
        public void Delete(TransactionWrapper tw)
        {
            foreach (PipeLabelDrawer.LabelObjects obj in segmentObjects)
            {
                obj.DeleteAll(tw);
            }
            segmentObjects.Clear();
        }
    }
}
