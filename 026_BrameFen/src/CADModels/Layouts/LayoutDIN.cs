/*
 * Keeps the DIN layout's pipe and shaft entities in step with the sewage network elements given to
 * it, backed by a NodLayoutDIN for the current layout dictionary. LoadFromNod reuses registered
 * entities and creates only the missing ones, logging a warning for each NOD id without an entity
 * and logging the start and end of loading. DrawElementInternal creates or refreshes one entity
 * per element and, when asked, deletes those whose element was not passed. Draw-mode changes and
 * the single-pipe-line hooks do nothing in this layout.
 */
using MyExceptions;
using MyLog;
using MyUtilities.Helpers;
using BrameFen.CADModels.Layouts.Entities;
using BrameFen.CADModels.Layouts.LayoutDINs;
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
    internal class LayoutDIN : LayoutBase
    {
        public override LayoutModes CurrentMode => LayoutModes.DIN;

        protected override INodLayout nodManager { get; }

        public LayoutDIN(LayoutHelper helper) : base(helper)
        {
            // The manager is bound to this document and to the current layout dictionary id, so
            // only the DIN layout's stored entries are read.
            nodManager = new NodLayoutDIN(helper.Doc, currentLayoutDictionaryId);
        }

        public override void LoadFromNod()
        {
            MyTraceSource.Information($"Start loading network {Helper.NetworkId}");
            // Both id lists are read up front; entities may already be registered before loading
            // starts.
            var allPipeIds = nodManager.GetAllPipeIds();
            var allShaftIds = nodManager.GetAllShaftIds();

            // On the reuse path, the cast requires the registered entity to be a
            // PipeEntityLayoutDIN; any other type throws InvalidCastException.
            foreach (int pipeId in allPipeIds)
            {
                // The registered entity is taken when present; otherwise a new one is created and
                // registered. LoadPipe then fills that entity either way.
                PipeEntityLayoutDIN pipe = DoesPipeEntityExist(pipeId) ? (PipeEntityLayoutDIN)GetPipeEntity(pipeId) : new PipeEntityLayoutDIN(pipeId, Helper);
                // The existence test is repeated with nothing registered in between, so false
                // means the entity was just created. It is registered, and the NOD/network
                // mismatch is logged as a warning.
                if (DoesPipeEntityExist(pipeId) == false)
                {
                    AddPipeEntity(pipe, true);
                    MyTraceSource.Warning($"Pipe {pipeId} was not found in network (but exists in nod!)");
                }

                nodManager.LoadPipe(pipe);
            }

            // As with pipes, the shaft cast requires any registered shaft to be a
            // ShaftEntityLayoutDIN.
            foreach (int shaftId in allShaftIds)
            {
                // Same pattern as for pipes: the registered shaft is taken, or created and
                // registered when missing, then loaded.
                ShaftEntityLayoutDIN shaft = DoesShaftEntityExist(shaftId) ? (ShaftEntityLayoutDIN)GetShaftEntity(shaftId) : new ShaftEntityLayoutDIN(shaftId, Helper);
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
            // Pipe and shaft ids share one set holding every registered id; each element drawn
            // removes its own id. Example: pipes 1 and 2 and shaft 9 are registered, and pipe 2
            // and shaft 9 are given; the set ends as {1}.
            HashSet<int> idsToDelete = new HashSet<int>(AllPipesId.Concat(AllShaftsId));

            foreach (var element in elements)
            {
                if (idsToDelete.Contains(element.Id))
                    idsToDelete.Remove(element.Id);

                if (element is Pipe pipe)
                {
                    PipeEntity p;
                    // A missing entity is created with the DIN pipe type and registered, and
                    // Refresh then updates it from the element.
                    if (DoesPipeEntityExist(element.Id) == false)
                    {
                        p = new PipeEntityLayoutDIN(pipe.Id, Helper);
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
                        s = new ShaftEntityLayoutDIN(element.Id, Helper);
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
                    // Any other element type ends the call. Elements before it stay refreshed, and
                    // the deletion step is skipped.
                    throw new GeneralException("Element is nor pipe nor shaft!");
                }
            }

            //delete all others
            if (deleteOthers)
            {
                // Each leftover id is tried as a pipe first and deleted as a shaft only when no
                // pipe entity came back.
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

        /// <summary>
        /// A draw-mode change leaves DIN entities as they are.
        /// </summary>
        protected override void UpdatePipeDrawMode(PipeDrawMode newMode, IEnumerable<Pipe> pipes)
        {
        }

        // As Layout2d's (RenlaTro): the DIN plan is drawn in 2d.
        protected override void CreateSinglePipeLine()
        {
        }

        protected override void DeleteSinglePipeLine()
        {
        }
    }
}
