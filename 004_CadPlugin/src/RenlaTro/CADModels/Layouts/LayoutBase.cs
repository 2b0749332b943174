/*
 * Base class for one drawing mode of a sewage network layout. It keeps registries of pipe and
 * shaft entities keyed by element id, plus a sub-dictionary of the layout dictionary named after
 * the mode. Each public draw or update call first runs the derived drawing step, which creates or
 * refreshes entities. RefreshNod then persists those entities through nodManager, so an entity
 * must be registered before it is saved. DeleteLayout removes the stored data, the sub-dictionary,
 * the layer and the drawn entities, and marks the layout deleted so guarded calls throw from then
 * on.
 */
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary;
using CadPlugin.RenlaTro.CADModels.SewageColors;
using MyExceptions;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MyUtilities.Extensions;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace CadPlugin.RenlaTro.CADModels.Layouts
{
    abstract class LayoutBase : ILayout
    {
        public abstract LayoutModes CurrentMode { get; }

        protected abstract INodLayout nodManager { get; }

        protected abstract void CreateSinglePipeLine();
        protected abstract void DeleteSinglePipeLine();
        protected abstract void UpdatePipeDrawMode(PipeDrawMode oldMode, IEnumerable<Pipe> pipes);
        protected abstract void DrawElementInternal(IEnumerable<SewageElement> elements, bool deleteOthers = false);
        public abstract void LoadFromNod();

        #region properties

        /// <summary>
        /// Lazy projection over the registry; enumerating it while adding or removing entries would
        /// throw, so callers copy it first.
        /// </summary>
        public IEnumerable<int> AllPipesId => PipeEntities.Select(x => x.PipeId);

        public IEnumerable<int> AllShaftsId => ShaftEntities.Select(x => x.ShaftId);
        public int TotalElements { get; }
        public int TotalPipes { get; }
        public int TotalShafts { get; }
        public LayoutHelper Helper { get; }
        public PipeEntity SinglePipe { get; protected set; }
        #endregion

        #region privateProperties
        /// <summary>
        /// Holds at most one entity per pipe id; AddPipeEntity decides whether a new one replaces
        /// an existing one.
        /// </summary>
        private Dictionary<int, PipeEntity> pipes { get; set; } = new Dictionary<int, PipeEntity>();
        private Dictionary<int, ShaftEntity> shafts { get; set; } = new Dictionary<int, ShaftEntity>();
        private bool IsDeleted = false;
        private ObjectId layoutDictionaryId { get; set; }
        /// <summary>
        /// Set once in the constructor; derived constructors use it to reach their stored data.
        /// </summary>
        protected ObjectId currentLayoutDictionaryId { get; }
        protected IEnumerable<PipeEntity> PipeEntities => pipes.Values;
        protected IEnumerable<ShaftEntity> ShaftEntities => shafts.Values;
        #endregion


        protected LayoutBase(LayoutHelper helper)
        {
            using (var tr = helper.Doc.StartTransaction())
            {
                var dic = tr.GetObjectWrite<DBDictionary>(helper.LayoutDBDictionaryId, false);
                tr.NOD.UpgradeOpen();
                // CurrentMode is a virtual call made during construction, so overrides must not
                // depend on derived fields. The enum name becomes the key, e.g. "Layout2d", and an
                // existing sub-dictionary is reused.
                var dicId = dic.OpenOrCreateSubDictionary(tr.Tr, CurrentMode.ToString());
                // The id is captured before commit; Helper is assigned only after the transaction.
                currentLayoutDictionaryId = dicId.ObjectId;
                tr.Commit();
            }
            Helper = helper;
            helper.Doc.Database.AddLayerIfDoesntExist(helper.LayerName);
        }
        /// <summary>
        /// Derived hook that DeleteLayout calls after the dictionary data is gone and before the
        /// layer is deleted.
        /// </summary>
        protected virtual void DeleteLayoutInternal() { }
        /// <summary>
        /// Derived hook run after the base class has erased the given elements from the drawing and
        /// the stored data.
        /// </summary>
        protected virtual void DeleteEntitiesInternal(IEnumerable<SewageElement> elements) { }

        /// <summary>
        /// Returns null when neither registry knows the id; if both do, the shaft result overwrites
        /// the pipe result.
        /// </summary>
        public ElementEntities GetEntities(int elementId)
        {
            ElementEntities res = null;
            if (DoesPipeEntityExist(elementId))
            {
                PipeEntity pe = GetPipeEntity(elementId);

                res = pe.GetEntities(elementId);
            }
            if (DoesShaftEntityExist(elementId))
            {
                ShaftEntity se = GetShaftEntity(elementId);
                res = se.GetEntities(elementId);
            }
            return res;
        }

        #region protectedMethods
        protected bool DoesPipeEntityExist(int id)
        {
            return pipes.ContainsKey(id);
        }
        protected bool DoesShaftEntityExist(int id)
        {
            return shafts.ContainsKey(id);
        }
        /// <summary>
        /// With overwrite false an existing entity is kept; e.g. adding a second entity for pipe 4
        /// is ignored.
        /// </summary>
        protected void AddPipeEntity(PipeEntity pe, bool overwrite = true)
        {
            if (overwrite || !DoesPipeEntityExist(pe.PipeId))
                pipes[pe.PipeId] = pe;
        }
        protected void AddShaftEntity(ShaftEntity se, bool overwrite = true)
        {
            if (overwrite || !DoesShaftEntityExist(se.ShaftId))
                shafts[se.ShaftId] = se;
        }
        /// <summary>
        /// Returns null instead of throwing for unknown ids, which callers use as an existence
        /// test.
        /// </summary>
        protected PipeEntity GetPipeEntity(int id)
        {
            if (DoesPipeEntityExist(id))
                return pipes[id];
            else
                return null;
        }
        protected ShaftEntity GetShaftEntity(int id)
        {
            if (DoesShaftEntityExist(id))
                return shafts[id];
            else
                return null;
        }
        /// <summary>
        /// Removing an unknown id is a no-op.
        /// </summary>
        protected void RemovePipeEntity(int id)
        {
            if (pipes.ContainsKey(id))
                pipes.Remove(id);
        }
        protected void RemoveShaftEntity(int id)
        {
            if (shafts.ContainsKey(id))
                shafts.Remove(id);
        }
        #endregion
        /// <summary>
        /// Persists entity state for the given elements. Pipes map to pipe entities and every other
        /// element to a shaft entity, so each element needs a registered entity first. With
        /// deleteOthers, registered entities not among the input are deleted from storage before
        /// the given ones are saved.
        /// </summary>
        private void RefreshNod(IEnumerable<SewageElement> elements, bool deleteOthers = false)
        {
            List<PipeEntity> pes = new List<PipeEntity>();
            List<ShaftEntity> ses = new List<ShaftEntity>();
            foreach (var element in elements)
            {
                if (element is Pipe)
                    pes.Add(GetPipeEntity(element.Id));
                else
                    ses.Add(GetShaftEntity(element.Id));
            }

            if (deleteOthers)
            {
                HashSet<int> pipeIds = new HashSet<int>(pes.Select(x => x.PipeId));
                // Materialized with ToList before the node manager runs, so deletions work on a
                // fixed snapshot.
                var pipesToDelete = PipeEntities.Where(x => !pipeIds.Contains(x.PipeId)).ToList();
                HashSet<int> shaftIds = new HashSet<int>(ses.Select(x => x.ShaftId));
                var shaftsToDelete = ShaftEntities.Where(x => !shaftIds.Contains(x.ShaftId)).ToList();
                pipesToDelete.ForEach(x => nodManager.DeletePipe(x));
                shaftsToDelete.ForEach(x => nodManager.DeleteShaft(x));
            }
            nodManager.SavePipes(pes);
            nodManager.SaveShafts(ses);
        }
        private void CheckDeleted([CallerMemberName] string name = null)
        {
            if (IsDeleted)
                throw new NotSupportedException("Layout has been deleted!");
        }
        /// <summary>
        /// Drawing comes first, so entities exist when RefreshNod looks them up.
        /// </summary>
        public void DrawElements(IEnumerable<SewageElement> elements)
        {
            CheckDeleted();
            DrawElementInternal(elements, false);
            RefreshNod(elements, false);
        }
        public void DrawElementsWithDelete(IEnumerable<SewageElement> elements)
        {
            CheckDeleted();
            DrawElementInternal(elements, true);
            RefreshNod(elements, true);
        }
        public void UpdateDrawingSettings(ILayoutSettings oldSettings, IEnumerable<SewageElement> elements)
        {
            CheckDeleted();
            // Helper.Settings already holds the new values, so a mismatch with oldSettings means
            // the setting changed.
            if (Helper.Settings.PipeDraw != oldSettings.PipeDraw)
            {
                UpdatePipeDrawMode(oldSettings.PipeDraw, elements.Where(x => x is Pipe).Select(x => (Pipe)x));
            }
            if (Helper.Settings.DrawSingleLine != oldSettings.DrawSingleLine)
            {
                // If the old value was off, single-line drawing was just switched on and the line
                // is created; otherwise it is deleted.
                if (!oldSettings.DrawSingleLine)
                {
                    CreateSinglePipeLine();
                }
                else
                {
                    DeleteSinglePipeLine();
                }
            }
            // Saves all given elements without deleting others, whichever settings changed.
            RefreshNod(elements, false);
        }
        public void RefreshColors()
        {
            // Only registered ids are visited, so every lookup finds an entity.
            foreach (int id in AllPipesId)
            {
                PipeEntity pe = GetPipeEntity(id);
                pe.RefreshColors();
            }
            foreach (int id in AllShaftsId)
            {
                ShaftEntity se = GetShaftEntity(id);
                se.RefreshColors();
            }
        }
        /// <summary>
        /// Each element is erased from the drawing and the stored data, pipe first. Unknown ids are
        /// skipped. The registries themselves change only if DeleteEntitiesInternal removes the
        /// entries.
        /// </summary>
        public void DeleteElements(IEnumerable<SewageElement> elements)
        {
            CheckDeleted();
            foreach (var element in elements)
            {
                var pe = GetPipeEntity(element.Id);
                var se = GetShaftEntity(element.Id);
                if (pe != null)
                {
                    pe.DeleteFromDrawing();
                    nodManager.DeletePipe(pe);
                }
                else
                if (se != null)
                {
                    se.DeleteFromDrawing();
                    nodManager.DeleteShaft(se);
                }
            }
            DeleteEntitiesInternal(elements);
        }

        public void DeleteLayout()
        {
            // The flag is set first, so guarded calls fail from the start of the teardown.
            IsDeleted = true;
            nodManager.DeleteLayout();
            using (var tr = Helper.Doc.StartTransaction())
            {
                var dic = tr.GetObjectWrite<DBDictionary>(Helper.LayoutDBDictionaryId, false);

                // Drops this mode's sub-dictionary from the shared layout dictionary; sibling
                // modes keep theirs.
                dic.Remove(currentLayoutDictionaryId);
                tr.Commit();
            }

            DeleteLayoutInternal();
            Helper.DeleteLayer();
            foreach (var kvp in pipes)
                kvp.Value.DeleteFromDrawing();
            foreach (var kvp in shafts)
                kvp.Value.DeleteFromDrawing();
            // The registries are nulled after every entity is erased, so the object cannot be
            // reused.
            pipes = null;
            shafts = null;
        }
    }
}
