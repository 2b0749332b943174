/*
 * Keeps the 2D-mode drawing of a sewage network in step with its pipe and shaft elements.
 * LoadFromNod reads the pipe and shaft ids stored in this layout's dictionary node, builds a 2D
 * entity for each, registers it with the base registry and lets the node manager fill in its
 * stored data. DrawElementInternal matches each element to an existing entity or creates one, then
 * refreshes it from the element. With deleteOthers set, it also erases and unregisters every
 * entity whose id was not in the input. Single-line hooks do nothing in this mode.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Layout2ds;
using CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary;
using CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts;
using CadPlugin.RenlaTro.SewageElements;
using MyExceptions;

namespace CadPlugin.RenlaTro.CADModels.Layouts
{
    class Layout2d : LayoutBase
    {
        /// <summary>
        /// Returns a constant because the base constructor reads it before this constructor body
        /// runs, to name the layout's sub-dictionary.
        /// </summary>
        public override LayoutModes CurrentMode => LayoutModes.Layout2d;

        protected override INodLayout nodManager { get; }

        public Layout2d(LayoutHelper helper) : base(helper)
        {
            // currentLayoutDictionaryId is already valid here, since the base constructor sets it
            // first.
            nodManager = new NodLayout2d(helper.Doc, currentLayoutDictionaryId);
        }

        public override void LoadFromNod()
        {
            IEnumerable<int> pipes = nodManager.GetAllPipeIds();
            IEnumerable<int> shafts = nodManager.GetAllShaftIds();
            foreach(int id in pipes)
            {
                var pe = new PipeEntityLayout2d(id, Helper, true);
                // The entity is registered before its stored data is loaded into it.
                AddPipeEntity(pe, true);
                nodManager.LoadPipe(pe);
            }
            foreach(int id in shafts)
            {
                var pe = new ShaftEntityLayout2d(id,Helper);
                AddShaftEntity(pe, true);
                nodManager.LoadShaft(pe);
            }
        }

        protected override void DrawElementInternal(IEnumerable<SewageElement> elements, bool deleteOthers = false)
        {
            // The HashSet copies the ids before the loop, so removing entries later cannot disturb
            // the base dictionaries. After the loop it holds only ids absent from the input; e.g.
            // registered {1,2,5} with input {2,7} leaves {1,5}, while 7 gets a new entity.
            var hashAll = new HashSet<int>(AllPipesId.Concat(AllShaftsId));
            foreach (var element in elements)
            {
                if (hashAll.Contains(element.Id))
                    hashAll.Remove(element.Id);
                var pipe = element as Pipe;
                var shaft = element as Shaft;
                if (pipe != null)
                {
                    PipeEntity pe = null;
                    if (!DoesPipeEntityExist(pipe.Id))
                    {
                        pe = new PipeEntityLayout2d(pipe.Id, Helper, true);
                        AddPipeEntity(pe, true);
                    }
                    else
                        pe = GetPipeEntity(pipe.Id);
                    // Refresh runs for new and existing entities alike, so both get the element's
                    // current data.
                    pe.Refresh(pipe);
                }
                else if (shaft != null)
                {
                    ShaftEntity se = null;
                    if (!DoesShaftEntityExist(shaft.Id))
                    {
                        se = new ShaftEntityLayout2d(element.Id, Helper);
                        AddShaftEntity(se, true);
                    }
                    else
                        se = GetShaftEntity(element.Id);
                    se.Refresh(shaft);
                }
                else
                    throw new GeneralException("Element is not pipe nor shaft!");
            }
            if (deleteOthers)
            {
                foreach (var key in hashAll)
                {
                    var pe = GetPipeEntity(key);
                    var se = GetShaftEntity(key);
                    // Pipes are checked first, so an id registered as both pipe and shaft only
                    // loses its pipe entity.
                    if (pe != null)
                    {
                        pe.DeleteFromDrawing();
                        RemovePipeEntity(key);
                    }
                    else if (se != null)
                    {
                        se.DeleteFromDrawing();
                        RemoveShaftEntity(key);
                    }
                }
            }
        }

        protected override void UpdatePipeDrawMode(PipeDrawMode oldMode, IEnumerable<Pipe> pipes)
        {
            foreach(var pipe in pipes)
            {
                // Each passed pipe is expected to have a registered entity already, drawn under
                // the old mode.
                var pe = GetPipeEntity(pipe.Id);
                pe.UpdatePipeDrawMode(oldMode, pipe);
            }
        }

        /// <summary>
        /// In 2D mode no single pipe line is drawn, so toggling that setting changes nothing here.
        /// </summary>
        protected override void CreateSinglePipeLine()
        {
        }

        protected override void DeleteSinglePipeLine()
        {
        }
    }
}
