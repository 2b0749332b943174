/*
 * Draws rehabilitation data for manholes: a concept symbol through DrawShaft and planned measures
 * through DrawDamages, each only when its constructor flag is set. SetObjectMassnahmes must run
 * before DrawDamages, because measures are looked up per shaft in the map it builds. Each
 * resulting entity is put on a fixed rehabilitation layer and registered as a shaft entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Inventories.Damages;
using CadPlugin.Inventories.DataDrawers.Drawers;
using CadPlugin.Inventories.DataDrawers.Drawers.Sanierungs;
using CadPlugin.Inventories.Drawers.Colors;
using CadPlugin.Inventories.Shafts;
using CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.Sanierung;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using CadPlugin.Inventories.DataDrawers.Drawers.Layers;
using CadPlugin.Inventories.DataDrawers.Damages;
using Inventory.CAD;
using CadPlugin.Common;
using static CadPlugin.Inventories.InventoryManager;

namespace CadPlugin.Inventories.Drawers.ShaftDrawers
{
    class SanierungShaft3dDrawer : Shaft3dDrawer, ISanierungDataSource
    {
        public SanierungShaft3dDrawer(TransactionData data, SewageObjectColorManager colorManager, DamageTextDrawer damageTxt, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities, bool draw3d, bool drawConcept, bool drawProcedures) : base(data, colorManager, damageTxt, textDef, damageFilter, createdEntities, draw3d)
        {
            this.drawConcept = drawConcept;
            this.drawProcedures = drawProcedures;
        }

        bool drawConcept = false;
        bool drawProcedures = false;

        /// <summary>
        /// Starts empty, so DrawDamages draws nothing for any shaft until SetObjectMassnahmes has
        /// filled it.
        /// </summary>
        Dictionary<Shaft, ObjectMassnahmes> objectMassnahmesCollection = new Dictionary<Shaft, ObjectMassnahmes>();

        public void SetObjectMassnahmes(IEnumerable<System.Tuple<SewageObject, ObjectMassnahmes>> objs)
        {
            // Replaces the whole map. Objects that are not shafts are dropped, and ToDictionary
            // throws if the same shaft appears twice.
            objectMassnahmesCollection = objs
               .Where(x => x.Item1 is Shaft)
               .ToDictionary(x => x.Item1 as Shaft, x => x.Item2);
        }

        public override void DrawDamages(Shaft shaft, ShaftType shaftType = ShaftType.Circle)
        {
            if (!drawProcedures) return;
            // Shafts without an entry in the map are skipped silently.
            if (objectMassnahmesCollection == null || !objectMassnahmesCollection.ContainsKey(shaft)) return;
            ObjectMassnahmes data = objectMassnahmesCollection[shaft];
            var ents = ProcedureDrawer.DrawShaftSingleProcedure(Tr, data.Object, shaft, data.Massnahmes);
            foreach (var item in ents)
            {
                item.Layer = "123_sanierung_verfahren_knoten";
                this.CreatedEntities.AddShaftEntity(item);
            }
        }
        public override void DrawShaft(Shaft shaft, ShaftType shaftType = ShaftType.Circle)
        {
            // The symbol is drawn using the drawer's 3D setting, and every entity it returns goes
            // on the concept layer.
            if (!drawConcept) return;
            var ents = DrawSymbol.DrawShaftSymbol(Tr, shaft, IsDrawn3d);
            foreach (var item in ents)
            {
                item.Layer = "123_sanierung_konzept_knoten";
                this.CreatedEntities.AddShaftEntity(item);
            }
        }
    }
}
