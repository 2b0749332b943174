/*
 * Places and maintains one AP attribute block at the end point of a pipe, keyed by the pipe id and
 * tracked through a list of object ids whose first entry is the live block. CreateOrUpdate loads
 * the block definition if the drawing lacks it, then reopens the stored block or inserts a new
 * one. It then sets the layer, registers the block with the attributes facade, writes name, type
 * and end height, and moves the block to the pipe end. Delete unregisters the ids from the facade
 * and erases the entities that still exist.
 */
using CadPlugin.Common;
using MyUtilities.Geometry;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using System;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels.Labels
{
    public class ConnectionPipeAPLabel
    {
        public const string BlockName = "Anschlusspunkt_AP";
        public int Id { get; }
        public IEnumerable<ObjectId> ObjectsIds => blockIds;
        private List<ObjectId> blockIds { get; } = new List<ObjectId>();

        public ConnectionPipeAPLabel(int pipeId)
        {
            Id = pipeId;
        }
        
        public ConnectionPipeAPLabel(int pipeId, IEnumerable<ObjectId> objectsIds)
        {
            Id = pipeId;
            this.blockIds.AddRange(objectsIds);
        }

        public void CreateOrUpdate(TransactionWrapper tw, 
                                   string layerName, 
                                   Pipe pipe, 
                                   SewageElement mainElement, 
                                   ConnectionPosition connPosition, 
                                   Shaft start, bool drawIn2d)
        {
            string Format(double d) => d.ToStringInvariant(2);
            // HOEHE holds the Z of the pipe end, which is the same point the block is moved to
            // further down.
            Dictionary<string, string> dic = new Dictionary<string, string>()
            {
                ["BEZEICHNUNG"] = pipe.Name,
                ["TYPE"] = "AP",
                ["HOEHE"] = Format(pipe.End.Z)
            };

            if (!CADBlockHelper.DoesBlockNameExist(tw, BlockName))
                CADBlockHelper.LoadBlockFromBlocksFolder(tw.Doc, BlockName);
            var plStart = pipe.End;
            BlockReference block = null;
            if (blockIds.Any())
            {
                try
                {
                    // If the stored id can no longer be opened for write, it is dropped from the
                    // front of the list so that a newly created block takes its place at index 0.
                    block = tw.GetObjectWrite<BlockReference>(blockIds.First());
                }
                catch 
                {
                    //the block didn't exist!
                    block = null;
                    blockIds.RemoveAt(0);
                }
            }
            if (block == null)
            {
                // The block is inserted at the 2D end point first; its full 3D position is only
                // set after the label is registered and the attributes are written.
                block = CADBlockHelper.CreateBlockReference(tw, BlockName, plStart.GetAs2d().ToCADPoint());
                blockIds.Insert(0, block.Id);
            }
            block.Layer = layerName;
            _TALNORIOAttributes.BlockAttributesFacade.CreateLabel(tw.Doc, tw.Db, new ObjectId[] { block.Id }, _TALNORIOAttributes._123AttributesProperties.KKS | _TALNORIOAttributes._123AttributesProperties.FunctionalText | _TALNORIOAttributes._123AttributesProperties.Designation);
            CADBlockHelper.SetAttributesValues(block, tw, dic);
            block.Position = plStart.ToCADPoint();
            // In 2D mode the block keeps its plan position but is moved down to Z = 0.
            if (drawIn2d) block.Position = block.Position.GetOnZ(0);
        }

        public IEnumerable<ObjectId> GetAllIds()
        {
            return blockIds;

        }
        public void Delete(TransactionWrapper tw)
        {
            _TALNORIOAttributes.BlockAttributesFacade.DeleteLabel(tw.Doc, tw.Db, blockIds);
            foreach (var obj in blockIds)
            {
                // Null, invalid or already erased ids are skipped instead of opened, and the list
                // is emptied after the loop in every case.
                if (obj.IsNull || !obj.IsValid || obj.IsErased)
                    continue;
                tw.GetObjectWrite<Entity>(obj, true).Erase();
            }
            blockIds.Clear();
        }
    }
}
