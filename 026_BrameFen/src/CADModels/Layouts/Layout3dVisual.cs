/*
 * Keeps the 3d-visual layout's pipe and shaft entities in step with the sewage network elements
 * given to it, backed by a NodLayout3dVisual for the current layout dictionary. LoadFromNod reuses
 * entities that are already registered and creates only the missing ones, logging a warning for
 * each NOD id that has no registered entity. It also writes start and end messages carrying the
 * network id. DrawElementInternal creates or refreshes one entity per element and, when asked,
 * deletes entities whose element was not passed. Draw-mode changes go to each listed pipe's
 * entity.
 */
using MyExceptions;
using MyLog;
using MyUtilities.Helpers;
using BrameFen.CADModels.Layouts.Entities;
using BrameFen.CADModels.Layouts.Layouts3dVisuals;
using BrameFen.CADModels.NamedObjectsDictionary;
using BrameFen.CADModels.NamedObjectsDictionary.NodLayouts;
using CadPlugin.RenlaTro.SewageElements;
using SharedUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.Layouts
{
    internal class Layout3dVisual : LayoutBase
    {
        public override LayoutModes CurrentMode => LayoutModes.Layout3dVisual;

        protected override INodLayout nodManager { get; }

        public Layout3dVisual(LayoutHelper helper) : base(helper)
        {
            // The manager reads and writes this layout's entries only, keyed by the document and
            // the current layout dictionary id.
            nodManager = new NodLayout3dVisual(helper.Doc, currentLayoutDictionaryId);
        }

        public override void LoadFromNod()
        {
            MyTraceSource.Information($"Start loading network {Helper.NetworkId}");
            // Both id lists are read before any entity is touched. Entities may already be
            // registered at this point, which is why the loops below look them up before creating
            // new ones.
            var allPipeIds = nodManager.GetAllPipeIds();
            var allShaftIds = nodManager.GetAllShaftIds();

            // On the reuse path, the cast requires the registered entity to be a
            // PipeEntityLayout3dVisual; any other type throws InvalidCastException.
            foreach (int pipeId in allPipeIds)
            {
                // An entity already present is loaded itself; a new one is registered first.
                PipeEntityLayout3dVisual pipe = DoesPipeEntityExist(pipeId) ? (PipeEntityLayout3dVisual)GetPipeEntity(pipeId) : new PipeEntityLayout3dVisual(pipeId, Helper);
                // The existence test is repeated. Nothing was registered in between, so false here
                // means the entity was just created; it is registered and the NOD/network mismatch
                // is logged.
                if (DoesPipeEntityExist(pipeId) == false)
                {
                    AddPipeEntity(pipe, true);
                    MyTraceSource.Warning($"Pipe {pipeId} was not found in network (but exists in nod!)");
                }

                // LoadPipe runs for reused and new entities alike, so registered entities take
                // their stored data from the NOD.
                nodManager.LoadPipe(pipe);
            }

            // As with pipes, the shaft cast requires any registered shaft to be a
            // ShaftEntityLayout3dVisual.
            foreach (int shaftId in allShaftIds)
            {
                // Same pattern as for pipes: an existing shaft is reused, a new one registered,
                // then loaded.
                ShaftEntityLayout3dVisual shaft = DoesShaftEntityExist(shaftId) ? (ShaftEntityLayout3dVisual)GetShaftEntity(shaftId) : new ShaftEntityLayout3dVisual(shaftId, Helper);
                if (DoesShaftEntityExist(shaftId) == false)
                {
                    AddShaftEntity(shaft, true);
                    MyTraceSource.Warning($"Shaft {shaftId} was not found in network (but exists in nod!)");
                }

                nodManager.LoadShaft(shaft);
            }

            MyTraceSource.Information($"End loading network {Helper.NetworkId}");
        }

        protected override void DrawElementInternal(IEnumerable<SewageElement> elements, bool deleteOthers = false)
        {
            // Starts with every registered pipe and shaft id in one set; each element drawn
            // removes its own id. Example: pipes 3 and 4 and shaft 7 are registered, and only pipe
            // 4 is given; the set ends as {3, 7}.
            HashSet<int> idsToDelete = new HashSet<int>(AllPipesId.Concat(AllShaftsId));

            foreach (var element in elements)
            {
                if (idsToDelete.Contains(element.Id))
                    idsToDelete.Remove(element.Id);

                if (element is Pipe pipe)
                {
                    PipeEntity p;
                    // A missing entity is created with this layout's visual pipe type and
                    // registered before Refresh fills it.
                    if (DoesPipeEntityExist(element.Id) == false)
                    {
                        p = new PipeEntityLayout3dVisual(pipe.Id, Helper);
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
                        s = new ShaftEntityLayout3dVisual(element.Id, Helper);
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
                    // Any other element type ends the call. Earlier elements stay refreshed, and
                    // no deletion runs.
                    throw new GeneralException("Element is nor pipe nor shaft!");
                }
            }

            //delete all others
            if (deleteOthers)
            {
                // Ids in the set may be pipes or shafts, so each is tried as a pipe first and as a
                // shaft only when no pipe entity is found.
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
                // Every listed pipe is expected to have a registered entity, which receives both
                // the mode and the pipe.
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
