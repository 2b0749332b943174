/*
 * Keeps the in-memory pipe and shaft entities of one layout mode, keyed by element id, and keeps
 * the drawing's named object dictionary in step with them through nodManager. The constructor
 * opens or creates a sub-dictionary named after CurrentMode under the helper's layouts dictionary,
 * and makes sure the helper's layer exists. Derived classes draw through the abstract hooks and
 * use the protected Add, Get and Remove helpers to reach the dictionaries. The public Draw, Update
 * and Delete methods then save or delete the matching NOD records. Once DeleteLayout has run, the
 * guarded public methods throw.
 */
using CadPlugin.Common;
using MyLog;
using BrameFen.CADModels.Layouts.Entities;
using BrameFen.CADModels.Layouts.Layouts3dVisuals;
using BrameFen.CADModels.NamedObjectsDictionary;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels.Layouts
{
    internal abstract class LayoutBase : ILayout
    {
        #region Public Members

        public abstract LayoutModes CurrentMode { get; }

        public IEnumerable<int> AllPipesId => PipeEntities.Select(x => x.PipeId);
        public IEnumerable<int> AllShaftsId => ShaftEntities.Select(x => x.ShaftId);
        public int TotalElements { get; }
        public int TotalPipes { get; }
        public int TotalShafts { get; }
        public LayoutHelper Helper { get; }
        public PipeEntity SinglePipe { get; protected set; }

        #endregion Public Members

        #region Private Members

        /// <summary>
        /// Entities keyed by PipeId, at most one per id. DeleteLayout sets this to null.
        /// </summary>
        private Dictionary<int, PipeEntity> pipes { get; set; } = new Dictionary<int, PipeEntity>();
        /// <summary>
        /// Entities keyed by ShaftId, at most one per id. DeleteLayout sets this to null.
        /// </summary>
        private Dictionary<int, ShaftEntity> shafts { get; set; } = new Dictionary<int, ShaftEntity>();
        private ObjectId layoutDictionaryId { get; set; }

        #endregion Private Members

        #region Private Properties

        /// <summary>
        /// Set by DeleteLayout and read by CheckDeleted. Nothing in this class resets it to false.
        /// </summary>
        private bool IsDeleted = false;

        #endregion Private Properties

        #region Protected Members

        protected abstract INodLayout nodManager { get; }
        /// <summary>
        /// Id of the sub-dictionary for this layout's mode. DeleteLayout removes it from the
        /// layouts dictionary.
        /// </summary>
        protected ObjectId currentLayoutDictionaryId { get; }

        #endregion Protected Members

        #region Protected Properties

        protected IEnumerable<PipeEntity> PipeEntities => pipes.Values;
        protected IEnumerable<ShaftEntity> ShaftEntities => shafts.Values;

        #endregion Protected Properties

        #region Constructor

        /// <summary>
        /// CurrentMode is read here, in the base constructor, so the derived override runs before
        /// the derived constructor body and must not rely on fields that body sets. The layouts
        /// dictionary and the NOD are opened for write before OpenOrCreateSubDictionary gets the
        /// entry named after the mode.
        /// </summary>
        protected LayoutBase(LayoutHelper helper)
        {
            using (var tr = helper.Doc.StartTransaction())
            {
                var layoutsDictionary = tr.GetObjectWrite<DBDictionary>(helper.LayoutDBDictionaryId);
                tr.NOD.UpgradeOpen();
                var currentLayoutDictionary = layoutsDictionary.OpenOrCreateSubDictionary(tr.Tr, CurrentMode.ToString());
                currentLayoutDictionaryId = currentLayoutDictionary.ObjectId;
                tr.Commit();
            }

            Helper = helper;

            //Add layer if dosent exist
            CadPlugin.Common.CADLayerHelper.AddLayerIfDoesntExist(helper.Doc.Database, helper.LayerName);
        }

        #endregion Constructor

        #region Protected Methods

        protected abstract void CreateSinglePipeLine();
        protected abstract void DeleteSinglePipeLine();
        protected abstract void UpdatePipeDrawMode(PipeDrawMode oldMode, IEnumerable<Pipe> pipes);
        protected abstract void DrawElementInternal(IEnumerable<SewageElement> elements, bool deleteOthers = false);
        protected virtual void DeleteLayoutInternal() { }
        protected virtual void DeleteEntitiesInternal(IEnumerable<SewageElement> elements) { }
        public abstract void LoadFromNod();

        /// <summary>
        /// Looks the id up in both dictionaries. If the id is in both, the shaft result wins
        /// because it is assigned last; if it is in neither, null is returned.
        /// </summary>
        public ElementEntities GetEntities(int elementId)
        {
            ElementEntities toRet = null;
            if (DoesPipeEntityExist(elementId))
            {
                var pipeEntity = GetPipeEntity(elementId);
                toRet = pipeEntity.GetEntities(elementId);
            }
            if (DoesShaftEntityExist(elementId))
            {
                var shaftEntity = GetShaftEntity(elementId);
                toRet = shaftEntity.GetEntities(elementId);
            }
            return toRet;
        }

        protected bool DoesPipeEntityExist(int id) => pipes.ContainsKey(id);
        protected bool DoesShaftEntityExist(int id) => shafts.ContainsKey(id);

        /// <summary>
        /// With overwrite true (the default), an existing entry for the same PipeId is replaced.
        /// With false, the entry already held is kept and pe is dropped.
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
        /// Returns null for an unknown id instead of throwing; DeleteElements relies on this when
        /// it filters out nulls.
        /// </summary>
        protected PipeEntity GetPipeEntity(int id)
        {
            if (DoesPipeEntityExist(id))
                return pipes[id];
            return null;
        }
        protected ShaftEntity GetShaftEntity(int id)
        {
            if (DoesShaftEntityExist(id))
                return shafts[id];
            return null;
        }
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

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Sorts elements by type, and anything that is not a Pipe is looked up as a shaft. It
        /// reads the dictionaries, so the entities must already be held when it runs. With
        /// deleteOthers, held entities absent from elements are deleted from the NOD only; removing
        /// their in-memory entries is left to the caller. The given entities are then saved.
        /// </summary>
        private void RefreshNod(IEnumerable<SewageElement> elements, bool deleteOthers = false)
        {
            var pipeEntities = new List<PipeEntity>();
            var shaftEntities = new List<ShaftEntity>();

            foreach (var item in elements)
            {
                if (item is Pipe)
                    pipeEntities.Add(GetPipeEntity(item.Id));
                else
                    shaftEntities.Add(GetShaftEntity(item.Id));
            }

            if(deleteOthers)
            {
                var pipeIds = new HashSet<int>(pipeEntities.Select(x => x.PipeId));
                var toDeletePipes = PipeEntities.Where(x => !pipeIds.Contains(x.PipeId)).ToList();

                var shaftIds = new HashSet<int>(shaftEntities.Select(x => x.ShaftId));
                var toDeleteShafts = ShaftEntities.Where(x => !shaftIds.Contains(x.ShaftId)).ToList();

                nodManager.DeletePipes(toDeletePipes.ToArray());
                nodManager.DeleteShafts(toDeleteShafts.ToArray());
            }

            nodManager.SavePipes(pipeEntities);
            nodManager.SaveShafts(shaftEntities);


        }

        /// <summary>
        /// Throws NotSupportedException once DeleteLayout has set IsDeleted.
        /// </summary>
        private void CheckDeleted([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (IsDeleted)
                throw new MyExceptions.NotSupportedException("Layout has been deleted!");
        }

        #endregion Private Methods

        #region Public Methods

        public void DrawElements(IEnumerable<SewageElement> elements)
        {
            CheckDeleted();
            // Drawing comes first and saving second, because RefreshNod looks entities up by
            // element id in the dictionaries.
            DrawElementInternal(elements);
            RefreshNod(elements, false);
        }

        public void DrawElementsWithDelete(IEnumerable<SewageElement> elements)
        {
            CheckDeleted();
            DrawElementInternal(elements, true);
            // Example: with pipes 1, 2 and 3 held and elements holding only pipe 1, the records of
            // pipes 2 and 3 are deleted from the NOD here. Their dictionary entries are removed
            // below.
            RefreshNod(elements, true);

            var pipeIds = new HashSet<int>(elements.Where(x => x is Pipe).Select(x => x.Id));
            var shaftIds = new HashSet<int>(elements.Where(x => x is Shaft).Select(x => x.Id));
            // The ids are copied into lists before removal, because removing from a dictionary
            // while enumerating its Values would throw.
            var toRemovePipes = PipeEntities.Where(x => !pipeIds.Contains(x.PipeId)).Select(x => x.PipeId).ToList();
            var toRemoveShafts = ShaftEntities.Where(x => !shaftIds.Contains(x.ShaftId)).Select(x => x.ShaftId).ToList();
            foreach (var item in toRemovePipes)
                RemovePipeEntity(item);
            foreach (var item in toRemoveShafts)
                RemoveShaftEntity(item);
        }

        public void UpdateDrawingSettings(ILayoutSettings oldSettings, IEnumerable<SewageElement> elements)
        {
            CheckDeleted();
            // Current settings are compared with the old copy, and only what changed is redrawn.
            // UpdatePipeDrawMode receives the old mode and only the Pipe elements.
            if (Helper.Settings.PipeDraw != oldSettings.PipeDraw)
            {
                UpdatePipeDrawMode(oldSettings.PipeDraw, elements.Where(x => x is Pipe).Select(x => (Pipe)x));
            }

            if (Helper.Settings.DrawSingleLine != oldSettings.DrawSingleLine)
            {
                // An old value of false means single line was just turned on, so it is created. An
                // old value of true means it was turned off.
                if (oldSettings.DrawSingleLine == false)
                {
                    CreateSinglePipeLine();
                }
                else
                    DeleteSinglePipeLine();
            }

            // The NOD is saved even when no setting changed.
            RefreshNod(elements, false);
        }

        /// <summary>
        /// Works from the ids already held: each pipe entity gets the network pipe from GetPipeAny,
        /// and each shaft entity gets the network shaft from GetShaft. This method does not call
        /// CheckDeleted.
        /// </summary>
        public void RefreshColors(ISewageNetwork network)
        {
            foreach (var item in AllPipesId)
            {
                var pipeEntity = GetPipeEntity(item);
                var pipeNet = network.GetPipeAny(item);

                pipeEntity.RefreshColors(pipeNet);
            }
            foreach (var item in AllShaftsId)
            {
                var shaftEntity = GetShaftEntity(item);
                var shaftNet = network.GetShaft(item);

                shaftEntity.RefreshColors(shaftNet);
            }
        }

        public void DeleteElements(IEnumerable<SewageElement> elements)
        {
            CheckDeleted();
            // Each element id is tried as both a pipe and a shaft, and ids not held are dropped by
            // the null filter. ToArray fixes both sets before the entries are removed below.
            var pipeEntities = elements.Select(x => GetPipeEntity(x.Id)).Where(x => x != null).ToArray();
            var shaftEntities = elements.Select(x => GetShaftEntity(x.Id)).Where(x => x != null).ToArray();

            // The order is: erase from the drawing, delete the NOD records, drop the entries from
            // memory, then let the derived class handle the same elements.
            foreach (var item in pipeEntities)
                item.DeleteFromDrawing();
            foreach (var item in shaftEntities)
                item.DeleteFromDrawing();

            nodManager.DeletePipes(pipeEntities);
            nodManager.DeleteShafts(shaftEntities);

            foreach (var item in pipeEntities)
                RemovePipeEntity(item.PipeId);
            foreach (var item in shaftEntities)
                RemoveShaftEntity(item.ShaftId);

            DeleteEntitiesInternal(elements);
        }

        public void DeleteLayout()
        {
            // The flag is set first, so the guarded public methods refuse to run from here on.
            IsDeleted = true;
            nodManager.DeleteLayout();

            using (var tr = Helper.Doc.StartTransaction())
            {
                var layoutsDictionary = tr.GetObjectWrite<DBDictionary>(Helper.LayoutDBDictionaryId);
                // Removes this mode's sub-dictionary from the layouts dictionary by its id.
                layoutsDictionary.Remove(currentLayoutDictionaryId);
                tr.Commit();
            }

            DeleteLayoutInternal();
            Helper.DeleteLayer();

            foreach (var item in pipes)
                item.Value.DeleteFromDrawing();
            foreach (var item in shafts)
                item.Value.DeleteFromDrawing();

            // The dictionaries are set to null, so the layout holds no entities after deletion.
            pipes = null;
            shafts = null;
        }
        #endregion
    }
}
