/*
 * Keeps the 3d layout's pipe and shaft entities in step with the sewage network elements given to
 * it. The constructor binds a NodLayout3d to the current layout dictionary. LoadFromNod builds
 * entities from the ids stored there, and DrawElementInternal creates or refreshes one entity per
 * element, optionally deleting entities whose element was not passed. Pipe draw-mode changes are
 * forwarded to each pipe's entity, which is looked up by id.
 */
using MyExceptions;
using MyLog;
using MyUtilities.Helpers;
using BrameFen.CADModels.NamedObjectsDictionary;
using BrameFen.CADModels.NamedObjectsDictionary.NodLayouts;
using BrameFen.CADModels.Layouts.Entities;
using BrameFen.CADModels.Layouts.Layout3ds;
using CadPlugin.RenlaTro.SewageElements;
using SharedUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels.Layouts
{
    internal class Layout3d : LayoutBase
    {
        public override LayoutModes CurrentMode => LayoutModes.Layout3d;

        protected override INodLayout nodManager { get; }

        public Layout3d(LayoutHelper helper) : base(helper)
        {
            // The NOD manager is tied to this document and to the current layout dictionary id, so
            // the ids it returns belong to this layout only.
            nodManager = new NodLayout3d(helper.Doc, currentLayoutDictionaryId);
        }

        public override void LoadFromNod()
        {
            var allPipeIds = nodManager.GetAllPipeIds();
            var allShaftIds = nodManager.GetAllShaftIds();

            // Each stored pipe id gets a newly constructed entity, with no check for one already
            // registered. It is registered first, and LoadPipe then fills it from the stored data.
            foreach (int pipeId in allPipeIds)
            {
                PipeEntityLayout3d pipe = new PipeEntityLayout3d(pipeId, Helper);
                AddPipeEntity(pipe, true);

                nodManager.LoadPipe(pipe);
            }

            foreach (int shaftId in allShaftIds)
            {
                // Shafts follow the pipe pattern: a new entity is constructed, registered and then
                // loaded.
                ShaftEntityLayout3d shaft = new ShaftEntityLayout3d(shaftId, Helper);
                AddShaftEntity(shaft, true);
                nodManager.LoadShaft(shaft);
            }
        }

        protected override void DrawElementInternal(IEnumerable<SewageElement> elements, bool deleteOthers = false)
        {
            // Pipe and shaft ids share one set that starts with every registered id. Each element
            // drawn removes its own id, so what remains belongs to entities whose element was not
            // passed. Example: pipes 1 and 2 and shaft 5 are registered, and pipe 1 and shaft 5
            // are given; the set ends as {2}.
            HashSet<int> idsToDelete = new HashSet<int>(AllPipesId.Concat(AllShaftsId));

            foreach (var element in elements)
            {
                if (idsToDelete.Contains(element.Id))
                    idsToDelete.Remove(element.Id);

                if (element is Pipe pipe)
                {
                    PipeEntity p;
                    // A pipe with no entity yet gets one created and registered. Either way,
                    // Refresh then updates the entity from the element.
                    if (DoesPipeEntityExist(element.Id) == false)
                    {
                        p = new PipeEntityLayout3d(pipe.Id, Helper);
                        AddPipeEntity(p, true);
                    }
                    else
                    {
                        p = GetPipeEntity(element.Id);
                    }

                    p.Refresh(pipe);
                }
                else if (element is Shaft shaft)
                {
                    ShaftEntity s;
                    if (DoesShaftEntityExist(element.Id) == false)
                    {
                        s = new ShaftEntityLayout3d(element.Id, Helper);
                        AddShaftEntity(s, true);
                    }
                    else
                    {
                        s = GetShaftEntity(element.Id);
                    }
                    s.Refresh(shaft);
                }
                else
                {
                    // Any other element type ends the call. Elements before it have already been
                    // refreshed, and the deletion step does not run.
                    throw new GeneralException("Element is nor pipe nor shaft!");
                }
            }

            //delete all others
            if (deleteOthers)
            {
                // Because the set mixes pipe and shaft ids, each id is tried as a pipe first. It
                // is deleted as a shaft only when no pipe entity came back.
                foreach (int pipeId in idsToDelete)
                {
                    PipeEntity p = GetPipeEntity(pipeId);
                    ShaftEntity s = GetShaftEntity(pipeId);

                    if (p != null)
                    {
                        p.DeleteFromDrawing();
                    }
                    else if (s != null)
                    {
                        s.DeleteFromDrawing();
                    }
                }
            }
        }

        protected override void UpdatePipeDrawMode(PipeDrawMode newMode, IEnumerable<Pipe> pipes)
        {
            //draw each pipe entity with new mode
            foreach (var pipe in pipes)
            {
                // Every pipe passed is expected to have a registered entity. The pipe itself is
                // handed over along with the new mode.
                PipeEntity p = GetPipeEntity(pipe.Id);
                p.UpdatePipeDrawMode(newMode, pipe);
            }
        }

        // As in 004 RenlaTro's copy of this layout.
        protected override void CreateSinglePipeLine()
        {
            throw new System.NotImplementedException();
        }

        protected override void DeleteSinglePipeLine()
        {
            if (SinglePipe == null)
                return;
            throw new System.NotImplementedException();
        }
    }
}
