/*
 * Draws and maintains the 2d plan layout of a sewage network, with a small converter that maps
 * layout modes to short stored strings and back. Layout2d keeps pipe and shaft entities in step
 * with the network's elements. On load it rebuilds the entities from ids recorded in its
 * named-objects-dictionary manager. On redraw it creates missing entities, refreshes existing ones
 * and, when asked, deletes entities whose elements were not passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using CadPlugin.Common;
using Autodesk.AutoCAD.Runtime;


using BrameFen.CADModels.Layouts.Entities;
using BrameFen.CADModels.Layouts.Layout2ds;
using CadPlugin.RenlaTro.SewageElements;
using MyLog;

namespace BrameFen.CADModels.Layouts
{
    /** static helper, converts layout modes to and from strings
     */
    internal class LayoutModeConverter
    {
        /// <summary>
        /// Any mode outside the four mapped cases yields an empty string, which FromString reads
        /// back as Layout2d; the four mapped modes survive a round trip unchanged.
        /// </summary>
        public static string ToString(LayoutModes mode)
        {
            string res = "";
            switch (mode)
            {
                case LayoutModes.Layout2d:
                    res = "l2d";
                    break;
                case LayoutModes.Layout3d:
                    res = "l3d";
                    break;
                case LayoutModes.Layout3dVisual:
                    res = "visual";
                    break;
                case LayoutModes.DIN:
                    res = "din";
                    break;
                default:
                    break;
            }
            return res;
        }

        /// <summary>
        /// Unknown strings, empty strings and null fall back to Layout2d. "visual" reads back as
        /// Layout3dVisual.
        /// </summary>
        public static LayoutModes FromString(string s)
        {
            LayoutModes m = LayoutModes.Layout2d;
            switch (s)
            {
                case "l2d":
                    break;
                case "l3d":
                    m = LayoutModes.Layout3d;
                    break;
                case "visual":
                    m = LayoutModes.Layout3dVisual;
                    break;
                case "din":
                    m = LayoutModes.DIN;
                    break;
                default:
                    break;
            }
            return m;
        }
    }

    internal class Layout2d : LayoutBase
    {
        public override LayoutModes CurrentMode { get => LayoutModes.Layout2d; }
        protected override NamedObjectsDictionary.INodLayout nodManager { get; }

        public Layout2d(LayoutHelper helper) :base(helper)
        {
            // The manager is bound to currentLayoutDictionaryId as the base constructor, which
            // runs first, left it.
            nodManager = new NamedObjectsDictionary.NodLayouts.NodLayout2d(helper.Doc, currentLayoutDictionaryId);
        }

        /// <summary>
        /// Pipes are restored before shafts; each entity is registered with the layout before its
        /// stored data is loaded into it.
        /// </summary>
        public override void LoadFromNod()
        {
            var pipesIds = nodManager.GetAllPipeIds();
            var shaftsIds = nodManager.GetAllShaftIds();

            foreach (var pipeId in pipesIds)
            {
                PipeEntityLayout2d p = new PipeEntityLayout2d(pipeId, this.Helper, true);
                AddPipeEntity(p, true);
                nodManager.LoadPipe(p);
            }

            foreach (var shaftId in shaftsIds)
            {
                ShaftEntityLayout2d s = new ShaftEntityLayout2d(shaftId, this.Helper);
                AddShaftEntity(s, true);
                nodManager.LoadShaft(s);
            }
        }

        protected override void DrawElementInternal(IEnumerable<SewageElement> elements, bool deleteOthers = false)
        {
            // Starts with every id the layout currently draws and removes each one that appears in
            // elements; whatever remains belongs to elements no longer passed in.
            HashSet<int> disposableIds = new HashSet<int>(AllPipesId.Concat(AllShaftsId));
            foreach (var item in elements)
            {
                if (disposableIds.Contains(item.Id))
                    disposableIds.Remove(item.Id);

                Pipe p = item as Pipe;
                Shaft s = item as Shaft;
                // An existing entity is reused, and a missing one is created and registered;
                // either way it is then refreshed from the element's current data.
                if (p != null)
                {
                    PipeEntity pipeEntity = null;
                    if (!DoesPipeEntityExist(p.Id))
                    {
                        pipeEntity = new PipeEntityLayout2d(p.Id, Helper, true);
                        AddPipeEntity(pipeEntity, true);
                    }
                    else
                        pipeEntity = GetPipeEntity(p.Id);

                    pipeEntity.Refresh(p);
                }
                else if (s != null)
                {
                    ShaftEntity shaftEntity = null;
                    if (!DoesShaftEntityExist(s.Id))
                    {
                        shaftEntity = new ShaftEntityLayout2d(item.Id, Helper);
                        AddShaftEntity(shaftEntity, true);
                    }
                    else
                        shaftEntity = GetShaftEntity(item.Id);

                    shaftEntity.Refresh(s);
                }
                else
                    throw new MyExceptions.GeneralException("Element is not pipe nor shaft!");
            }

            //There is some ids (catched from disposableIds) not used from database, delete them
            if (deleteOthers)
            {
                // A leftover id is looked up as a pipe first and only then as a shaft, and it is
                // deleted from the drawing as whichever entity is found.
                foreach (int disId in disposableIds)
                {
                    PipeEntity p = GetPipeEntity(disId);
                    ShaftEntity s = GetShaftEntity(disId);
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

        protected override void UpdatePipeDrawMode(PipeDrawMode oldMode, IEnumerable<Pipe> pipes)
        {
            // Each pipe must already have an entity, because the result of GetPipeEntity is used
            // without a null check.
            foreach (var pipe in pipes)
            {
                PipeEntity e = GetPipeEntity(pipe.Id);
                e.UpdatePipeDrawMode(oldMode, pipe);
            }
        }

        // As in 004 RenlaTro's copy of this layout.
        protected override void CreateSinglePipeLine()
        {
        }

        protected override void DeleteSinglePipeLine()
        {
        }
    }
}
