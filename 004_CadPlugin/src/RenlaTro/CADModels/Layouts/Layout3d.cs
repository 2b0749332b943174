/*
 * Keeps the 3D layout of one network as one layout entity per pipe and shaft, created either from
 * ids stored in the named objects dictionary or from network elements when drawing. LoadFromNod
 * creates an entity for each stored pipe and shaft id, registers it with the base class, then lets
 * NodLayout3d fill it from the stored data. DrawElementInternal creates or reuses the entity for
 * each pipe or shaft passed in and refreshes it from the element. When asked, it also deletes the
 * entities whose ids were not passed. Draw mode changes are forwarded to each pipe's entity.
 */
using Autodesk.AutoCAD.Colors;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Layout3ds;
using CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary;
using CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts;
using CadPlugin.RenlaTro.SewageElements;
using MyLog;
using MyExceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.RenlaTro.CADModels.Layouts
{
    class Layout3d : LayoutBase
    {
        public override LayoutModes CurrentMode => LayoutModes.Layout3d;

        protected override INodLayout nodManager { get; }

        public Layout3d(LayoutHelper helper)
            : base(helper)
        {
            // The dictionary manager is bound to this layout's dictionary, whose id comes from the
            // base class.
            nodManager = new NodLayout3d(helper.Doc, currentLayoutDictionaryId);
        }

        public override void LoadFromNod()
        {
            IEnumerable<int> pipeIds = nodManager.GetAllPipeIds();
            IEnumerable<int> shaftIds = nodManager.GetAllShaftIds();

            foreach (var id in pipeIds)
            {
                var entity = new PipeEntityLayout3d(id, Helper);
                // Registered before the stored data is loaded into it.
                AddPipeEntity(entity, true);
                nodManager.LoadPipe(entity);
            }

            foreach (var id in shaftIds)
            {
                var entity = new ShaftEntityLayout3d(id, Helper);
                AddShaftEntity(entity, true);
                nodManager.LoadShaft(entity);
            }
        }

        protected override void DrawElementInternal(IEnumerable<SewageElement> elements, bool deleteOthers = false)
        {
            // Starts with the id of every drawn pipe and shaft; ids of passed elements are
            // removed, so what is left are the entities to delete. Drawn 1, 2, 3 with elements 2,
            // 3 leaves 1.
            HashSet<int> allPipesMap = new HashSet<int>(AllPipesId.Concat(AllShaftsId));

            foreach (var elem in elements)
            {
                if (allPipesMap.Contains(elem.Id))
                    allPipesMap.Remove(elem.Id);

                var pipe = elem as Pipe;
                var shaft = elem as Shaft;

                if (pipe != null)
                {
                    PipeEntity pipeEntity = null;
                    if (!DoesPipeEntityExist(elem.Id))
                    {
                        pipeEntity = new PipeEntityLayout3d(pipe.Id, Helper);
                        AddPipeEntity(pipeEntity, true);
                    }
                    else
                        pipeEntity = GetPipeEntity(elem.Id);

                    // New and existing entities alike are refreshed from the element's current
                    // data.
                    pipeEntity.Refresh(pipe);
                }
                else if (shaft != null)
                {
                    ShaftEntity shaftEntity = null;
                    if (!DoesShaftEntityExist(elem.Id))
                    {
                        shaftEntity = new ShaftEntityLayout3d(elem.Id, Helper);
                        AddShaftEntity(shaftEntity, true);
                    }
                    else
                        shaftEntity = GetShaftEntity(elem.Id);

                    shaftEntity.Refresh(shaft);
                }
                else
                    throw new GeneralException("Element is nor pipe nor shaft!");
            }

            if (deleteOthers)
            {
                // For each leftover id, a pipe entity is looked up first and deleted if found;
                // otherwise a shaft entity is tried.
                foreach (var rest in allPipesMap)
                {
                    var pipes = GetPipeEntity(rest);
                    var shaft = GetShaftEntity(rest);
                    if (pipes != null)
                    {
                        pipes.DeleteFromDrawing();
                        RemovePipeEntity(rest);
                    }
                    else if (shaft != null)
                    {
                        shaft.DeleteFromDrawing();
                        RemoveShaftEntity(rest);
                    }
                }
            }
        }

        /// <summary>
        /// Each pipe passed in is expected to have a registered entity.
        /// </summary>
        protected override void UpdatePipeDrawMode(PipeDrawMode newMode, IEnumerable<Pipe> pipes)
        {
            foreach(var pipe in pipes)
            {
                var entity = GetPipeEntity(pipe.Id);
                entity.UpdatePipeDrawMode(newMode, pipe);
            }
        }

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
