/*
 * Keeps the 3D visual layout of one network as one layout entity per pipe and shaft, like Layout3d
 * but with the visual entity types and NodLayout3dVisual for stored data. When loading from the
 * named objects dictionary, it reuses entities already registered. It creates and registers new
 * ones only for ids it does not know, logging a warning for each. It traces the start and end of
 * the load. DrawElementInternal creates or reuses an entity for each pipe or shaft passed in and
 * refreshes it. When asked, it deletes the entities of ids not passed.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Layouts3dVisuals;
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
    class Layout3dVisual : LayoutBase
    {
        public override LayoutModes CurrentMode => LayoutModes.Layout3dVisual;

        protected override INodLayout nodManager { get; }

        public Layout3dVisual(LayoutHelper helper)
            : base(helper)
        {
            // The dictionary manager is bound to this layout's dictionary, whose id comes from the
            // base class.
            nodManager = new NodLayout3dVisual(helper.Doc, currentLayoutDictionaryId);
        }

        public override void LoadFromNod()
        {
            MyTraceSource.Information(string.Format("Start loading network {0}", Helper.NetworkId));

            IEnumerable<int> pipeIds = nodManager.GetAllPipeIds();
            IEnumerable<int> shaftIds = nodManager.GetAllShaftIds();

            foreach (var id in pipeIds)
            {
                // Reuses an entity registered earlier, for example by a draw, instead of replacing
                // it. The cast expects that entity to be the visual pipe type.
                var entity = DoesPipeEntityExist(id) ? (PipeEntityLayout3dVisual)GetPipeEntity(id) : new PipeEntityLayout3dVisual(id, Helper);
                // Still reflects the state before registration, so only newly made entities are
                // added. Each one is logged as present in stored data but not in the network.
                if (!DoesPipeEntityExist(id))
                {
                    AddPipeEntity(entity, true);
                    MyTraceSource.Warning(string.Format(
                        "Pipe {0} was not found in network (but exists in nod!)", id));
                }
                // Stored data is loaded into the entity in both cases, reused or new.
                nodManager.LoadPipe(entity);
            }

            foreach (var id in shaftIds)
            {
                // Same reuse rule as for pipes; an existing entity must be the visual shaft type.
                var entity = DoesShaftEntityExist(id) ? (ShaftEntityLayout3dVisual)GetShaftEntity(id) : new ShaftEntityLayout3dVisual(id, Helper);
                if(!DoesShaftEntityExist(id))
                {
                    AddShaftEntity(entity, true);
                    MyTraceSource.Warning(string.Format(
                        "Shaft {0} was not found in network (but exists in nod!)", id));
                }
                // Stored data is loaded into the shaft entity whether it was reused or new.
                nodManager.LoadShaft(entity);
            }

            MyTraceSource.Information(string.Format("End loading network {0}", Helper.NetworkId));
        }

        protected override void DrawElementInternal(IEnumerable<SewageElement> elements, bool deleteOthers = false)
        {
            // Begins with every drawn pipe and shaft id; passed ids are taken out, and what is
            // left marks entities to delete. Drawn 4, 5, 6 with elements 4, 6 leaves 5.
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
                        pipeEntity = new PipeEntityLayout3dVisual(pipe.Id, Helper);
                        AddPipeEntity(pipeEntity, true);
                    }
                    else
                        pipeEntity = GetPipeEntity(elem.Id);

                    // Both new and existing entities are refreshed from the element.
                    pipeEntity.Refresh(pipe);
                }
                else if (shaft != null)
                {
                    ShaftEntity shaftEntity = null;
                    if (!DoesShaftEntityExist(elem.Id))
                    {
                        shaftEntity = new ShaftEntityLayout3dVisual(elem.Id, Helper);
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
                // Each leftover id is tried as a pipe entity first, then as a shaft entity; the
                // one found is removed from the drawing and unregistered.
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
        /// Every pipe passed in needs a registered entity for its id.
        /// </summary>
        protected override void UpdatePipeDrawMode(PipeDrawMode newMode, IEnumerable<Pipe> pipes)
        {
            foreach (var pipe in pipes)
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
